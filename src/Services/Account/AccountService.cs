/*
 * Asks the mobile front-end API for the sponsor details tied to a sponsorship code, and returns
 * them deserialized into RegisterSponsorshipInfoModel, a pair of nullable strings.
 */
using Branevel.Mobile.Services.RequestProvider;
using System.Net.Http;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Account;

public class AccountService : IAccountService
{
    private readonly IRequestProvider _requestProvider;

    public AccountService(IRequestProvider requestProvider)
    {
        _requestProvider = requestProvider;
    }
        
    public async Task<RegisterSponsorshipInfoModel> GetSponsorshipInfo(string sponsorshipCode)
    {
        // TrimEnd stops a trailing slash in the configured endpoint from doubling the slash before
        // /api; the code is sent in the c query parameter.
        var url = $"{GlobalSetting.Instance.BaseFrontMobileEndpoint.TrimEnd('/') }/api/account/getRegisterSponsorshipInfosForNativeApp" + "?c=" + sponsorshipCode;
        var result = await _requestProvider.SendAsync(url, HttpMethod.Get);
        return result.GetContent<RegisterSponsorshipInfoModel>();
    }
}

public class RegisterSponsorshipInfoModel
{
    public string? ProposerName { get; set; }
    public string? RegistrationAmount { get; set; }
}
