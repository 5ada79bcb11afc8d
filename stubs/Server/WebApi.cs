// Stand-in for the shop's mobile web API (the paths and bodies the app's services send):
// sponsorship infos, legal pages, shop infos with deals and unique coupons, device tokens, push openings.
using System.Text.Json;

namespace StandIn.Server;

/// <summary>
/// Maps the /api routes onto the shared StandInState: lookups by parsed integer id answer a JSON
/// 404 when the id is unknown or not a number, and bodies are read as JSON whatever their content
/// type, with a missing or malformed body read as null. Unique coupon pools are used up from the
/// front under state.Gate. The shop route hands a real code only to the deal named by dealId and
/// masks the other unique-coupon deals. The device token routes require a bearer token whose user
/// matches the body's userId, and every push opening is appended to state.
/// </summary>
internal static class WebApi
{
    internal const string MaskedCoupon = "••••••";

    public static void Map(WebApplication app)
    {
        var state = StandInServerHost.StateOf(app);
        var api = app.MapGroup("/api");

        api.MapGet("/account/getRegisterSponsorshipInfosForNativeApp", (string c) =>
        {
            var s = state.Data.Sponsorships.FirstOrDefault(x => string.Equals(x.Code, c?.Trim(), StringComparison.OrdinalIgnoreCase));
            return s == null ? NotFound($"unknown sponsorship code '{c}'") : Results.Json(new { proposerName = s.ProposerName, registrationAmount = s.RegistrationAmount });
        });

        api.MapGet("/annexpages/{id}", (string id) =>
        {
            var page = int.TryParse(id, out var n) ? state.Data.AnnexPages.FirstOrDefault(p => p.Id == n) : null;
            return page == null ? NotFound($"unknown annex page '{id}'") : Results.Json(new { content = page.Content });
        });

        api.MapGet("/shops/{shopId}/nativeapp", (string shopId, string dealId) =>
        {
            var shop = int.TryParse(shopId, out var sid) ? state.Data.Shops.FirstOrDefault(s => s.Id == sid) : null;
            if (shop == null) return NotFound($"unknown shop '{shopId}'");
            int? asked = int.TryParse(dealId, out var d) ? d : null;
            lock (state.Gate)
            {
                var deals = shop.Deals.Select(deal =>
                {
                    bool isAsked = asked == deal.Id;
                    string coupon;
                    if (deal.IsUniqueCoupons)
                        coupon = isAsked ? TakeUniqueCoupon(deal) : MaskedCoupon;
                    else
                        coupon = deal.Coupon;
                    return new
                    {
                        id = deal.Id, title = deal.Title, dealValue = deal.DealValue, isFreeDelivery = deal.IsFreeDelivery,
                        conditions = deal.Conditions, expirationDateString = deal.ExpirationDateString, coupon,
                        isNotCumulative = deal.IsNotCumulative, isUniqueCoupons = deal.IsUniqueCoupons, open = isAsked,
                    };
                }).ToList();
                return Results.Json(new
                {
                    name = shop.Name, isCashback = shop.IsCashback, cashbackValue = shop.CashbackValue, cashbackRate = shop.CashbackRate,
                    cashbackIsIncrease = shop.CashbackIsIncrease, cashbackBeforeIncreaseValue = shop.CashbackBeforeIncreaseValue,
                    cashbackInfos = shop.CashbackInfos, isCumulativeCashback = shop.IsCumulativeCashback, cashbackType = shop.CashbackType,
                    mobileAffiliateOpeningType = shop.MobileAffiliateOpeningType, refuseSupportRequests = shop.RefuseSupportRequests,
                    cashbackDescription = shop.CashbackDescription, cashbackConditions = shop.CashbackConditions, deals,
                });
            }
        });

        api.MapGet("/deals/{dealId}/uniquecoupon", (string dealId) =>
        {
            var deal = int.TryParse(dealId, out var id) ? state.Data.Shops.SelectMany(s => s.Deals).FirstOrDefault(x => x.Id == id) : null;
            if (deal == null) return NotFound($"unknown deal '{dealId}'");
            if (!deal.IsUniqueCoupons) return NotFound($"deal {deal.Id} has no unique coupons");
            string coupon;
            lock (state.Gate) coupon = TakeUniqueCoupon(deal);
            return coupon == null ? Results.NoContent() : Results.Json(new { coupon });
        });

        // Register (enabled) or disable a device token of the user whose bearer token is sent.
        foreach (var (path, enable) in new[] { ("/users/registerDeviceToken", true), ("/users/disableDeviceToken", false) })
            api.MapPost(path, async (HttpRequest request) =>
            {
                var body = await ReadBody<DeviceTokenBody>(request);
                if (body == null || string.IsNullOrWhiteSpace(body.UserId) || string.IsNullOrWhiteSpace(body.DeviceToken))
                    return BadRequest("userId and deviceToken are required");
                var user = state.UserOfAccessToken(StandInServerHost.Bearer(request));
                if (user == null || user.Id != body.UserId) return Results.Json(new { error = "invalid_token" }, statusCode: 401);
                lock (state.Gate)
                {
                    var rec = user.DeviceTokens.FirstOrDefault(t => t.DeviceToken == body.DeviceToken);
                    if (rec == null) user.DeviceTokens.Add(rec = new DeviceTokenRecord { DeviceToken = body.DeviceToken });
                    if (enable) { rec.Platform = body.Platform; rec.ApplicationName = body.ApplicationName; rec.PhoneType = body.PhoneType; }
                    rec.Enabled = enable; rec.UpdatedAt = DateTimeOffset.UtcNow;
                    return Results.Json(new { userId = user.Id, deviceToken = rec.DeviceToken, enabled = rec.Enabled, deviceTokens = user.DeviceTokens.Count });
                }
            });

        api.MapPost("/users/mobileapp/trackPushOpen", async (HttpRequest request) =>
        {
            var body = await ReadBody<TrackPushOpenBody>(request);
            if (body == null) return BadRequest("a JSON body is required");
            var rec = new PushOpenRecord(body.UserId, body.CampaignId, body.TemplateId, body.MessageId, DateTimeOffset.UtcNow);
            state.AddPushOpen(rec);
            return Results.Json(new { tracked = state.PushOpens.Count, rec.UserId, rec.CampaignId, rec.TemplateId, rec.MessageId });
        });
    }

    /// <summary>Next code of a deal's pool, or null when none is left. Call under state.Gate.</summary>
    static string TakeUniqueCoupon(DealRecord deal)
    {
        if (deal.UniqueCoupons == null || deal.UniqueCoupons.Count == 0) return null;
        var code = deal.UniqueCoupons[0];
        deal.UniqueCoupons.RemoveAt(0);
        return code;
    }

    /// <summary>The JSON body whatever its content type (the app may send text/plain); null if absent or malformed.</summary>
    static async Task<T> ReadBody<T>(HttpRequest request) where T : class
    {
        try
        {
            if (request.Body.CanSeek) request.Body.Position = 0;
            using var reader = new StreamReader(request.Body, leaveOpen: true);
            var text = await reader.ReadToEndAsync();
            return string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize<T>(text, StandInData.Json);
        }
        catch (Exception e) when (e is JsonException or NotSupportedException)
        {
            return null;
        }
    }

    static IResult NotFound(string message) => Results.Json(new { error = "not_found", message }, statusCode: 404);
    static IResult BadRequest(string message) => Results.Json(new { error = "invalid_request", message }, statusCode: 400);

    sealed class DeviceTokenBody
    {
        public string UserId { get; set; }
        public string DeviceToken { get; set; }
        public string Platform { get; set; }
        public string ApplicationName { get; set; }
        public string PhoneType { get; set; }
    }

    sealed class TrackPushOpenBody
    {
        public string UserId { get; set; }
        public int CampaignId { get; set; }
        public int TemplateId { get; set; }
        public string MessageId { get; set; }
    }
}
