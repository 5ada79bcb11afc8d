/*
 * Registration outcome whose ErrorList starts as an empty dictionary, so it is never null by
 * default.
 */
using System.Collections.Generic;

namespace Branevel.Mobile.Models.User
{
    public class RegisterResultDTO
    {
        public bool StatusOk { get; set; }

        public IDictionary<string, string> ErrorList { get; set; } = new Dictionary<string, string>();
    }
}
