/*
 * Four settable identifiers, unvalidated; unset strings stay null and unset ints stay 0.
 */
namespace Branevel.Data.WebApi.ViewModels.Users.MobileApp
{
    public class UserTrackPushOpenViewModel
    {
        public string UserId { get; set; }
        public int CampaignId { get; set; }
        public int TemplateId { get; set; }
        public string MessageId { get; set; }
    }
}
