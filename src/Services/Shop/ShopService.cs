/*
 * Fetches a shop's details for the native app and draws a unique coupon code for a deal from the
 * front mobile API. Both calls build the URL from the configured base endpoint, send a GET through
 * IRequestProvider and deserialise the JSON answer. An error status surfaces as the provider's
 * exception.
 */
using Branevel.Mobile.Models.Shop;
using Branevel.Mobile.Services.RequestProvider;
using System.Net.Http;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Shop;

public interface IShopService
{
    Task<ShopNativeAppViewModel> GetShopInfos(int shopId, int dealId);

    Task<GetCouponServiceModel> GetCoupon(int dealId);
}

public class ShopService : IShopService
{
    private readonly IRequestProvider _requestProvider;

    public ShopService(IRequestProvider requestProvider)
    {
        _requestProvider = requestProvider;
    }

    public async Task<ShopNativeAppViewModel> GetShopInfos(int shopId, int dealId)
    {
        // TrimEnd avoids a double slash: a base ending in '/' with shopId 12 and dealId 3 gives
        // base + '/api/shops/12/nativeapp?dealId=3'.
        var url = GlobalSetting.Instance.BaseFrontMobileEndpoint.TrimEnd('/') + $"/api/shops/{shopId}/nativeapp?dealId={dealId}";
        var result = await _requestProvider.SendAsync(url, HttpMethod.Get);
        return result.GetContent<ShopNativeAppViewModel>();
    }

    /// <summary>
    /// Takes a unique code of the deal; null once none is left.
    /// </summary>
    public async Task<GetCouponServiceModel> GetCoupon(int dealId)
    {
        var url = GlobalSetting.Instance.BaseFrontMobileEndpoint.TrimEnd('/') + $"/api/deals/{dealId}/uniquecoupon";
        var result = await _requestProvider.SendAsync(url, HttpMethod.Get);
        return result.GetContent<GetCouponServiceModel>();
    }
}

public class GetCouponServiceModel
{
    public string Coupon { get; set; }
}
