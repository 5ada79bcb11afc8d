// Stand-in for the shop's front site shown in the app's web view: one page offering, as buttons, each
// action the site sends to the app through the web view's JavaScript bridge, the merchant pages, the
// e-mail confirmation link's page, and a missing-cashback claim whose form sends a receipt file.
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using static StandIn.Server.StandInServerHost;

namespace StandIn.Server;

internal static class FrontSite
{
    /// <summary>Cookie the app sets in the web view after login, holding the access token.</summary>
    internal const string AccessTokenCookie = "access_token";

    static readonly JsonSerializerOptions PayloadJson = new(JsonSerializerDefaults.Web) { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Map(WebApplication app)
    {
        var state = StateOf(app);

        app.MapGet("/", (HttpRequest r) =>
        {
            var origin = Origin(r);
            var user = state.UserOfAccessToken(r.Cookies[AccessTokenCookie]) ?? state.UserOfAccessToken(Bearer(r));
            var sb = new StringBuilder();

            if (user == null)
                sb.Append("<p id=\"who\">Not signed in.</p>\n");
            else
            {
                var linked = new[] { "Facebook", "Google", "Apple" }.Where(user.HasProvider).ToArray();
                sb.Append($"<p id=\"who\">Signed in as {Html($"{user.FirstName} {user.LastName}".Trim())} ({Html(user.Email)}), id {Html(user.Id)}; linked accounts: {Html(linked.Length == 0 ? "none" : string.Join(", ", linked))}.</p>\n");
            }

            if (r.Query.Count > 0)
            {
                sb.Append("<h2>Returned to the site</h2>\n<ul id=\"query\">\n");
                foreach (var p in r.Query) sb.Append($"<li>{Html(p.Key)} = {Html(p.Value.ToString())}</li>\n");
                sb.Append("</ul>\n");
            }

            sb.Append("<h2>Account</h2>\n");
            if (user == null)
            {
                sb.Append(Button("Log in", "login", LoginData(origin, false)));
                sb.Append(Button("Register", "register", RegisterData(origin, null)));
                var sponsorship = state.Data.Sponsorships.FirstOrDefault();
                if (sponsorship != null)
                    sb.Append(Button($"Register with sponsorship code {sponsorship.Code} ({sponsorship.ProposerName})", "register", RegisterData(origin, sponsorship.Code)));
            }
            else
            {
                sb.Append(Button("Log out", "logout", new { }));
                foreach (var provider in new[] { "Facebook", "Apple", "Google" })
                    sb.Append(Button($"Associate my {provider} account", "associateThirdParty", new { thirdPartyAuthService = provider, userId = user.Id }));
                sb.Append(Button("Send my user info to the app", "userInfo", UserInfo(user)));
            }

            sb.Append("<h2>Shops</h2>\n");
            foreach (var shop in state.Data.Shops)
            {
                var hasCode = shop.Deals.Count > 0;
                var cashback = shop.CashbackValue + (shop.CashbackType == 0 ? " %" : " €");
                var kind = shop.IsCashback && hasCode ? $"cashback {cashback} and a code"
                    : shop.IsCashback ? $"cashback {cashback}"
                    : hasCode ? "a code" : "an offer";
                if (shop.MobileAffiliateOpeningType == 2) kind += ", opens in the default browser";
                sb.Append(Button($"{shop.Name}: {kind}", "openMerchantWebsite", new
                {
                    redirectToUrl = $"{origin}/merchant/{shop.Id}", shopId = shop.Id, dealId = shop.Deals.FirstOrDefault()?.Id,
                }));
            }

            sb.Append("<p><a href=\"/claim\">Claim missing cashback</a></p>\n");
            sb.Append("<h2>App</h2>\n");
            sb.Append(Button("App infos", "appInfos", new { }));
            return Page("Telririo — front site stand-in", sb.ToString());
        });

        app.MapGet("/merchant/{shopId}", (string shopId) =>
        {
            var shop = int.TryParse(shopId, out var id) ? state.Data.Shops.FirstOrDefault(s => s.Id == id) : null;
            if (shop == null) return Page("Unknown shop", $"<p>No shop {Html(shopId)}.</p>", 404);
            return Page($"Shop {shop.Name} — merchant site stand-in", $"<p>Welcome to {Html(shop.Name)}. This page stands in for the merchant's site.</p>");
        });

        app.MapGet("/confirm-email", (HttpRequest r) =>
        {
            var user = state.FindUserById(r.Query["userId"]);
            if (user?.EmailConfirmationCode == null || user.EmailConfirmationCode != r.Query["c"])
                return Page("E-mail confirmation", "<p class=\"error\">This confirmation link is not valid.</p>", 400);
            user.EmailConfirmed = true;
            return Page("E-mail confirmation", $"<p>The e-mail address {Html(user.Email)} is confirmed.</p>\n" + Button("Log in", "login", LoginData(Origin(r), true)));
        });

        app.MapGet("/claim", () => Page("Missing cashback claim",
            "<form method=\"post\" action=\"/claim\" enctype=\"multipart/form-data\">\n<label>Shop <input name=\"shop\"></label>\n<label>Receipt <input type=\"file\" name=\"receipt\"></label>\n<button>Send</button>\n</form>"));

        app.MapPost("/claim", async (HttpRequest r) =>
        {
            var form = r.HasFormContentType ? await r.ReadFormAsync() : null;
            var receipt = form?.Files["receipt"];
            if (receipt == null || receipt.Length == 0)
                return Page("Missing cashback claim", "<p>No receipt received.</p>", 400);
            return Page("Missing cashback claim", $"<p>Claim received for {Html(form["shop"])}: receipt {Html(receipt.FileName)} ({receipt.Length} bytes).</p>");
        });
    }

    static object LoginData(string origin, bool hasConfirmedEmail) => new
    {
        redirectToUrl = origin + "/", sponsorshipCode = (string)null, shopId = 0, partnerId = 0, registrationShopType = 0, hasConfirmedEmail,
    };

    static object RegisterData(string origin, string sponsorshipCode) => new
    {
        redirectToUrl = origin + "/", sponsorshipCode, shopId = 0, partnerId = 0, registrationShopType = 0, newsletterOptIn = false, cguAccepted = false,
    };

    /// <summary>The user as the app's Models.User.UserInfo.</summary>
    static object UserInfo(UserRecord u) => new
    {
        id = u.Id, email = u.Email, firstName = u.FirstName, lastName = u.LastName, address = u.Address, zip = u.Zip, city = u.City,
        countryId = (int?)null, phoneNumber = u.PhoneNumber, birthdayDate = (DateTime?)null, gender = (int?)null, creationDate = u.CreationDate,
        hasPassword = u.Password != null, isFacebook = u.HasProvider("Facebook"), isApple = u.HasProvider("Apple"), isGoogle = u.HasProvider("Google"),
        emailConfirmed = u.EmailConfirmed, isDisabled = false, nbDaysDeleteAccount = (int?)null, isWalkthrough = false,
    };

    static string Button(string label, string action, object data)
    {
        var payload = JsonSerializer.Serialize(new { action, data }, PayloadJson);
        return $"<button data-payload=\"{Html(payload)}\">{Html(label)}</button>\n";
    }
}
