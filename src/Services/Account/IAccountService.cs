/*
 * Contract for looking up sponsorship information by a sponsorship code.
 */
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Account;

public interface IAccountService
{
    Task<RegisterSponsorshipInfoModel> GetSponsorshipInfo(string sponsorshipCode);
}
