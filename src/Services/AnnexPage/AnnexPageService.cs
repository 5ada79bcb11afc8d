/*
 * Fetches one annex page from the mobile front-end API, addressed by the integer value of its
 * AnnexPageEnum member, and returns the deserialized AnnexPageNativeAppViewModel.
 */
using Branevel.Mobile.Models.AnnexPage;
using Branevel.Mobile.Services.RequestProvider;
using System.Net.Http;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.AnnexPage;

public class AnnexPageService : IAnnexPageService
{
    private readonly IRequestProvider _requestProvider;

    public AnnexPageService(IRequestProvider requestProvider)
    {
        _requestProvider = requestProvider;
    }

    public async Task<AnnexPageNativeAppViewModel> GetAnnexPage(AnnexPageEnum annexPageId)
    {
        // The route takes the enum's numeric value, so a member whose value is 3 requests
        // /api/annexpages/3.
        var idPage = (int)annexPageId;

        var url = GlobalSetting.Instance.BaseFrontMobileEndpoint.TrimEnd('/') + $"/api/annexpages/{idPage}";
        var result = await _requestProvider.SendAsync(url, HttpMethod.Get);
        return result.GetContent<AnnexPageNativeAppViewModel>();
    }
}
