/*
 * Profile data for the signed-in user, including which external sign-ins the account uses and its
 * account state flags.
 */
using System;

namespace Branevel.Mobile.Models.User
{
    public class UserInfo
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        /// <summary>
        /// CountryId, BirthdayDate and Gender are nullable, so an unset profile field stays null
        /// rather than 0 or a default date.
        /// </summary>
        public int? CountryId { get; set; }
        public string PhoneNumber { get; set; }
        public DateTime? BirthdayDate { get; set; }
        public int? Gender { get; set; }
        /// <summary>
        /// CreationDate is kept as text, not as a DateTime.
        /// </summary>
        public string CreationDate { get; set; }
        public bool HasPassword { get; set; }
        public bool IsFacebook { get; set; }
        public bool IsApple { get; set; }
        public bool IsGoogle { get; set; }
        public bool EmailConfirmed { get; set; }

		public bool IsDisabled { get; set; }

		/// <summary>
		/// Null unless a day count is supplied.
		/// </summary>
		public int? NbDaysDeleteAccount { get; set; }

        public bool IsWalkthrough { get; set; }
    }
}
