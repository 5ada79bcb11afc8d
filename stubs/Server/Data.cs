// Stand-in for the shop's servers (web API, identity server, front site): the records read from
// data.json and the state the server keeps in memory while it runs (data.json itself is never written).
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace StandIn.Server;

public sealed class StandInData
{
    public List<ClientRecord> Clients { get; set; } = new();
    public List<UserRecord> Users { get; set; } = new();
    public List<ProviderAccountRecord> ProviderAccounts { get; set; } = new();
    public List<SponsorshipRecord> Sponsorships { get; set; } = new();
    public List<AnnexPageRecord> AnnexPages { get; set; } = new();
    public List<ShopRecord> Shops { get; set; } = new();

    internal static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.Never,
    };

    public static StandInData Load(string path)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException($"Stand-in server data file not found: {path}", path);
        return JsonSerializer.Deserialize<StandInData>(File.ReadAllText(path), Json)
               ?? throw new InvalidDataException($"Empty data file: {path}");
    }
}

public sealed class ClientRecord
{
    public string ClientId { get; set; }
    public List<string> RedirectUris { get; set; } = new();
    public List<string> PostLogoutRedirectUris { get; set; } = new();
    public List<string> AllowedScopes { get; set; } = new();
}

public sealed class UserRecord
{
    public string Id { get; set; }
    public string Email { get; set; }
    /// <summary>Null for an account made through a third party only.</summary>
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public bool EmailConfirmed { get; set; }
    /// <summary>The code of the e-mail confirmation link sent when the account was made by e-mail.</summary>
    public string EmailConfirmationCode { get; set; }
    public string CreationDate { get; set; }
    public string Address { get; set; }
    public string Zip { get; set; }
    public string City { get; set; }
    public string PhoneNumber { get; set; }
    public bool NewsletterOptIn { get; set; }
    public bool CguAccepted { get; set; }
    public string SponsorshipCode { get; set; }
    public string RegistrationShopType { get; set; }
    public int ShopId { get; set; }
    public int PartnerId { get; set; }
    /// <summary>Provider name (Facebook, Google, Apple) -> provider account id.</summary>
    public Dictionary<string, string> Providers { get; set; } = new();
    public List<DeviceTokenRecord> DeviceTokens { get; set; } = new();

    public bool HasProvider(string provider) => LinkedAccount(provider) != null;

    public string LinkedAccount(string provider) =>
        Providers?.FirstOrDefault(p => string.Equals(p.Key, provider, StringComparison.OrdinalIgnoreCase)).Value;
}

public sealed class DeviceTokenRecord
{
    public string DeviceToken { get; set; }
    public string Platform { get; set; }
    public string ApplicationName { get; set; }
    public string PhoneType { get; set; }
    public bool Enabled { get; set; }
    public DateTimeOffset UpdatedAt { get; set; }
}

public sealed class ProviderAccountRecord
{
    public string Provider { get; set; }
    public string Id { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
}

public sealed class SponsorshipRecord
{
    public string Code { get; set; }
    public string ProposerName { get; set; }
    public string RegistrationAmount { get; set; }
}

public sealed class AnnexPageRecord
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Content { get; set; }
}

public sealed class ShopRecord
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool IsCashback { get; set; }
    public string CashbackValue { get; set; }
    public decimal CashbackRate { get; set; }
    public bool CashbackIsIncrease { get; set; }
    public string CashbackBeforeIncreaseValue { get; set; }
    public string CashbackInfos { get; set; }
    public bool IsCumulativeCashback { get; set; }
    /// <summary>0 = Percentage, 1 = Fixed.</summary>
    public int CashbackType { get; set; }
    /// <summary>0 = None, 1 = InAppWebview, 2 = DefaultBrowser.</summary>
    public int MobileAffiliateOpeningType { get; set; }
    public bool RefuseSupportRequests { get; set; }
    public CashbackDescriptionRecord CashbackDescription { get; set; } = new();
    public ConditionsRecord CashbackConditions { get; set; } = new();
    public List<DealRecord> Deals { get; set; } = new();
}

public sealed class CashbackDescriptionRecord
{
    public List<StaticDescriptionRecord> StaticList { get; set; } = new();
    public List<DynamicDescriptionRecord> Dynamic { get; set; } = new();
}

public sealed class StaticDescriptionRecord
{
    public string Value { get; set; }
    public string Description { get; set; }
}

public sealed class DynamicDescriptionRecord
{
    public string Value { get; set; }
    public List<string> Descriptions { get; set; } = new();
}

public sealed class ConditionsRecord
{
    public string Static { get; set; }
    public List<string> Dynamic { get; set; } = new();
}

public sealed class DealRecord
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string DealValue { get; set; }
    public bool IsFreeDelivery { get; set; }
    /// <summary>Lines separated by "\n".</summary>
    public string Conditions { get; set; }
    public string ExpirationDateString { get; set; }
    /// <summary>The plain code of a deal without unique coupons.</summary>
    public string Coupon { get; set; }
    public bool IsNotCumulative { get; set; }
    public bool IsUniqueCoupons { get; set; }
    /// <summary>Pool of one-time codes, taken from the front.</summary>
    public List<string> UniqueCoupons { get; set; } = new();
}

/// <summary>One request the server received (any path), with its body (password fields masked).</summary>
public sealed record ReceivedRequest(
    DateTimeOffset Time, string Method, string Path, string Query, string ContentType, string Body, int StatusCode);

/// <summary>A push message opening reported by the app (POST /api/users/mobileapp/trackPushOpen).</summary>
public sealed record PushOpenRecord(string UserId, int CampaignId, int TemplateId, string MessageId, DateTimeOffset Time);

/// <summary>
/// Everything one running stand-in server holds: the data read from data.json (changed in memory
/// only), the identity server's sessions, codes and tokens, and every request it received.
/// One per app: <c>app.Services.GetRequiredService&lt;StandInState&gt;()</c> or <c>StandInServerHost.StateOf(app)</c>.
/// Lock <see cref="Gate"/> when reading the mutable lists while the server runs.
/// </summary>
public sealed class StandInState
{
    public object Gate { get; } = new();
    public StandInData Data { get; }
    public string DataPath { get; }

    internal RSA SigningKey { get; } = RSA.Create(2048);
    internal string KeyId { get; } = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLowerInvariant();

    internal readonly Dictionary<string, SignInSession> Sessions = new();      // session cookie value -> who
    internal readonly Dictionary<string, AuthorizationCode> Codes = new();
    internal readonly Dictionary<string, IssuedToken> AccessTokens = new();
    internal readonly Dictionary<string, ProviderToken> ProviderTokens = new();
    private readonly List<ReceivedRequest> _received = new();
    private readonly List<PushOpenRecord> _pushOpens = new();
    private int _nextUserNumber;

    public StandInState(string dataPath)
    {
        DataPath = Path.GetFullPath(dataPath);
        Data = StandInData.Load(DataPath);
        _nextUserNumber = 5000 + Data.Users.Count;
    }

    /// <summary>Snapshot of every request received so far, oldest first.</summary>
    public IReadOnlyList<ReceivedRequest> Received { get { lock (Gate) return _received.ToArray(); } }

    /// <summary>Snapshot of the push openings tracked so far.</summary>
    public IReadOnlyList<PushOpenRecord> PushOpens { get { lock (Gate) return _pushOpens.ToArray(); } }

    public UserRecord FindUserById(string id) { lock (Gate) return Data.Users.FirstOrDefault(u => u.Id == id); }

    public UserRecord FindUserByEmail(string email)
    {
        lock (Gate) return Data.Users.FirstOrDefault(u => string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The user an access token issued by /connect/token belongs to, or null.</summary>
    public UserRecord UserOfAccessToken(string token)
    {
        if (string.IsNullOrEmpty(token)) return null;
        lock (Gate)
        {
            if (!AccessTokens.TryGetValue(token, out var issued) || issued.ExpiresAt < DateTimeOffset.UtcNow) return null;
            return Data.Users.FirstOrDefault(u => u.Id == issued.UserId);
        }
    }

    internal void AddReceived(ReceivedRequest r) { lock (Gate) _received.Add(r); }
    internal void AddPushOpen(PushOpenRecord r) { lock (Gate) _pushOpens.Add(r); }
    internal string NewUserId() { lock (Gate) return "u-" + (++_nextUserNumber); }

    internal static string NewSecret(int bytes = 32) => Base64Url(RandomNumberGenerator.GetBytes(bytes));

    internal static string Base64Url(byte[] bytes) =>
        Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}

internal sealed record AuthorizationCode(string ClientId, string RedirectUri, string CodeChallenge, string Nonce,
    string Scope, string UserId, DateTimeOffset AuthTime, DateTimeOffset ExpiresAt);

internal sealed record SignInSession(string UserId, DateTimeOffset AuthTime);

internal sealed record IssuedToken(string UserId, string Scope, DateTimeOffset ExpiresAt);

internal sealed record ProviderToken(string Provider, string AccountId);
