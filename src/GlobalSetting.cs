using System.Globalization;

namespace Branevel.Mobile;

public class GlobalSetting
{
    /// <summary>
    /// The one setting: the address of the servers (front site, web API, identity) that the app talks to.
    /// Unset, the app talks to the production site.
    /// </summary>
    public const string ServerUrlVariable = "BRANEVEL_SERVER_URL";

    public const string ProductionEndpoint = "https://www.telririo.fr";

    public static GlobalSetting Instance { get; } = new GlobalSetting(Environment.GetEnvironmentVariable(ServerUrlVariable));

    public GlobalSetting(string serverUrl)
    {
        var baseEndpoint = string.IsNullOrWhiteSpace(serverUrl) ? ProductionEndpoint : serverUrl.TrimEnd('/');
        BaseFrontEndpoint = baseEndpoint;
        BaseFrontMobileEndpoint = baseEndpoint;
        BaseIdentityEndpoint = baseEndpoint;
    }

    public CultureInfo Culture { get; } = new CultureInfo("fr-FR");

    public string BaseFrontEndpoint { get; }

    public string BaseFrontMobileEndpoint { get; }

    public string BaseIdentityEndpoint { get; }

    public string LinkDataScheme { get; } = "fr.telririo";
}
