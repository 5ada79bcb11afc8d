/*
 * Builds the login modal's interface in code: a 50-high header with a title and a close icon,
 * above a scrolling body of sign-in buttons and a register link. Busy and no-connection overlays
 * cover both rows. Taps are wired by binding TapGestureRecognizer commands to property names on
 * the binding context. Colours, fonts, glyphs and styles are looked up by key, first in the page's
 * resources and then in the application's.
 */
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Branevel.Mobile.Controls;
using Branevel.Mobile.Resources;
using Branevel.Mobile.ViewModels;
using iOSPage = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;
using UIModalPresentationStyle = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.UIModalPresentationStyle;

namespace Branevel.Mobile.Views;

public partial class LoginView : PopModalPage
{
	public LoginView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The iOS-specific page-sheet and safe-area settings apply only on iOS. The overlays are added
    /// last so they draw above the header and the body, and each spans both rows.
    /// </summary>
    private void InitializeComponent()
    {
        SetValue(iOSPage.ModalPresentationStyleProperty, UIModalPresentationStyle.PageSheet);
        SetValue(iOSPage.UseSafeAreaProperty, false);
        this.SetBinding(BackgroundColorProperty, "BackgroundColor");

        var root = new Grid
        {
            BackgroundColor = GetResource<Color>("WhiteColor"),
            RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(50) },
                new RowDefinition { Height = GridLength.Star }
            }
        };

        var header = CreateHeader();
        Grid.SetRow(header, 0);
        root.Add(header);

        var scroll = new ScrollView { Content = CreateBody() };
        Grid.SetRow(scroll, 1);
        root.Add(scroll);

        var busyIndicator = new AuthenticationBusyIndicator();
        Grid.SetRow(busyIndicator, 0);
        Grid.SetRowSpan(busyIndicator, 2);
        root.Add(busyIndicator);

        var noConnection = new NoConnection();
        Grid.SetRow(noConnection, 0);
        Grid.SetRowSpan(noConnection, 2);
        root.Add(noConnection);

        Content = root;
    }

    private Grid CreateHeader()
    {
        var header = new Grid
        {
            Style = GetResource<Style>("HeaderContainerStyle"),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(24) },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = new GridLength(24) }
            }
        };
        // The tap sits on the whole header, so tapping the title or the empty left column also
        // runs CloseCommand. The equal 24-wide side columns keep the title centred.
        header.GestureRecognizers.Add(CreateTap("CloseCommand"));

        var title = new Label
        {
            Margin = new Thickness(20, 0),
            FontFamily = GetResource<string>("InterBold"),
            FontSize = GetResource<double>("ModalMediumSize"),
            HorizontalTextAlignment = TextAlignment.Center,
            Text = AppResources.Login__Login,
            TextColor = GetResource<Color>("TextColor"),
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(title, 1);
        header.Add(title);

        var close = new Image
        {
            HorizontalOptions = LayoutOptions.Start,
            Source = CreateIcon("FontAwesomeSolid", "FaSolidXmark", "TextColor", 30d)
        };
        Grid.SetColumn(close, 2);
        header.Add(close);

        return header;
    }

    /// <summary>
    /// Row 0 takes the height of the sign-in block, and the star row takes the rest, where the
    /// register link is centred vertically.
    /// </summary>
    private Grid CreateBody()
    {
        var body = new Grid
        {
            Margin = new Thickness(24, 30, 24, 30),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };

        var loginOptions = new StackLayout();
        Grid.SetRow(loginOptions, 0);

        var confirmation = new StackLayout { Margin = new Thickness(0, 0, 0, 15) };
        confirmation.SetBinding(IsVisibleProperty, "HasConfirmedEmail");
        confirmation.Add(new Label { Text = AppResources.Login__EmailConfirmed });
        loginOptions.Add(confirmation);

        var buttons = new StackLayout { Margin = new Thickness(0, 0, 0, 25) };
        // Facebook and Apple pass no text colour key, so their labels keep the colour from
        // LoginButtonLabelStyle. Google and email override it.
        buttons.Add(CreateLoginButton("FacebookColor", "SignInFacebookCommand", "FontAwesomeBrands", "FaBrandsFacebookF", "WhiteColor", AppResources.Login__Facebook, null));
        buttons.Add(CreateLoginButton("GoogleColor", "SignInGoogleCommand", "FontAwesomeBrands", "FaBrandsGoogle", "GoogleTextColor", AppResources.Login__Google, "GoogleTextColor"));
        buttons.Add(CreateLoginButton("AppleColor", "SignInAppleCommand", "FontAwesomeBrands", "FaBrandsApple", "WhiteColor", AppResources.Login__Apple, null));
        buttons.Add(CreateLoginButton("MainColor", "SignInEmailCommand", "FontAwesomeSolid", "FaSolidEnvelope", "TextColor", AppResources.Login__Email, "TextColor"));
        loginOptions.Add(buttons);

        loginOptions.Add(new BoxView
        {
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Color = GetResource<Color>("BorderColor")
        });
        body.Add(loginOptions);

        var register = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(register, 1);

        register.Add(new Label
        {
            Margin = new Thickness(0, 0, 0, 16),
            HorizontalOptions = LayoutOptions.Center,
            Text = AppResources.Login__NoAccountYet
        });

        var registerLink = new StackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            Orientation = StackOrientation.Horizontal
        };
        // The recognizer is on the shared container, so tapping either the label or the arrow runs
        // RegisterCommand.
        registerLink.GestureRecognizers.Add(CreateTap("RegisterCommand"));
        registerLink.Add(new Label
        {
            Margin = new Thickness(0, 0, 14, 0),
            FontFamily = GetResource<string>("InterBold"),
            Text = AppResources.Login__Register,
            TextColor = GetResource<Color>("TextColor"),
            TextDecorations = TextDecorations.Underline
        });
        registerLink.Add(new Image
        {
            Source = CreateIcon("FontAwesomeSolid", "FaSolidArrowRight", "TextColor", 16d)
        });
        register.Add(registerLink);
        body.Add(register);

        return body;
    }

    private Frame CreateLoginButton(string backgroundKey, string commandPath, string fontKey, string glyphKey, string iconColorKey, string text, string textColorKey)
    {
        var frame = new Frame
        {
            BackgroundColor = GetResource<Color>(backgroundKey),
            Style = GetResource<Style>("LoginButtonFrameStyle")
        };
        frame.GestureRecognizers.Add(CreateTap(commandPath));

        var content = new StackLayout { Orientation = StackOrientation.Horizontal };
        content.Add(new Image
        {
            Style = GetResource<Style>("LoginButtonImageStyle"),
            Source = CreateIcon(fontKey, glyphKey, iconColorKey)
        });

        var label = new Label
        {
            Style = GetResource<Style>("LoginButtonLabelStyle"),
            Text = text
        };
        // A null key leaves the label's colour to its style, because setting TextColor locally
        // would take precedence over it.
        if (textColorKey != null)
            label.TextColor = GetResource<Color>(textColorKey);
        content.Add(label);

        frame.Content = content;
        return frame;
    }

    private FontImageSource CreateIcon(string fontKey, string glyphKey, string colorKey, double? size = null)
    {
        var icon = new FontImageSource
        {
            FontFamily = GetResource<string>(fontKey),
            Glyph = GetResource<string>(glyphKey),
            Color = GetResource<Color>(colorKey)
        };
        // A null size keeps the FontImageSource default size.
        if (size.HasValue)
            icon.Size = size.Value;
        return icon;
    }

    /// <summary>
    /// The path resolves against the binding context that the recognizer inherits from its view.
    /// For example, 'CloseCommand' finds the view model's command.
    /// </summary>
    private static TapGestureRecognizer CreateTap(string commandPath)
    {
        var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        return tap;
    }

    /// <summary>
    /// Page resources win over application ones. A key found in neither, or no running Application,
    /// returns default(T): null for a Color or a Style, 0 for a double. A value of another type
    /// throws InvalidCastException.
    /// </summary>
    private T GetResource<T>(string key)
    {
        if (Resources.TryGetValue(key, out var value)
            || Application.Current?.Resources.TryGetValue(key, out value) == true)
            return (T)value;
        return default;
    }
}
