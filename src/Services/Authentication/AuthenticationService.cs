/*
 * Runs sign-in, account association and sign-out for Facebook, Google, Apple and the app's own
 * login and register pages, and sends each sign-in into an OpenID Connect authorization-code login
 * against the identity endpoint. AuthProcess records the AuthType and dispatches. Facebook first
 * obtains a provider token. Google hands off to an Android activity whose result comes back later
 * through the GoogleSignInResult message. Apple, Login and Register go straight to
 * AuthOidcLoginAsync. One shared OidcClient is reused, and its Browser option is replaced by a
 * freshly configured MauiAuthenticationBrowser before each use, which is how per-call details
 * reach the start URL. Progress goes out through BusyEvent and CloseEvent, and tokens go out
 * through MessagingCenter.
 */
using Android.Gms.Auth.Api.SignIn;
using Android.OS;
using IdentityModel.OidcClient;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Plugin.FacebookClient;
using Branevel.Mobile.Services.Settings;
using System;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Authentication;

/// <summary>
/// Holds the AuthGoogle arguments between starting the Google sign-in activity and receiving its
/// result, because that result arrives in a separate message handler rather than as a return value.
/// </summary>
public class AuthInfosForGoogle
{
    public string? sponsorshipCode { get; set; }
    public int shopId { get; set; }
    public int partnerId { get; set; }
    public Models.Angular.RegistrationShopType registrationShopType { get; set; }
    public bool cguAccepted { get; set; }
    public bool newsletterOptIn { get; set; }
    public string? associateUserId { get; set; }
}

public class AuthenticationService: IAuthenticationService
{
    #region Members 

    /// <summary>
    /// Set by AuthGoogle and read by the GoogleSignInResult handler; a successful result arriving
    /// before any AuthGoogle call would find it null.
    /// </summary>
    private AuthInfosForGoogle? _authInfosForGoogle;
    private GoogleSignInOptions? _googleSignInOptions;
    private readonly IStoreUserData _storeUserData;
    /// <summary>
    /// Created once in Init and shared by every login; only its Options.Browser changes between
    /// calls.
    /// </summary>
    private OidcClient? _oidcClient;

    #endregion

    #region Events

    public event EventHandler<bool>? BusyEvent;
    public event EventHandler? CloseEvent;

    #endregion

    #region Constructor

    public AuthenticationService(IStoreUserData storeUserData)
    {
        _storeUserData = storeUserData;
        
        Init();
    }

    #endregion

    #region Init

    private void Init()
    {
        // Uses the authorization-code flow with form-post responses; the redirect and post-logout
        // URIs use the app's custom link scheme so the authenticator can catch the callback.
        _oidcClient = new OidcClient(new OidcClientOptions
        {
            Authority = GlobalSetting.Instance.BaseIdentityEndpoint,
            ClientId = "mobile",
            RedirectUri = GlobalSetting.Instance.LinkDataScheme + "://callback",
            PostLogoutRedirectUri = GlobalSetting.Instance.LinkDataScheme + "://callback",
            Scope = "openid profile email authentication data realtime",
            ResponseMode = OidcClientOptions.AuthorizeResponseMode.FormPost,
            Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode
        });
        
        InitAndroid();
    }

    private void InitAndroid()
    {
        // The subscription lives as long as this instance and fires once per Google result; a
        // failed result, or one without a server auth code, only clears the busy state.
        MessagingCenter.Subscribe<GoogleSignInResult>(this, "GoogleSignInResult", async (result) =>
        {
            if (result.IsSuccess)
            {
                var googleSignInAccount = result.SignInAccount;
                // The server auth code is what gets passed on as the external access token,
                // together with the account's given and family names.
                var accessToken = googleSignInAccount!.ServerAuthCode;
                if (!string.IsNullOrWhiteSpace(accessToken))
                {
                    var firstName = googleSignInAccount.GivenName;
                    var lastName = googleSignInAccount.FamilyName;
                    await AuthOidcLoginAsync(AuthType.Google,
                        _authInfosForGoogle!.sponsorshipCode,
                        _authInfosForGoogle.shopId,
                        _authInfosForGoogle.partnerId,
                        _authInfosForGoogle.registrationShopType,
                        _authInfosForGoogle.cguAccepted,
                        _authInfosForGoogle.newsletterOptIn,
                        accessToken,
                        firstName,
                        lastName,
                        _authInfosForGoogle.associateUserId);
                }
            }

            OnBusy(false);
        });

        // ServerAuthCode in the handler above depends on this request for a server auth code,
        // keyed by the server_client_id string resource.
        this._googleSignInOptions = new GoogleSignInOptions.Builder(GoogleSignInOptions.DefaultSignIn)
            .RequestServerAuthCode(Platform.AppContext.Resources!.GetString(Resource.String.server_client_id)!)
            .RequestEmail().Build();
    }

    #endregion

    #region Public methods

    public async Task AuthProcess(AuthType authType, string? sponsorshipCode, int shopId, int partnerId, Models.Angular.RegistrationShopType registrationShopType, bool cguAccepted, bool newsletterOptIn)
    {
        // Stored before dispatching, so LogoutProcess later knows which provider to sign out of,
        // even when the login itself fails or is cancelled.
        _storeUserData.SetCurrentAuthType(authType);

        switch (authType)
        {
            case AuthType.Facebook:
                await AuthFacebook(sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn);
                break;
            case AuthType.Apple:
                await AuthApple(sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn);
                break;
            case AuthType.Google:
                await AuthGoogle(sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn);
                break;
            case AuthType.Login:
            case AuthType.Register:
                await AuthOidcLoginAsync(authType, sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn);
                break;
            // None is accepted and does nothing beyond storing the type.
            case AuthType.None:
                break;
        }
    }

    /// <summary>
    /// Links a third-party identity to an existing user. Each branch passes only associateUserId,
    /// so the registration fields keep their defaults (shop and partner 0, None shop type, both
    /// flags false) and AuthOidcLoginAsync takes its association path.
    /// </summary>
    public async Task AssociateAccountToThirdParty(Models.Angular.ThirdPartyAuthServiceEnum thirdPartyAuthServiceEnum, string userId)
    {
        switch (thirdPartyAuthServiceEnum)
        {
            case Models.Angular.ThirdPartyAuthServiceEnum.Facebook:
                await AuthFacebook(associateUserId: userId);
                break;
            case Models.Angular.ThirdPartyAuthServiceEnum.Apple:
                await AuthApple(associateUserId: userId);
                break;
            case Models.Angular.ThirdPartyAuthServiceEnum.Google:
                await AuthGoogle(associateUserId: userId);
                break;
        }
    }
    
    public async Task LogoutProcess()
    {
        // Only Facebook and Google hold a native session to close; Apple, Login and Register go
        // straight to the shared cleanup.
        switch (_storeUserData.CurrentAuthType)
        {
            case AuthType.Facebook:
                await LogoutFacebook();
                break;
            case AuthType.Google:
                await LogoutGoogle();
                break;
        }
        
        // Cleanup runs after the provider sign-out completes, and the
        // ClearCookiesAndRedirectToHome message goes out last.
        _storeUserData.SetCurrentAuthType(AuthType.None);
        _storeUserData.CleanUserAuthenticationData();
        
        MessagingCenter.Send(this, "ClearCookiesAndRedirectToHome");
    }

    #endregion

    #region Private methods
    /// <summary>
    /// A completed Facebook login with a non-blank token goes to the mobile confirmation endpoint
    /// with that token. An Error status goes through the provider challenge with no token. Any
    /// other status only clears busy. Exceptions are swallowed after clearing busy.
    /// </summary>
    private async Task AuthFacebook(string? sponsorshipCode = null, int shopId = 0, int partnerId = 0, Models.Angular.RegistrationShopType registrationShopType = Models.Angular.RegistrationShopType.None, bool cguAccepted = false, bool newsletterOptIn = false, string? associateUserId = null)
    {
        OnBusy(true);
        try
        {
            var response = await CrossFacebookClient.Current.LoginAsync(new[] {"email", "public_profile"}, FacebookPermissionType.Read);
            if (response.Status == FacebookActionStatus.Completed)
            {
                var externalAccessToken = CrossFacebookClient.Current.ActiveToken;
                if (!string.IsNullOrWhiteSpace(externalAccessToken))
                {
                    await AuthOidcLoginAsync(AuthType.Facebook, sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn, externalAccessToken: externalAccessToken, associateUserId: associateUserId);
                }
            }
            else if (response.Status == FacebookActionStatus.Error)
            {
                await AuthOidcLoginAsync(AuthType.Facebook, sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn, associateUserId: associateUserId);
            }

            // Runs after any nested login, so the busy flag ends false even when
            // AuthOidcLoginAsync has already raised CloseEvent.
            OnBusy(false);
        }
        catch
        {
            OnBusy(false);
        }
    }

    /// <summary>
    /// Apple has no native step; with no external token, the browser start URL becomes the identity
    /// server's ExternalLoginChallenge for the Apple provider.
    /// </summary>
    private async Task AuthApple(string? sponsorshipCode = null, int shopId = 0, int partnerId = 0, Models.Angular.RegistrationShopType registrationShopType = Models.Angular.RegistrationShopType.None, bool cguAccepted = false, bool newsletterOptIn = false, string? associateUserId = null)
    {
        await AuthOidcLoginAsync(AuthType.Apple, sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn, associateUserId: associateUserId);
    }

    /// <summary>
    /// Returns as soon as the sign-in activity starts. The login itself continues in the
    /// GoogleSignInResult handler, which also clears busy; only an exception here clears it
    /// immediately.
    /// </summary>
    private Task AuthGoogle(string? sponsorshipCode = null, int shopId = 0, int partnerId = 0, Models.Angular.RegistrationShopType registrationShopType = Models.Angular.RegistrationShopType.None, bool cguAccepted = false, bool newsletterOptIn = false, string? associateUserId = null)
    {
        OnBusy(true);

        try
        {
            var signInIntent = GoogleSignIn.GetClient(Platform.CurrentActivity!, _googleSignInOptions!).SignInIntent;
            // Must be stored before the activity starts so the handler finds these values when the
            // result comes back; a second call overwrites the first.
            _authInfosForGoogle = new AuthInfosForGoogle
            {
                sponsorshipCode = sponsorshipCode,
                shopId = shopId,
                partnerId = partnerId,
                registrationShopType = registrationShopType,
                cguAccepted = cguAccepted,
                newsletterOptIn = newsletterOptIn,
                associateUserId = associateUserId
            };
            Platform.CurrentActivity?.StartActivityForResult(signInIntent, 1);
        }
        catch
        {
            OnBusy(false);
        }

        return Task.CompletedTask;
    }

    private Task LogoutFacebook()
    {
        CrossFacebookClient.Current.Logout();
        return Task.CompletedTask;
    }

   private async Task LogoutGoogle()
    {
        await GoogleSignIn.GetClient(Platform.CurrentActivity!, _googleSignInOptions!).SignOutAsync();
    }

    /// <summary>
    /// Reuses the shared client with a logout-flagged browser, which makes InvokeAsync pass the
    /// start URL through unchanged in an ephemeral session.
    /// </summary>
    private OidcClient OidcClientForLogout()
    {
        var authenticationBrowser = new MauiAuthenticationBrowser() { IsLogout = true };
        _oidcClient!.Options.Browser = authenticationBrowser;
        return _oidcClient;
    }

    /// <summary>
    /// Copies every login argument onto a new browser and installs it on the shared client, so the
    /// next LoginAsync or AssociateAsync builds its start URL from these values; this must run
    /// before the call it serves.
    /// </summary>
    private OidcClient OidcClientForLogin(AuthType authType, string? sponsorshipCode, int shopId, int partnerId, Models.Angular.RegistrationShopType registrationShopType, bool cguAccepted, bool newsletterOptIn, string? externalAccessToken = null, string? firstName = null, string? lastName = null, string? associateUserId = null)
    {
        var authenticationBrowser = new MauiAuthenticationBrowser
        {
            AuthType = authType,
            SponsorshipCode = sponsorshipCode,
            ShopId = shopId,
            PartnerId = partnerId,
            RegistrationShopType = registrationShopType,
            CguAccepted = cguAccepted,
            NewsletterOptIn = newsletterOptIn,
            ExternalAccessToken = externalAccessToken,
            FirstName = firstName,
            LastName = lastName,
            AssociateUserId = associateUserId
        };
        
        _oidcClient!.Options.Browser = authenticationBrowser;

        return _oidcClient;
    }

    /// <summary>
    /// With no associateUserId it runs a full OIDC login: on success it stores the access token,
    /// sends it to the web view and raises CloseEvent. With an associateUserId it opens the
    /// association URL directly and, if any properties come back, sends them as
    /// ReloadWithQueryStrings. Exceptions only clear busy.
    /// </summary>
    private async Task AuthOidcLoginAsync(AuthType authType, string? sponsorshipCode, int shopId, int partnerId, Models.Angular.RegistrationShopType registrationShopType, bool cguAccepted, bool newsletterOptIn, string? externalAccessToken = null, string? firstName = null, string? lastName = null, string? associateUserId = null)
    {
        var oidcClient = OidcClientForLogin(authType, sponsorshipCode, shopId, partnerId, registrationShopType, cguAccepted, newsletterOptIn, externalAccessToken, firstName, lastName, associateUserId);

        try
        {
            OnBusy(true);

            if (string.IsNullOrEmpty(associateUserId))
            {
                var loginResult = await oidcClient.LoginAsync();
                // IsError must be false and the token must be non-blank; any other outcome,
                // including a user cancel, just clears busy.
                if (loginResult != null && loginResult.IsError == false && !string.IsNullOrWhiteSpace(loginResult.AccessToken))
                {
                    _storeUserData.SetToken(loginResult.AccessToken!);
                    // Envoi le token a la WebView
                    MessagingCenter.Send(this, "SetAccessTokenInCookieAndReloadHybridWebView", loginResult.AccessToken);
                    OnCloseEvent();
                }
                else
                    OnBusy(false);
            }
            else
            {
                await Task.Delay(1000);
                // The association path bypasses OidcClient and drives the browser's AssociateAsync
                // itself, so no token is stored here; the one-second wait comes before opening it.
                var resultAssociate = await (oidcClient.Options.Browser as MauiAuthenticationBrowser)!.AssociateAsync();
                // An empty dictionary, which AssociateAsync returns when the authenticator gives
                // no properties, sends nothing.
                if (resultAssociate != null && resultAssociate.Count > 0)
                {
                    MessagingCenter.Send(this, "ReloadWithQueryStrings", resultAssociate);
                }
            }
        }
        catch
        {
            OnBusy(false);
        }
    }

    /// <summary>
    /// BusyEvent carries true while a provider or browser step runs, and false when it ends or
    /// fails.
    /// </summary>
    private void OnBusy(bool isBusy)
    {
        BusyEvent?.Invoke(this, isBusy);
    }

    private void OnCloseEvent()
    {
        CloseEvent?.Invoke(this, EventArgs.Empty);
    }

    #endregion
}
