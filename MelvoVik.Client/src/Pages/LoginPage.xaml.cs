using Microsoft.Maui.Authentication;
using Microsoft.Maui.ApplicationModel;
using MelvoVik.Client.Services;

namespace MelvoVik.Client.Pages;

public partial class LoginPage : ContentPage
{
    readonly string _AuthenticationUrl = $"{MainService.ServerUrl}/api/auth/";
    readonly string _RegisterUrl = $"{MainService.ServerUrl}/Identity/Account/Register";

    public LoginPage()
    {
        InitializeComponent();

        BtnRegister.Clicked += async (s, e) =>
        {
            await Launcher.OpenAsync(_RegisterUrl);
        };

        BtnGoogle.Clicked += async (s, e) =>
        {
            await BtnGoogle_Clicked();
        };
    }

    /// <summary>
    /// Returning false hands the back press to the default handling rather than consuming it here;
    /// overriding only to return false changes nothing about dismissal.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return false;
    }

    async Task BtnGoogle_Clicked()
    {
        try
        {
            var provider = "Google";
            WebAuthenticatorResult? authResult = null;

            // Provider is appended to the base URL, giving ".../api/auth/Google".
            var authUrl = new Uri($"{_AuthenticationUrl}{provider}");
            var callbackUri = new Uri("myapp://");

            authResult = await WebAuthenticator.AuthenticateAsync(authUrl, callbackUri);

            if (!string.IsNullOrEmpty(authResult?.AccessToken))
                await SecureStorage.SetAsync("AccessToken", authResult.AccessToken);

            if (!string.IsNullOrEmpty(authResult?.IdToken))
                await SecureStorage.SetAsync("IdToken", authResult.IdToken);

            if (!string.IsNullOrEmpty(authResult?.RefreshToken))
                await SecureStorage.SetAsync("RefreshToken", authResult.RefreshToken);

            // ExpiresIn is an absolute DateTimeOffset, stored as round-trip "o" text so it parses
            // back with its offset intact.
            if (authResult?.ExpiresIn is not null)
                await SecureStorage.SetAsync("ExpiresAt", authResult.ExpiresIn.Value.ToString("o"));

            // Only reached when AuthenticateAsync returns; a cancelled or failed web login throws
            // instead, so the page stays open and shows the alert.
            await Navigation.PopModalAsync();
            authResult = null;
        }
        catch (Exception ex)
        {
            await DisplayAlert("ログイン失敗", $"ログインがキャンセルされました。{Environment.NewLine}{Environment.NewLine}{ex.Message}", "Ok");
        }
    }
}
