namespace Branevel.Mobile.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Branevel.Mobile.Resources.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voir les conditions.
        /// </summary>
        public static string Deal__Conditions {
            get {
                return ResourceManager.GetString("Deal__Conditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code copié !.
        /// </summary>
        public static string Deal__Copied {
            get {
                return ResourceManager.GetString("Deal__Copied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copier le code.
        /// </summary>
        public static string Deal__Copy {
            get {
                return ResourceManager.GetString("Deal__Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jusqu&apos;à {0}% de cashback cumulé.
        /// </summary>
        public static string Deal__Cumulative_Cashback_Sentence_var_cashbackValue {
            get {
                return ResourceManager.GetString("Deal__Cumulative_Cashback_Sentence_var_cashbackValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Réduction valable jusqu&apos;au {0}.
        /// </summary>
        public static string Deal__Expiration_var_expirationDateString {
            get {
                return ResourceManager.GetString("Deal__Expiration_var_expirationDateString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voir le code.
        /// </summary>
        public static string Deal__See_Code {
            get {
                return ResourceManager.GetString("Deal__See_Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expire aujourd&apos;hui !.
        /// </summary>
        public static string Deal__Today {
            get {
                return ResourceManager.GetString("Deal__Today", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voulez-vous réellement quitter l&apos;application ?.
        /// </summary>
        public static string Exit__Message {
            get {
                return ResourceManager.GetString("Exit__Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non.
        /// </summary>
        public static string Exit__No {
            get {
                return ResourceManager.GetString("Exit__No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quitter l&apos;application.
        /// </summary>
        public static string Exit__Title {
            get {
                return ResourceManager.GetString("Exit__Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oui.
        /// </summary>
        public static string Exit__Yes {
            get {
                return ResourceManager.GetString("Exit__Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Les autres programmes de fidélité ne permettent pas de cumuler l’offre du site avec la réduction de rigueur.
        /// </summary>
        public static string Interstitial__Cashback_Not_Cumulative {
            get {
                return ResourceManager.GetString("Interstitial__Cashback_Not_Cumulative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec Apple.
        /// </summary>
        public static string Login__Apple {
            get {
                return ResourceManager.GetString("Login__Apple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adresse e-mail.
        /// </summary>
        public static string Login__Email {
            get {
                return ResourceManager.GetString("Login__Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Votre e-mail a bien été confirmé. Connectez-vous !.
        /// </summary>
        public static string Login__EmailConfirmed {
            get {
                return ResourceManager.GetString("Login__EmailConfirmed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec Facebook.
        /// </summary>
        public static string Login__Facebook {
            get {
                return ResourceManager.GetString("Login__Facebook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mot de passe oublié ?.
        /// </summary>
        public static string Login__ForgotPassword {
            get {
                return ResourceManager.GetString("Login__ForgotPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec google.
        /// </summary>
        public static string Login__Google {
            get {
                return ResourceManager.GetString("Login__Google", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to L&apos;adresse e-mail doit être valide.
        /// </summary>
        public static string Login__InvalidEmailAddress {
            get {
                return ResourceManager.GetString("Login__InvalidEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Le mot de passe doit contenir entre 8 et 32 caractères, un chiffre, un caractère spécial, une majuscule et une minuscule. Le caractère “&quot; n&apos;est pas accepté.
        /// </summary>
        public static string Login__InvalidPassword {
            get {
                return ResourceManager.GetString("Login__InvalidPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Me connecter.
        /// </summary>
        public static string Login__Login {
            get {
                return ResourceManager.GetString("Login__Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vous n&apos;avez pas encore de compte ?.
        /// </summary>
        public static string Login__NoAccountYet {
            get {
                return ResourceManager.GetString("Login__NoAccountYet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mot de passe.
        /// </summary>
        public static string Login__Password {
            get {
                return ResourceManager.GetString("Login__Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to M&apos;inscrire.
        /// </summary>
        public static string Login__Register {
            get {
                return ResourceManager.GetString("Login__Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} est requis.
        /// </summary>
        public static string Login__Required {
            get {
                return ResourceManager.GetString("Login__Required", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non merci.
        /// </summary>
        public static string MobileAppNative__AskPush_Cancel {
            get {
                return ResourceManager.GetString("MobileAppNative__AskPush_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recevez des alertes lorsqu’une e-code validée est créditée, pour ne plus jamais recevoir d’emails.
        /// </summary>
        public static string MobileAppNative__AskPush_Infos {
            get {
                return ResourceManager.GetString("MobileAppNative__AskPush_Infos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ajouter vos notifications ?.
        /// </summary>
        public static string MobileAppNative__AskPush_Title {
            get {
                return ResourceManager.GetString("MobileAppNative__AskPush_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oui.
        /// </summary>
        public static string MobileAppNative__AskPush_Validate {
            get {
                return ResourceManager.GetString("MobileAppNative__AskPush_Validate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connexion en cours...
        /// </summary>
        public static string MobileAppNative__Authentication_Busy_Indicator_Message {
            get {
                return ResourceManager.GetString("MobileAppNative__Authentication_Busy_Indicator_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}% de remboursement a été activé.
        /// </summary>
        public static string MobileAppNative__Buying_CashbackActivated {
            get {
                return ResourceManager.GetString("MobileAppNative__Buying_CashbackActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} code récupéré !.
        /// </summary>
        public static string MobileAppNative__Buying_NbCode {
            get {
                return ResourceManager.GetString("MobileAppNative__Buying_NbCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} codes récupérés !.
        /// </summary>
        public static string MobileAppNative__Buying_NbCodes {
            get {
                return ResourceManager.GetString("MobileAppNative__Buying_NbCodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aucun cashback spécifié sur ce magasin.
        /// </summary>
        public static string MobileAppNative__Buying_NoCashback {
            get {
                return ResourceManager.GetString("MobileAppNative__Buying_NoCashback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}% de remboursement a été activé.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_CashbackActivated {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_CashbackActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}% de remboursement a été activé grâce au code promo {1}.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_CashbackActivatedWithCode {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_CashbackActivatedWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}% de remboursement est en cours d&apos;activation.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_CashbackBeingActivated {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_CashbackBeingActivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Code copié.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_CodeCopied {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_CodeCopied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_Continue_Button {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_Continue_Button", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Important.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_Cookies_Title {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_Cookies_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pour que votre cashback soit validé, vous devez accepter nos cookies sur {0}. Rendez-vous dans les paramètres &gt; Confidentialité et sécurité &gt; le type de cookies puis |Autoriser tous les cookies|, et revenez au site. S&apos;il s&apos;agit de bannière, appuyez sur |Accepter tous les cookies|.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_Cookies_Warning {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_Cookies_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copier.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_CopyCode {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_CopyCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vous allez être redirigé sur le site {0}.
        /// </summary>
        public static string MobileAppNative__BuyingInterstitial_RedirectionToShop {
            get {
                return ResourceManager.GetString("MobileAppNative__BuyingInterstitial_RedirectionToShop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vérifiez que vous disposez d&apos;une connexion Internet. Relancez l&apos;application si vous venez de retrouver du réseau.
        /// </summary>
        public static string MobileAppNative__CheckConnectivity {
            get {
                return ResourceManager.GetString("MobileAppNative__CheckConnectivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ce code ne sera plus disponible à partir de maintenant !.
        /// </summary>
        public static string MobileAppNative__Code_No_longer_Available {
            get {
                return ResourceManager.GetString("MobileAppNative__Code_No_longer_Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connectivité retrouvée! Vous pouvez relancer l&apos;application.
        /// </summary>
        public static string MobileAppNative__ConnectivityIsBack {
            get {
                return ResourceManager.GetString("MobileAppNative__ConnectivityIsBack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plus tard.
        /// </summary>
        public static string MobileAppNative__ReviewStore_Later {
            get {
                return ResourceManager.GetString("MobileAppNative__ReviewStore_Later", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to L’application vous plaît ? Les avis, commentaires et notes sont très utiles pour nous encourager.
        /// </summary>
        public static string MobileAppNative__ReviewStore_Message {
            get {
                return ResourceManager.GetString("MobileAppNative__ReviewStore_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non votez !.
        /// </summary>
        public static string MobileAppNative__ReviewStore_No {
            get {
                return ResourceManager.GetString("MobileAppNative__ReviewStore_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notez l’application.
        /// </summary>
        public static string MobileAppNative__ReviewStore_Title {
            get {
                return ResourceManager.GetString("MobileAppNative__ReviewStore_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oui allons-y.
        /// </summary>
        public static string MobileAppNative__ReviewStore_Yes {
            get {
                return ResourceManager.GetString("MobileAppNative__ReviewStore_Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cette adresse e-mail est déjà liée à un compte.
        /// </summary>
        public static string Register__AlreadyRegistered {
            get {
                return ResourceManager.GetString("Register__AlreadyRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec Apple.
        /// </summary>
        public static string Register__Apple {
            get {
                return ResourceManager.GetString("Register__Apple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oui, j&apos;accepte les conditions générales d&apos;utilisation et de vente.
        /// </summary>
        public static string Register__cgu {
            get {
                return ResourceManager.GetString("Register__cgu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pour lire ces pages proposées par {0}, acceptez les conditions ci-dessous.
        /// </summary>
        public static string Register__CguText_1 {
            get {
                return ResourceManager.GetString("Register__CguText_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Assurez-vous que tous les bons de réduction que vous utilisez soient compatibles avec ce type de réductions. Si vous exécutez une extension d&apos;économies supplémentaires au cours du processus de checkout, il se pourrait que vous perdiez votre cashback. Dans ce cas merci de nous contacter avant de payer votre commande.
        /// </summary>
        public static string Register__CguText_2 {
            get {
                return ResourceManager.GetString("Register__CguText_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attention : les services client peuvent vous réclamer un historique de vos bons d&apos;achat. De ce fait, il est important que vous ne supprimiez pas les mails de confirmation que vous recevrez en tant que membre de {0}.
        /// </summary>
        public static string Register__CguText_3 {
            get {
                return ResourceManager.GetString("Register__CguText_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conditions générales d&apos;utilisations et de vente.
        /// </summary>
        public static string Register__CguTitle {
            get {
                return ResourceManager.GetString("Register__CguTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adresse e-mail.
        /// </summary>
        public static string Register__Email {
            get {
                return ResourceManager.GetString("Register__Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec Facebook.
        /// </summary>
        public static string Register__Facebook {
            get {
                return ResourceManager.GetString("Register__Facebook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Prénom.
        /// </summary>
        public static string Register__FirstName {
            get {
                return ResourceManager.GetString("Register__FirstName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continuer avec google.
        /// </summary>
        public static string Register__Google {
            get {
                return ResourceManager.GetString("Register__Google", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Se connecter.
        /// </summary>
        public static string Register__Login {
            get {
                return ResourceManager.GetString("Register__Login", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oui, je souhaite que {0} m&apos;envoie des emails pour m&apos;informer des nouveautés et offres exclusives.
        /// </summary>
        public static string Register__OptInNewsletter {
            get {
                return ResourceManager.GetString("Register__OptInNewsletter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Déclaration de confidentialité.
        /// </summary>
        public static string Register__privacyPolicy {
            get {
                return ResourceManager.GetString("Register__privacyPolicy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to politique de confidentialité.
        /// </summary>
        public static string Register__PrivacyPolicyTitle {
            get {
                return ResourceManager.GetString("Register__PrivacyPolicyTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to M&apos;inscrire.
        /// </summary>
        public static string Register__Register {
            get {
                return ResourceManager.GetString("Register__Register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to En étant invité par {1}, vous recevrez {0}% de bon d&apos;achat de remboursement.
        /// </summary>
        public static string Register__Sponsorship_var_registrationAmount_sponsorName {
            get {
                return ResourceManager.GetString("Register__Sponsorship_var_registrationAmount_sponsorName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voir toutes les conditions.
        /// </summary>
        public static string Shop__Cashback_Conditions {
            get {
                return ResourceManager.GetString("Shop__Cashback_Conditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Avant chaque achat sur {0}, vous êtes invité à utiliser le lien du bouton pour profiter du programme de cash-back sur ce site.
        /// </summary>
        public static string Shop__Cashback_Description_var_shopName {
            get {
                return ResourceManager.GetString("Shop__Cashback_Description_var_shopName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Augmentation du cashback.
        /// </summary>
        public static string Shop__Cashback_Increase {
            get {
                return ResourceManager.GetString("Shop__Cashback_Increase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remboursement 
        ///en bons d’achats.
        /// </summary>
        public static string Shop__Cashback_Reimburse {
            get {
                return ResourceManager.GetString("Shop__Cashback_Reimburse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to En raison de la complexité des conditions ou de la saisonnalité, il n’est pas possible de répondre aux demandes d’assistance en lien avec cet offre cashback.
        /// </summary>
        public static string Shop__Cashback_Support_Request_Warning {
            get {
                return ResourceManager.GetString("Shop__Cashback_Support_Request_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jusqu&apos;à.
        /// </summary>
        public static string Shop__Cashback_Until {
            get {
                return ResourceManager.GetString("Shop__Cashback_Until", resourceCulture);
            }
        }
    }
}
