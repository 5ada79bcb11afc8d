/*
 * Holds a single Logout flag.
 */
using Newtonsoft.Json;

namespace Branevel.Mobile.Models.User;

public class LogoutParameter
{
	public bool Logout { get; set; }
}
