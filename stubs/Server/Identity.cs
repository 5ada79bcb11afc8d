// Stand-in for the shop's identity server: a plain OpenID Connect sign-in (discovery, keys, authorize
// with PKCE, token, userinfo, end session), the account pages MauiAuthenticationBrowser opens
// (/Account/Login, /Account/ExternalLoginChallenge, /Account/ExternalLoginConfirmationMobile) and the
// token endpoints of the Facebook / Google sign-in SDK stand-ins (/provider/{name}/token). An account
// made by e-mail is "sent" its confirmation link: the link is logged.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using static StandIn.Server.StandInServerHost;

namespace StandIn.Server;

internal static class Identity
{
    internal const string SessionCookie = "standin.identity";
    static readonly string[] KnownProviders = { "Facebook", "Google", "Apple" };
    static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(5);
    static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);

    public static void Map(WebApplication app)
    {
        var state = StateOf(app);
        var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("StandIn.Server");

        // ---------------- OpenID Connect ----------------

        app.MapGet("/.well-known/openid-configuration", (HttpRequest r) =>
        {
            var o = Origin(r);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = o,
                ["authorization_endpoint"] = o + "/connect/authorize",
                ["token_endpoint"] = o + "/connect/token",
                ["userinfo_endpoint"] = o + "/connect/userinfo",
                ["end_session_endpoint"] = o + "/connect/endsession",
                ["jwks_uri"] = o + "/.well-known/jwks",
                ["scopes_supported"] = state.Data.Clients.SelectMany(c => c.AllowedScopes).Distinct().ToArray(),
                ["claims_supported"] = new[] { "sub", "email", "email_verified", "given_name", "family_name", "name" },
                ["grant_types_supported"] = new[] { "authorization_code" },
                ["response_types_supported"] = new[] { "code" },
                ["response_modes_supported"] = new[] { "form_post", "query", "fragment" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none", "client_secret_post", "client_secret_basic" },
            });
        });

        app.MapGet("/.well-known/jwks", () =>
        {
            var p = state.SigningKey.ExportParameters(false);
            return Results.Json(new Dictionary<string, object>
            {
                ["keys"] = new[]
                {
                    new Dictionary<string, string>
                    {
                        ["kty"] = "RSA", ["use"] = "sig", ["alg"] = "RS256", ["kid"] = state.KeyId,
                        ["n"] = StandInState.Base64Url(p.Modulus), ["e"] = StandInState.Base64Url(p.Exponent),
                    },
                },
            });
        });

        app.MapGet("/connect/authorize", (HttpContext ctx) =>
        {
            var q = ctx.Request.Query;
            var client = state.Data.Clients.FirstOrDefault(c => c.ClientId == q["client_id"]);
            if (client == null) return ErrorPage("invalid_client", $"Unknown client_id '{q["client_id"]}'.");
            string redirectUri = q["redirect_uri"];
            if (!client.RedirectUris.Contains(redirectUri)) return ErrorPage("invalid_request", $"redirect_uri '{redirectUri}' is not registered for client '{client.ClientId}'.");

            string mode = string.IsNullOrEmpty(q["response_mode"]) ? "query" : q["response_mode"].ToString();
            if (mode is not ("query" or "form_post" or "fragment")) { mode = "query"; return Answer(redirectUri, mode, Error("invalid_request", "unsupported response_mode", q["state"])); }
            if (q["response_type"] != "code") return Answer(redirectUri, mode, Error("unsupported_response_type", "only response_type=code", q["state"]));
            var scopes = q["scope"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (!scopes.Contains("openid")) return Answer(redirectUri, mode, Error("invalid_scope", "openid scope required", q["state"]));
            var unknown = scopes.Except(client.AllowedScopes).ToArray();
            if (unknown.Length > 0) return Answer(redirectUri, mode, Error("invalid_scope", "not allowed: " + string.Join(' ', unknown), q["state"]));
            // PKCE is mandatory here and only S256 is accepted. OpenID Connect lets a client skip
            // PKCE, and RFC 7636 also defines the plain method. A client that sends no
            // code_challenge, or asks for plain, gets invalid_request back at its redirect_uri.
            if (string.IsNullOrEmpty(q["code_challenge"]) || q["code_challenge_method"] != "S256")
                return Answer(redirectUri, mode, Error("invalid_request", "PKCE with code_challenge_method=S256 required", q["state"]));

            // The OpenID Connect prompt and max_age parameters are not read. Any live session
            // cookie is reused without asking the user again, and a request without one always
            // goes to /Account/Login.
            var session = CurrentSession(ctx, state);
            if (session == null)
                return Results.Redirect("/Account/Login?returnurl=" + Uri.EscapeDataString(ctx.Request.Path + ctx.Request.QueryString));

            var code = StandInState.NewSecret();
            lock (state.Gate)
                state.Codes[code] = new AuthorizationCode(client.ClientId, redirectUri, q["code_challenge"], q["nonce"],
                    string.Join(' ', scopes), session.UserId, session.AuthTime, DateTimeOffset.UtcNow + CodeLifetime);
            var values = new Dictionary<string, string> { ["code"] = code, ["state"] = q["state"], ["scope"] = string.Join(' ', scopes) };
            return Answer(redirectUri, mode, values);
        });

        app.MapPost("/connect/token", async (HttpContext ctx) =>
        {
            ctx.Response.Headers.CacheControl = "no-store";
            if (!ctx.Request.HasFormContentType) return OAuthError("invalid_request", "form body expected");
            var f = await ctx.Request.ReadFormAsync();
            string clientId = f["client_id"];
            var basic = ctx.Request.Headers.Authorization.ToString();
            // Only the client id is taken from the form or from a Basic header. No client secret
            // is ever compared, although discovery lists client_secret_post and
            // client_secret_basic, so any caller naming a known client id is accepted as that
            // client.
            if (string.IsNullOrEmpty(clientId) && basic.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try { clientId = Uri.UnescapeDataString(Encoding.UTF8.GetString(Convert.FromBase64String(basic.Substring(6).Trim())).Split(':')[0]); }
                catch (FormatException) { }
            }
            var client = state.Data.Clients.FirstOrDefault(c => c.ClientId == clientId);
            if (client == null) return OAuthError("invalid_client", $"unknown client '{clientId}'", 401);
            // Only the authorization_code grant exists. There is no refresh_token grant and the
            // answer below holds no refresh token, so once TokenLifetime has passed the app must
            // go through /connect/authorize again.
            if (f["grant_type"] != "authorization_code") return OAuthError("unsupported_grant_type", $"'{f["grant_type"]}' is not supported");

            AuthorizationCode ac = null;
            string codeValue = f["code"];
            lock (state.Gate)
                if (!string.IsNullOrEmpty(codeValue)) state.Codes.Remove(codeValue, out ac); // single use
            // A second use of a code only fails here. RFC 6749 asks a server to revoke, where it
            // can, the tokens already issued from a reused code, and this stub keeps them valid.
            if (ac == null) return OAuthError("invalid_grant", "unknown or already used code");
            if (ac.ExpiresAt < DateTimeOffset.UtcNow) return OAuthError("invalid_grant", "code expired");
            if (ac.ClientId != client.ClientId) return OAuthError("invalid_grant", "code issued to another client");
            if (ac.RedirectUri != f["redirect_uri"]) return OAuthError("invalid_grant", "redirect_uri does not match the authorize request");
            string verifier = f["code_verifier"];
            if (string.IsNullOrEmpty(verifier)) return OAuthError("invalid_grant", "code_verifier required");
            if (StandInState.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) != ac.CodeChallenge)
                return OAuthError("invalid_grant", "code_verifier does not match the code_challenge");
            var user = state.FindUserById(ac.UserId);
            if (user == null) return OAuthError("invalid_grant", "user no longer exists");

            var accessToken = StandInState.NewSecret();
            var now = DateTimeOffset.UtcNow;
            lock (state.Gate) state.AccessTokens[accessToken] = new IssuedToken(user.Id, ac.Scope, now + TokenLifetime);

            var claims = new Dictionary<string, object>
            {
                ["iss"] = Origin(ctx.Request),
                ["aud"] = ac.ClientId,
                ["sub"] = user.Id,
                ["iat"] = now.ToUnixTimeSeconds(),
                ["nbf"] = now.ToUnixTimeSeconds(),
                ["exp"] = (now + TokenLifetime).ToUnixTimeSeconds(),
                ["auth_time"] = ac.AuthTime.ToUnixTimeSeconds(),
                ["at_hash"] = StandInState.Base64Url(SHA256.HashData(Encoding.ASCII.GetBytes(accessToken)).AsSpan(0, 16).ToArray()),
                ["email"] = user.Email,
                ["given_name"] = user.FirstName,
            };
            if (!string.IsNullOrEmpty(ac.Nonce)) claims["nonce"] = ac.Nonce;
            if (!string.IsNullOrEmpty(user.LastName)) claims["family_name"] = user.LastName;

            return Results.Json(new Dictionary<string, object>
            {
                ["id_token"] = SignJwt(state, claims),
                ["access_token"] = accessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = (int)TokenLifetime.TotalSeconds,
                ["scope"] = ac.Scope,
            });
        });

        app.MapMethods("/connect/userinfo", new[] { "GET", "POST" }, (HttpContext ctx) =>
        {
            var user = state.UserOfAccessToken(Bearer(ctx.Request));
            if (user == null)
            {
                ctx.Response.Headers.WWWAuthenticate = "Bearer error=\"invalid_token\"";
                return Results.Json(new { error = "invalid_token" }, statusCode: 401);
            }
            return Results.Json(new Dictionary<string, object>
            {
                ["sub"] = user.Id,
                ["email"] = user.Email,
                ["email_verified"] = user.EmailConfirmed,
                ["given_name"] = user.FirstName,
                ["family_name"] = user.LastName,
                ["name"] = $"{user.FirstName} {user.LastName}".Trim(),
            });
        });

        app.MapGet("/connect/endsession", (HttpContext ctx) =>
        {
            EndSession(ctx, state);
            string target = ctx.Request.Query["post_logout_redirect_uri"];
            // Logout checks neither id_token_hint nor which client is asking. A
            // post_logout_redirect_uri is followed if any client registered it, whereas OpenID
            // Connect RP-initiated logout ties it to the client that requested the logout.
            if (!string.IsNullOrEmpty(target) && state.Data.Clients.Any(c => c.PostLogoutRedirectUris.Contains(target)))
            {
                string st = ctx.Request.Query["state"];
                return Results.Redirect(string.IsNullOrEmpty(st) ? target : QueryHelpers.AddQueryString(target, "state", st));
            }
            return Page("Signed out", "<p>You are signed out.</p>");
        });

        // ---------------- account pages ----------------

        app.MapGet("/Account/Login", (HttpContext ctx) =>
        {
            var returnUrl = ctx.Request.Query["returnurl"].ToString();
            var flags = Flags(ctx.Request, returnUrl);
            string warning = flags.Register && !flags.CguAccepted ? CguRefusal : null;
            return LoginForm(ctx.Request, returnUrl, flags, warning, null, null);
        });

        app.MapPost("/Account/Login", async (HttpContext ctx) =>
        {
            var f = await ctx.Request.ReadFormAsync();
            var returnUrl = First(f["returnurl"], ctx.Request.Query["returnurl"]);
            var flags = Flags(ctx.Request, returnUrl);
            string email = f["email"].ToString().Trim(), password = f["password"], firstName = f["firstName"].ToString().Trim();
            var target = SafeReturnUrl(ctx.Request, returnUrl) ?? "/";

            if (!flags.Register)
            {
                var user = state.FindUserByEmail(email);
                if (user == null || user.Password == null || user.Password != password)
                    return LoginForm(ctx.Request, returnUrl, flags, "Invalid e-mail or password.", email, null);
                SignIn(ctx, state, user);
                log.LogInformation("signed in {Email} ({Id}) with a password", user.Email, user.Id);
                return Results.Redirect(target);
            }

            string error = null;
            if (!flags.CguAccepted) error = CguRefusal;
            else if (string.IsNullOrEmpty(firstName)) error = "Please enter your first name.";
            else if (!IsEmail(email)) error = "Please enter a valid e-mail address.";
            else if (string.IsNullOrEmpty(password) || password.Length < 6) error = "The password must have at least 6 characters.";
            if (error != null) return LoginForm(ctx.Request, returnUrl, flags, error, email, firstName);

            UserRecord created = null;
            lock (state.Gate)
            {
                if (state.FindUserByEmail(email) == null)
                {
                    created = NewUser(state, email, firstName, null, flags);
                    created.Password = password;
                    created.EmailConfirmationCode = StandInState.NewSecret(16);
                    state.Data.Users.Add(created);
                }
            }
            if (created == null)
                return LoginForm(ctx.Request, returnUrl, flags, "An account already uses this e-mail address.", email, firstName);
            log.LogInformation("registered {Email} as {Id}: newsletterOptIn={News} cguAccepted={Cgu} sponsorshipCode={Code} shopId={Shop} partnerId={Partner} registrationShopType={Type}",
                created.Email, created.Id, created.NewsletterOptIn, created.CguAccepted, created.SponsorshipCode, created.ShopId, created.PartnerId, created.RegistrationShopType);
            var link = First(ctx.Request.Query["callbackurl"], Origin(ctx.Request) + "/confirm-email?userId=userIdValue&c=codeValue&fce=1")
                .Replace("userIdValue", Uri.EscapeDataString(created.Id)).Replace("codeValue", Uri.EscapeDataString(created.EmailConfirmationCode));
            log.LogInformation("e-mail confirmation link sent to {Email}: {Link}", created.Email, link);
            SignIn(ctx, state, created);
            return Results.Redirect(target);
        });

        app.MapGet("/Account/ExternalLoginChallenge", (HttpContext ctx) =>
        {
            var provider = Canonical(ctx.Request.Query["provider"]);
            if (provider == null) return ErrorPage("unknown_provider", $"Unknown provider '{ctx.Request.Query["provider"]}'.");
            return ProviderForm(ctx.Request, provider, null, null);
        });

        app.MapPost("/Account/ExternalLoginChallenge", async (HttpContext ctx) =>
        {
            var provider = Canonical(ctx.Request.Query["provider"]);
            if (provider == null) return ErrorPage("unknown_provider", $"Unknown provider '{ctx.Request.Query["provider"]}'.");
            var f = await ctx.Request.ReadFormAsync();
            var account = FindProviderAccount(state, provider, f["email"], f["password"]);
            if (account == null) return ProviderForm(ctx.Request, provider, $"Wrong {provider} e-mail or password.", f["email"]);
            return Complete(ctx, state, log, account, account.FirstName, account.LastName);
        });

        app.MapGet("/Account/ExternalLoginConfirmationMobile", (HttpContext ctx) =>
        {
            var q = ctx.Request.Query;
            var provider = Canonical(q["provider"]);
            if (provider == null) return ErrorPage("unknown_provider", $"Unknown provider '{q["provider"]}'.");
            ProviderAccountRecord account = null;
            lock (state.Gate)
                if (state.ProviderTokens.TryGetValue(q["accessToken"].ToString(), out var pt) && pt.Provider == provider)
                    account = state.Data.ProviderAccounts.FirstOrDefault(a => a.Id == pt.AccountId);
            if (account == null) return ErrorPage("invalid_token", $"Unknown {provider} access token.");
            return Complete(ctx, state, log, account, First(q["firstName"], account.FirstName), First(q["lastName"], account.LastName));
        });

        // ---------------- Facebook / Google SDK stand-ins ----------------

        app.MapPost("/provider/{provider}/token", async (HttpContext ctx, string provider) =>
        {
            // The Facebook and Google SDKs get their tokens from the provider's own sign-in. This
            // endpoint instead issues a random token for an e-mail and password posted as a form.
            // The token is kept only in ProviderTokens, and ExternalLoginConfirmationMobile
            // recognises it by looking it up there rather than asking a provider.
            var canonical = Canonical(provider);
            if (canonical == null || !state.Data.ProviderAccounts.Any(a => a.Provider == canonical))
                return Results.Json(new { error = "unknown_provider" }, statusCode: 404);
            if (!ctx.Request.HasFormContentType) return OAuthError("invalid_request", "form body with email and password expected");
            var f = await ctx.Request.ReadFormAsync();
            var account = FindProviderAccount(state, canonical, f["email"], f["password"]);
            if (account == null) return Results.Json(new { error = "invalid_grant", error_description = "wrong e-mail or password" }, statusCode: 401);
            var token = StandInState.NewSecret();
            lock (state.Gate) state.ProviderTokens[token] = new ProviderToken(canonical, account.Id);
            return Results.Json(new Dictionary<string, object>
            {
                ["access_token"] = token, ["given_name"] = account.FirstName, ["family_name"] = account.LastName,
                ["email"] = account.Email, ["id"] = account.Id,
            });
        });
    }

    // ---------------- sign-in with a provider account ----------------

    /// <summary>
    /// After a provider account is proven: with associatedUserId, links it to that user and sends the
    /// result to the app's callback as query strings; otherwise signs in the user linked to it (linking
    /// by e-mail or creating one) and goes on to returnurl.
    /// </summary>
    static IResult Complete(HttpContext ctx, StandInState state, ILogger log, ProviderAccountRecord account, string firstName, string lastName)
    {
        var q = ctx.Request.Query;
        string associatedUserId = q["associatedUserId"], returnUrl = q["returnurl"];
        var provider = account.Provider;

        if (!string.IsNullOrEmpty(associatedUserId))
        {
            if (!state.Data.Clients.Any(c => c.RedirectUris.Contains(returnUrl)))
                return ErrorPage("invalid_request", $"returnurl '{returnUrl}' is not a registered callback.");
            var result = new Dictionary<string, string> { ["provider"] = provider };
            lock (state.Gate)
            {
                var user = state.Data.Users.FirstOrDefault(u => u.Id == associatedUserId);
                var holder = state.Data.Users.FirstOrDefault(u => u.LinkedAccount(provider) == account.Id);
                if (user == null) { result["associated"] = "false"; result["error"] = "unknown_user"; }
                else if (holder != null && holder != user) { result["associated"] = "false"; result["error"] = "already_linked_to_another_user"; }
                else if (user.LinkedAccount(provider) is { } other && other != account.Id) { result["associated"] = "false"; result["error"] = "user_already_linked_to_another_account"; }
                else
                {
                    user.Providers[provider] = account.Id;
                    result["associated"] = "true";
                    result["userId"] = user.Id;
                    result["email"] = account.Email;
                }
            }
            log.LogInformation("associate {Provider} account {Account} with user {User}: {Result}", provider, account.Id, associatedUserId, string.Join("&", result.Select(p => p.Key + "=" + p.Value)));
            return Results.Redirect(QueryHelpers.AddQueryString(returnUrl, result.Select(p => new KeyValuePair<string, StringValues>(p.Key, p.Value))));
        }

        var flags = Flags(ctx.Request, null);
        UserRecord signedIn;
        string how;
        lock (state.Gate)
        {
            signedIn = state.Data.Users.FirstOrDefault(u => u.LinkedAccount(provider) == account.Id);
            how = "linked";
            if (signedIn == null && (signedIn = state.FindUserByEmail(account.Email)) != null)
            {
                signedIn.Providers[provider] = account.Id;
                how = "linked now by e-mail";
            }
            if (signedIn == null)
            {
                signedIn = NewUser(state, account.Email, firstName, lastName, flags);
                signedIn.EmailConfirmed = true;
                signedIn.Providers[provider] = account.Id;
                state.Data.Users.Add(signedIn);
                how = $"created: newsletterOptIn={signedIn.NewsletterOptIn} cguAccepted={signedIn.CguAccepted} sponsorshipCode={signedIn.SponsorshipCode}";
            }
        }
        log.LogInformation("signed in {Email} ({Id}) with {Provider} account {Account} ({How})", signedIn.Email, signedIn.Id, provider, account.Id, how);
        SignIn(ctx, state, signedIn);
        return Results.Redirect(SafeReturnUrl(ctx.Request, returnUrl) ?? "/");
    }

    static UserRecord NewUser(StandInState state, string email, string firstName, string lastName, SignUpFlags flags) => new()
    {
        Id = state.NewUserId(),
        Email = email,
        FirstName = firstName,
        LastName = lastName,
        CreationDate = DateTime.UtcNow.ToString("yyyy-MM-dd"),
        NewsletterOptIn = flags.NewsletterOptIn,
        CguAccepted = flags.CguAccepted,
        SponsorshipCode = string.IsNullOrWhiteSpace(flags.SponsorshipCode) ? null : flags.SponsorshipCode,
        RegistrationShopType = flags.RegistrationShopType,
        ShopId = flags.ShopId,
        PartnerId = flags.PartnerId,
    };

    static ProviderAccountRecord FindProviderAccount(StandInState state, string provider, string email, string password) =>
        state.Data.ProviderAccounts.FirstOrDefault(a => a.Provider == provider
            && string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase) && a.Password == password);

    static string Canonical(string provider) =>
        KnownProviders.FirstOrDefault(p => string.Equals(p, provider, StringComparison.OrdinalIgnoreCase));

    // ---------------- sessions ----------------

    static void SignIn(HttpContext ctx, StandInState state, UserRecord user)
    {
        var sid = StandInState.NewSecret();
        lock (state.Gate) state.Sessions[sid] = new SignInSession(user.Id, DateTimeOffset.UtcNow);
        ctx.Response.Cookies.Append(SessionCookie, sid, new CookieOptions { HttpOnly = true, Path = "/", SameSite = SameSiteMode.Lax, IsEssential = true });
    }

    static SignInSession CurrentSession(HttpContext ctx, StandInState state)
    {
        var sid = ctx.Request.Cookies[SessionCookie];
        if (string.IsNullOrEmpty(sid)) return null;
        lock (state.Gate)
            return state.Sessions.TryGetValue(sid, out var s) && state.Data.Users.Any(u => u.Id == s.UserId) ? s : null;
    }

    static void EndSession(HttpContext ctx, StandInState state)
    {
        var sid = ctx.Request.Cookies[SessionCookie];
        if (!string.IsNullOrEmpty(sid)) lock (state.Gate) state.Sessions.Remove(sid);
        ctx.Response.Cookies.Delete(SessionCookie, new CookieOptions { Path = "/" });
    }

    // ---------------- the values MauiAuthenticationBrowser.Get adds ----------------

    internal sealed record SignUpFlags(bool Register, bool CguAccepted, bool NewsletterOptIn, string SponsorshipCode,
        string RegistrationShopType, int ShopId, int PartnerId);

    /// <summary>
    /// Sign-up values from the request's own query and, for /Account/Login, from the query of its
    /// returnurl (where MauiAuthenticationBrowser.Get puts them: ...authorize?...&&registrationShopType=None&...&register=1).
    /// </summary>
    static SignUpFlags Flags(HttpRequest request, string returnUrl)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in request.Query) values[p.Key] = p.Value.ToString();
        if (!string.IsNullOrEmpty(returnUrl) && returnUrl.IndexOf('?') is var i and >= 0)
            foreach (var p in QueryHelpers.ParseQuery(returnUrl.Substring(i))) values[p.Key] = p.Value.ToString();
        string Get(string k) => values.TryGetValue(k, out var v) ? v : null;
        bool Bool(string k) => bool.TryParse(Get(k), out var b) && b;
        int Int(string k) => int.TryParse(Get(k), out var n) ? n : 0;
        return new SignUpFlags(Get("register") == "1", Bool("cguAccepted"), Bool("newsletterOptIn"), Get("sponsorshipCode"),
            Get("registrationShopType") ?? "None", Int("shopId"), Int("partnerId"));
    }

    /// <summary>A path of this server, or an absolute URL on this origin; null for anything else.</summary>
    static string SafeReturnUrl(HttpRequest request, string url)
    {
        if (string.IsNullOrEmpty(url)) return null;
        if (url.StartsWith('/') && !url.StartsWith("//") && !url.StartsWith("/\\")) return url;
        return Uri.TryCreate(url, UriKind.Absolute, out var u)
               && string.Equals(u.GetLeftPart(UriPartial.Authority), Origin(request), StringComparison.OrdinalIgnoreCase) ? url : null;
    }

    const string CguRefusal = "You must accept the terms of use (CGU) to create an account.";

    static bool IsEmail(string s) => s.Length > 3 && s.IndexOf('@') is var at and > 0 && s.IndexOf('.', at) > at + 1 && !s.Contains(' ');

    static string First(params string[] values) => values.FirstOrDefault(v => !string.IsNullOrEmpty(v));

    // ---------------- answers ----------------

    static Dictionary<string, string> Error(string error, string description, string state) =>
        new() { ["error"] = error, ["error_description"] = description, ["state"] = state };

    /// <summary>Sends authorize results to the client's redirect_uri per response_mode.</summary>
    static IResult Answer(string redirectUri, string mode, Dictionary<string, string> values)
    {
        var present = values.Where(p => !string.IsNullOrEmpty(p.Value)).ToList();
        if (mode == "form_post")
        {
            var inputs = string.Concat(present.Select(p => $"<input type=\"hidden\" name=\"{Html(p.Key)}\" value=\"{Html(p.Value)}\">\n"));
            return Page("Signing you in",
                $"<form method=\"post\" action=\"{Html(redirectUri)}\" data-autosubmit=\"true\">\n{inputs}<noscript><button type=\"submit\">Continue</button></noscript>\n</form>\n<script>document.forms[0].submit()</script>");
        }
        var encoded = string.Join("&", present.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        return Results.Redirect(redirectUri + (mode == "fragment" ? "#" : redirectUri.Contains('?') ? "&" : "?") + encoded);
    }

    static IResult OAuthError(string error, string description, int status = 400) =>
        Results.Json(new Dictionary<string, string> { ["error"] = error, ["error_description"] = description }, statusCode: status);

    static IResult ErrorPage(string error, string message) =>
        Page("Sign-in error", $"<p class=\"error\">{Html(message)}</p>\n<p>Error: {Html(error)}</p>", 400);

    static IResult LoginForm(HttpRequest request, string returnUrl, SignUpFlags flags, string error, string email, string firstName)
    {
        var sb = new StringBuilder();
        if (error != null) sb.Append($"<p class=\"error\">{Html(error)}</p>\n");
        if (flags.Register && !string.IsNullOrEmpty(flags.SponsorshipCode)) sb.Append($"<p>Sponsorship code: {Html(flags.SponsorshipCode)}</p>\n");
        sb.Append($"<form method=\"post\" action=\"/Account/Login{Html(request.QueryString.Value)}\">\n");
        sb.Append($"<input type=\"hidden\" name=\"returnurl\" value=\"{Html(returnUrl)}\">\n");
        if (flags.Register) sb.Append($"<label>First name <input type=\"text\" name=\"firstName\" value=\"{Html(firstName)}\"></label>\n");
        sb.Append($"<label>E-mail <input type=\"email\" name=\"email\" value=\"{Html(email)}\"></label>\n");
        sb.Append("<label>Password <input type=\"password\" name=\"password\"></label>\n");
        sb.Append($"<button type=\"submit\">{(flags.Register ? "Create my account" : "Sign in")}</button>\n</form>");
        return Page(flags.Register ? "Create an account" : "Sign in", sb.ToString());
    }

    static IResult ProviderForm(HttpRequest request, string provider, string error, string email)
    {
        var sb = new StringBuilder();
        if (error != null) sb.Append($"<p class=\"error\">{Html(error)}</p>\n");
        sb.Append($"<form method=\"post\" action=\"/Account/ExternalLoginChallenge{Html(request.QueryString.Value)}\">\n");
        sb.Append($"<label>{Html(provider)} e-mail <input type=\"email\" name=\"email\" value=\"{Html(email)}\"></label>\n");
        sb.Append($"<label>{Html(provider)} password <input type=\"password\" name=\"password\"></label>\n");
        sb.Append($"<button type=\"submit\">Continue with {Html(provider)}</button>\n</form>");
        return Page($"Sign in with {provider}", sb.ToString());
    }

    static string SignJwt(StandInState state, Dictionary<string, object> claims)
    {
        static string Part(object o) => StandInState.Base64Url(JsonSerializer.SerializeToUtf8Bytes(o));
        var input = Part(new Dictionary<string, string> { ["alg"] = "RS256", ["kid"] = state.KeyId, ["typ"] = "JWT" }) + "." + Part(claims);
        var signature = state.SigningKey.SignData(Encoding.ASCII.GetBytes(input), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return input + "." + StandInState.Base64Url(signature);
    }
}
