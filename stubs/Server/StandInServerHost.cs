// Stand-in for the shop's servers: one small ASP.NET Core server on 127.0.0.1 that plays the mobile
// web API, the identity server and the front site the app talks to, all on one origin.
//
// Start:  dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data PATH]
// Tests:  var app = await StandInServerHost.StartAsync();            // free loopback port
//         var origin = app.Urls.First();                               // e.g. http://127.0.0.1:41235
//         var state = StandInServerHost.StateOf(app);                  // per-app state
//         state.Received  -> every request received (method, path, query, body, status), oldest first
//         state.PushOpens -> tracked push openings; state.FindUserById(id).DeviceTokens -> device tokens
//         state.Data      -> users (incl. registered ones), shops (coupon pools as left), ...
//         await app.StopAsync(); await app.DisposeAsync();
// Everything received is also written to the console log (category StandIn.Server).
using System.Text;
using System.Text.RegularExpressions;

namespace StandIn.Server;

public static class StandInServerHost
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>
    /// Builds and starts the server on <paramref name="url"/> (port 0 = a free port; read the bound
    /// address from app.Urls) with the data of <paramref name="dataPath"/> (default: data.json beside
    /// the assembly). Only loopback addresses are accepted.
    /// </summary>
    public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string dataPath = null)
    {
        var app = Build(Array.Empty<string>(), url, dataPath);
        await app.StartAsync();
        return app;
    }

    /// <summary>The state (data, received requests, sessions, tokens) of a server made here.</summary>
    public static StandInState StateOf(WebApplication app) => app.Services.GetRequiredService<StandInState>();

    internal static WebApplication Build(string[] args, string url, string dataPath)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(StandInServerHost).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });

        url ??= builder.Configuration["urls"] ?? DefaultUrl;
        dataPath ??= builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
        foreach (var one in url.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            if (!Uri.TryCreate(one.Replace("://+", "://0.0.0.0").Replace("://*", "://0.0.0.0"), UriKind.Absolute, out var u) || !u.IsLoopback)
                throw new ArgumentException($"The stand-in server binds to loopback only (127.0.0.1, localhost, [::1]); got '{one}'.");
        }
        builder.WebHost.UseUrls(url);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.AddSingleton(new StandInState(dataPath));

        var app = builder.Build();
        var state = StateOf(app);
        var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("StandIn.Server");
        log.LogInformation("Stand-in server data: {Path} ({Users} users, {Shops} shops)", state.DataPath, state.Data.Users.Count, state.Data.Shops.Count);

        // Keep and log every request with its body.
        app.Use(async (ctx, next) =>
        {
            string body = null;
            if (ctx.Request.ContentLength > 0 || ctx.Request.Headers.TransferEncoding.Count > 0)
            {
                ctx.Request.EnableBuffering();
                using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8, false, 4096, leaveOpen: true))
                    body = await reader.ReadToEndAsync();
                ctx.Request.Body.Position = 0;
                body = ctx.Request.ContentType?.StartsWith("multipart/") == true ? $"({body.Length} characters of multipart form)" : MaskPasswords(body);
            }
            await next();
            var r = new ReceivedRequest(DateTimeOffset.UtcNow, ctx.Request.Method, ctx.Request.Path.Value,
                ctx.Request.QueryString.Value, ctx.Request.ContentType, body, ctx.Response.StatusCode);
            state.AddReceived(r);
            log.LogInformation("received {Method} {Path}{Query} -> {Status}{Body}", r.Method, r.Path, r.Query, r.StatusCode,
                body == null ? "" : " body: " + body);
        });

        WebApi.Map(app);
        Identity.Map(app);
        FrontSite.Map(app);
        return app;
    }

    static string MaskPasswords(string body) =>
        Regex.Replace(body, @"((?:^|&)password=)[^&]*|(""password""\s*:\s*"")[^""]*", m => (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) + "***", RegexOptions.IgnoreCase);

    // ---- small helpers shared by the three parts ----

    internal static string Origin(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    /// <summary>Escapes text for HTML content and attribute values (&amp; &lt; &gt; &quot; &#39;), leaving other characters as they are.</summary>
    internal static string Html(string s) =>
        (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");

    internal static IResult Page(string title, string body, int status = 200) =>
        Results.Content($"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{Html(title)}</title></head>\n<body>\n<h1>{Html(title)}</h1>\n{body}\n</body></html>\n",
            "text/html; charset=utf-8", Encoding.UTF8, status);

    internal static string Bearer(HttpRequest r)
    {
        var h = r.Headers.Authorization.ToString();
        return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : null;
    }
}

internal static class Program
{
    public static void Main(string[] args)
    {
        var app = StandInServerHost.Build(args, null, null);
        app.Run();
    }
}
