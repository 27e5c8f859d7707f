using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelvoVik.Client.Enums;
using MelvoVik.Client.Models;
using MelvoVik.Client.Models.Async;
using MelvoVik.Client.Services;

namespace MelvoVik.Client.Pages
{
    public partial class MainPage : ContentPage
    {


        private readonly MainService _service;

        public MainPage()
        {

            InitializeComponent();

            _service = new MainService();
            _service.Initialize();

            LblDeviceNm.SetBinding(Label.TextProperty, nameof(_service.UserDeviceInfo.DeviceNm));
            LblDeviceNm.BindingContext = _service.UserDeviceInfo;
            ListStatus.ItemsSource = _service.ListSendStatus;
            ListSmsLog.ItemsSource = _service.ListSmsLog;
            ListConnectionLog.ItemsSource = _service.ListConnectionLog;

            // 保存データとログイン情報が無い状態でここに到達することは無い。
            SwitchBtnConnectEnable(true);

            // The permission check runs on every load, so a modal PermissionPage opens each time
            // the page loads until permissions are granted.
            Loaded += async (s, e) =>
            {
                // 最初にアクセス権限チェック
                if (!PlatformService.CheckPermissions())
                {
                    await Navigation.PushModalAsync(new PermissionPage());
                }
            };

            BtnConnect.Clicked += async (s, e) => await TryConnectHub();
            BtnDisConnect.Clicked += async (s, e) => await TryDisConnectHub();
            BtnToggleConnectionLog.Clicked += (s, e) =>
            {
                // Toggles the connection log row between zero height and a star share, and the
                // clear button follows its visibility.
                RowConnectionLog.Height = RowConnectionLog.Height.GridUnitType == GridUnitType.Star
                    ? 0
                    : GridLength.Star;
                BtnClearConnectionLog.IsVisible = RowConnectionLog.Height.GridUnitType == GridUnitType.Star;
            };

            BtnClearConnectionLog.Clicked += (s, e) => _service.ListConnectionLog.Clear();


            // 別スレッドからUI更新するために必要らしい
            var context = SynchronizationContext.Current;
            // The subject may raise on a background thread; ObserveOn the captured UI context
            // keeps button updates on the UI thread. Connected true disables connect and enables
            // disconnect.
            _service.ConnectedSubject
                .ObserveOn(context)
                .Subscribe(x => SwitchBtnConnectEnable(!x));

        }

        private async Task TryConnectHub()
        {

            // 最初にアクセス権限チェック
            if (!PlatformService.CheckPermissions())
            {
                await Navigation.PushModalAsync(new PermissionPage());
                return;
            }

            // Connect is disabled during the attempt so a second tap cannot start a parallel
            // connection.
            BtnConnect.IsEnabled = false;
            AiLoading.IsRunning = true;

            var ret = await _service.TryConnectHub();

            if (ret == HubConnectResult.success)
            {
                // デバイス情報を登録
                await _service.TryAddDevice();
            }
            else if(ret == HubConnectResult.failed_401)
            {

                // ログイン画面へ
                var loginPage = new LoginPage();
                // When the login page closes, the connect attempt runs again, so a 401 after each
                // login reopens the login page.
                loginPage.Unloaded += async (s, e) =>
                {
                    await TryConnectHub();
                };
                await Navigation.PushModalAsync(loginPage);

                // The connect button is re-enabled here because the Loaded check and the login
                // retry both run without a successful connection.
                SwitchBtnConnectEnable(true);

            }
            else
            {
                await DisplayAlert(MelvoVik.Client.Resources.Strings.MainResources.AlertNoServerConnectionTitle, MelvoVik.Client.Resources.Strings.MainResources.AlertNoServerConnectionText, "OK");
                SwitchBtnConnectEnable(true);
            }

            AiLoading.IsRunning = false;

        }
        private async Task TryDisConnectHub()
        {
            var confirm = await DisplayAlert(
                MelvoVik.Client.Resources.Strings.MainResources.AlertStopServiceTitle, 
                MelvoVik.Client.Resources.Strings.MainResources.AlertStopServiceText,
                 "OK",
                 "Cancel");
            if (!confirm)
            {
                return;
            }
            // Only disconnect is disabled here; the buttons are restored when ConnectedSubject
            // reports the new state.
            BtnDisConnect.IsEnabled = false;
            await _service.TryDisConnectHub();
        }

        private void SwitchBtnConnectEnable(bool enable)
        {
            BtnConnect.IsEnabled = enable;
            BtnDisConnect.IsEnabled = !enable;
            // The main grid is dimmed to half opacity while disconnected.
            GridMain.Opacity = enable ? 0.5 : 1;
        }

    }
}
