/*
 * Contract of the authentication service, with the kinds of authentication it handles. It runs
 * sign-in or registration, links an account to a third party and signs out, and raises BusyEvent
 * with a busy flag and CloseEvent.
 */
using System;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Authentication;

public enum AuthType
{
    None,
    Login,
    Register,
    Facebook,
    Apple,
    Google
}

public interface IAuthenticationService
{
    event EventHandler<bool> BusyEvent;
    event EventHandler CloseEvent;

    Task AuthProcess(AuthType authType, string sponsorshipCode, int shopId, int partnerId, Models.Angular.RegistrationShopType registrationShopType, bool cguAccepted, bool newsletterOptIn);

    Task AssociateAccountToThirdParty(Models.Angular.ThirdPartyAuthServiceEnum thirdPartyAuthServiceEnum, string userId);

    Task LogoutProcess();
}
