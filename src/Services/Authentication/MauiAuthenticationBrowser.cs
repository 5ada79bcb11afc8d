/*
 * Implements the OidcClient browser hook with the MAUI WebAuthenticator. It rewrites the client's
 * authorize URL into an identity-server account page carrying the registration details, the
 * provider and an optional external token. The public properties must be set before InvokeAsync or
 * AssociateAsync, because Get reads them all. Get also decides IsPrivateBrowser, which the
 * authenticator then uses as its ephemeral-session preference. InvokeAsync serves OIDC login and
 * logout; AssociateAsync opens the same kind of start URL outside OidcClient and returns the raw
 * callback properties.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Branevel.Mobile.Models.Angular;
using Branevel.Mobile.Services.BranevelWebAuthenticator;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace Branevel.Mobile.Services.Authentication
{
    public class MauiAuthenticationBrowser : IBrowser
    {
        public AuthType AuthType { get; set; } = AuthType.None;
        public string? SponsorshipCode { get; set; }
        public int ShopId { get; set; }
        public int PartnerId { get; set; }
        public RegistrationShopType RegistrationShopType { get; set; }
        public bool CguAccepted { get; set; }
        public bool NewsletterOptIn { get; set; }
        public string? ExternalAccessToken { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public bool IsPrivateBrowser { get; set; }
        public bool IsLogout { get; set; }
        public string? AssociateUserId { get; set; }

        private string GetRegisterCallbackUrl()
        {
            return $"{GlobalSetting.Instance.BaseFrontEndpoint ?? ""}/confirm-email?userId=userIdValue&c=codeValue&fce=1";
        }

        /// <summary>
        /// Builds the start URL. Login and Register send the authorize URL, made relative to the
        /// identity endpoint, as returnurl, followed by the encoded extra parameters. Other types
        /// call ExternalLoginChallenge, or ExternalLoginConfirmationMobile when an external token
        /// is set, with the authorize URL as returnurl. Booleans and the enum are written with
        /// their .NET names, for example cguAccepted=True.
        /// </summary>
        public string Get(string oidcUrl)
        {
            var identityEndpoint = GlobalSetting.Instance.BaseIdentityEndpoint ?? "";
            // Added only when a code is set, URL-encoded, with its own leading ampersand.
            var queryString = SponsorshipCode == null ? "" : "&sponsorshipCode=" + HttpUtility.UrlEncode(SponsorshipCode);

            string result;
            if (AuthType == AuthType.Login || AuthType == AuthType.Register)
            {
                var additionalQueryString = $"&{queryString}&registrationShopType={RegistrationShopType}&shopId={ShopId}&partnerId={PartnerId}&cguAccepted={CguAccepted}&newsletterOptIn={NewsletterOptIn}";
                if (AuthType == AuthType.Register)
                {
                    additionalQueryString += "&register=1";
                }

                // Removes the identity endpoint prefix, so an authorize URL under that endpoint
                // keeps only its path and query before being encoded as returnurl.
                oidcUrl = oidcUrl.Replace(GlobalSetting.Instance.BaseIdentityEndpoint ?? "", string.Empty);
                var returnUrl = HttpUtility.UrlEncode(oidcUrl) ?? "";
                // The whole extra string is encoded as one piece and appended straight after
                // returnurl, so its ampersands arrive escaped rather than as separate parameters.
                var encodedAdditionalQueryString = HttpUtility.UrlEncode(additionalQueryString) ?? "";
                
                result = identityEndpoint + "/Account/Login?returnurl=" + returnUrl + encodedAdditionalQueryString;
            }
            else
            {
                var callbackUrl = GetRegisterCallbackUrl();

                var returnUrl = HttpUtility.UrlEncode(oidcUrl) ?? "";

                var login = string.IsNullOrEmpty(ExternalAccessToken) ? 
                    $"ExternalLoginChallenge?provider={AuthType}&" : 
                    $"ExternalLoginConfirmationMobile?provider={AuthType}&accessToken={HttpUtility.UrlEncode(ExternalAccessToken)}&firstName={HttpUtility.UrlEncode(FirstName)}&lastName={HttpUtility.UrlEncode(LastName)}&";
                
                // Association adds the target user and replaces the return URL with the app's own
                // callback, which is the callback AssociateAsync waits on.
                if (!string.IsNullOrEmpty(AssociateUserId))
                {
                    login += "associatedUserId=" + AssociateUserId + "&";
                    returnUrl = HttpUtility.UrlEncode(GlobalSetting.Instance.LinkDataScheme + "://callback") ?? "";
                }

                result = identityEndpoint + "/Account/" + login +
                         $"returnurl={returnUrl}" +
                         $"&callbackurl={HttpUtility.UrlEncode(callbackUrl)}" +
                         $"{queryString}&registrationShopType={RegistrationShopType}&shopId={ShopId}&partnerId={PartnerId}&cguAccepted={CguAccepted}&newsletterOptIn={NewsletterOptIn}";
            }

            // An external token comes from a native provider sign-in, so the web session is made
            // ephemeral in that case; without one the flag is reset to false.
            if (!string.IsNullOrEmpty(ExternalAccessToken))
            {
                IsPrivateBrowser = true;
            }
            else
            {
                IsPrivateBrowser = false;
            }

            return result;
        }

        /// <summary>
        /// Opens the association URL and waits for the app callback. It returns the callback's
        /// properties, or an empty dictionary when there are none; cancellation and other errors
        /// propagate to the caller.
        /// </summary>
        public async Task<Dictionary<string, string>> AssociateAsync()
        {
            var returnUrl = GlobalSetting.Instance.LinkDataScheme + "://callback";
            var startUrl = Get(returnUrl);
            
            var result = await WebAuthenticator.AuthenticateAsync(new WebAuthenticatorOptions
            {
                Url = new Uri(startUrl),
                CallbackUrl = new Uri(returnUrl),
                PrefersEphemeralWebBrowserSession = IsPrivateBrowser
            });
            
            var dictionary = new Dictionary<string, string>();
            if (result != null && result.Properties != null)
            {
                dictionary = result.Properties;
            }
            return dictionary;
        }

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            // Logout URLs are used as given and always run ephemeral; the flag stays set on this
            // browser instance afterwards.
            var startUrl = IsLogout ? options.StartUrl : Get(options.StartUrl);

            if (IsLogout)
                IsPrivateBrowser = true;
            try
            {
                var result = await WebAuthenticator.AuthenticateAsync(new WebAuthenticatorOptions
                {
                    Url = new Uri(startUrl),
                    CallbackUrl = new Uri(options.EndUrl),
                    PrefersEphemeralWebBrowserSession = IsPrivateBrowser
                });

                // The callback's properties are rebuilt into a query string on the app callback
                // URI, so OidcClient can parse the authorization response from
                // BrowserResult.Response.
                var url = new RequestUrl(GlobalSetting.Instance.LinkDataScheme + "://callback").Create(result!.Properties);
                return new BrowserResult
                {
                    Response = url,
                    ResultType = BrowserResultType.Success
                };
            }
            catch (TaskCanceledException)
            {
                // Only cancellation maps to UserCancel; any other exception propagates out of
                // InvokeAsync.
                return new BrowserResult
                {
                    ResultType = BrowserResultType.UserCancel,
                };
            }
        }
    }
}
