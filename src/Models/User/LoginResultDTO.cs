/*
 * Login outcome flags plus ErrorList; ErrorList has no initializer, so it can be null.
 */
using System.Collections.Generic;

namespace Branevel.Mobile.Models.User
{
    public class LoginResultDTO
    {
        public bool StatusOk { get; set; }
        public bool RequiresTwoFactor { get; set; }
        public bool IsLockedOut { get; set; }
        public bool IsCurrentRequestDelete { get; set; }

		public IDictionary<string, string> ErrorList { get; set; }
    }
}
