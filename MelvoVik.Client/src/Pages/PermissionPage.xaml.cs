using Microsoft.Maui.ApplicationModel;
using MelvoVik.Client.Services;

namespace MelvoVik.Client.Pages;

public partial class PermissionPage : ContentPage
{
    public PermissionPage()
    {
        InitializeComponent();

        BtnNext.Clicked += async (s, e) =>
        {
            // Both permissions are requested in sequence, SMS first, so the user sees at most two
            // system dialogs and the phone request still runs when SMS is denied.
            var retSms = await CheckAndRequestPermission<Permissions.Sms>();
            var retPhone = await CheckAndRequestPermission<Permissions.Phone>();

            // Both must be granted to pop the modal.
            if(retSms & retPhone)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert(MelvoVik.Client.Resources.Strings.MainResources.AlertNoPermissionTitle,
                    MelvoVik.Client.Resources.Strings.MainResources.AlertNoPermissionText, "OK");

                PlatformService.OpenAppInfo();
            }
        };
    }

    /// <summary>
    /// Returning false lets the base back-button handling run.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        return false;
    }

    public async Task<bool> CheckAndRequestPermission<T>()
        where T : Permissions.BasePlatformPermission, new()
    {
        var status = await Permissions.CheckStatusAsync<T>();
        if (status == PermissionStatus.Granted)
            return true;

        // Only reached when the permission is not yet granted.
        status = await Permissions.RequestAsync<T>();
        return status == PermissionStatus.Granted;
    }
}
