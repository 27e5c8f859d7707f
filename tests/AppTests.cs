using System.Net.Http.Json;
using System.Text.Json;
using Android.Content;
using MelvoVik.Client.Enums;
using MelvoVik.Client.Models;
using MelvoVik.Client.Pages;
using MelvoVik.Client.Services;
using MelvoVik.Device;
using MelvoVik.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoVik.Tests;

/// <summary>
/// The jobs, through the app as MauiProgram joins it, on the phone stand-in with the web app stand-in on 127.0.0.1.
/// </summary>
public class AppTests
{
    const string Sim1 = "09012345678", Sim2 = "08098765432";

    static void OnPhone(Func<Phone, WebApplication, Task> test) => UiThread.Run(async () =>
    {
        await using var web = SmsServer.Build("--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning");
        await web.StartAsync();
        Environment.SetEnvironmentVariable("MELVOVIK_SERVER", web.Urls.First());
        Essentials.Install();
        await test(new Phone(Sim1, Sim2), web);
    });

    static async Task Until(Func<bool> done)
    {
        for (var i = 0; !done(); i++)
        {
            Assert.True(i < 100, "timed out");
            await Task.Delay(100);
        }
    }

    static T View<T>(Phone phone, string name) => phone.Main.FindByName<T>(name);

    static List<T> Rows<T>(Phone phone, string name) => View<ListView>(phone, name).ItemsSource.Cast<T>().ToList();

    static HubLog[] HubLog(WebApplication web, string method) =>
        web.Services.GetRequiredService<ServerState>().Log.Where(x => x.Method == method).ToArray();

    /// <summary>
    /// Connect without a token, sign in on LoginPage; its closing connects again.
    /// </summary>
    static async Task SignIn(Phone phone)
    {
        phone.Tap("BtnConnect");
        await Until(() => phone.Top is LoginPage);
        phone.Tap("BtnGoogle");
        await Until(() => View<Button>(phone, "BtnDisConnect").IsEnabled);
    }

    static Task Order(WebApplication web, string fromPhoneNo, string toPhoneNo, string text) =>
        new HttpClient().PostAsJsonAsync($"{web.Urls.First()}/api/sms", new { fromPhoneNo, toPhoneNo, text });

    [Fact]
    public void Start_ShowsDeviceNameAndNumbers_Dimmed() => OnPhone(async (phone, web) =>
    {
        Assert.IsType<MainPage>(phone.Top);
        Assert.Equal(Android.OS.Build.Model, View<Label>(phone, "LblDeviceNm").Text);
        Assert.Equal([(Sim1, 0), (Sim2, 0)], Rows<SendStatus>(phone, "ListStatus").Select(x => (x.PhoneNo, x.SendCount)));
        Assert.Equal(0.5, View<Grid>(phone, "GridMain").Opacity);
        Assert.False(View<Button>(phone, "BtnDisConnect").IsEnabled);
    });

    [Fact]
    public void Connect_WithoutToken_OpensLogin_WhereRegisterAndGoogleSignInWork() => OnPhone(async (phone, web) =>
    {
        phone.Tap("BtnConnect");
        await Until(() => phone.Top is LoginPage);
        Assert.Empty(HubLog(web, "AddDevice"));

        phone.Tap("BtnRegister");
        await Until(() => ((PrintingLauncher)Launcher.Default).Opened.Count == 1);
        Assert.Equal($"{web.Urls.First()}/Identity/Account/Register", ((PrintingLauncher)Launcher.Default).Opened[0].ToString());

        phone.Tap("BtnGoogle");
        await Until(() => phone.Top is MainPage && View<Button>(phone, "BtnDisConnect").IsEnabled);
        Assert.NotNull(await SecureStorage.GetAsync("AccessToken"));
        Assert.NotNull(await SecureStorage.GetAsync("RefreshToken"));
        Assert.Equal([Android.OS.Build.Model, new List<string> { Sim1, Sim2 }], HubLog(web, "AddDevice").Single().Args);
        Assert.False(View<Button>(phone, "BtnConnect").IsEnabled);
        Assert.Equal(1, View<Grid>(phone, "GridMain").Opacity);
    });

    [Fact]
    public void Connect_WithDeniedPermission_OpensPermissionPage() => OnPhone(async (phone, web) =>
    {
        Context.DeniedPermissions.Add(Android.Manifest.Permission.ReadPhoneNumbers);
        try
        {
            phone.Tap("BtnConnect");
            await Until(() => phone.Top is PermissionPage);
            Assert.Empty(Rows<ConnectionLog>(phone, "ListConnectionLog"));
            Assert.True(View<Button>(phone, "BtnConnect").IsEnabled);
        }
        finally
        {
            Context.DeniedPermissions.Clear();
        }
    });

    [Fact]
    public void Connect_UnreachableServer_FailsWithLogRow() => OnPhone(async (phone, web) =>
    {
        Environment.SetEnvironmentVariable("MELVOVIK_SERVER", "http://127.0.0.1:1");
        var service = new MainService();
        service.Initialize();

        Assert.Equal(HubConnectResult.failed, await service.TryConnectHub());
        await Until(() => service.ListConnectionLog.Any(x => x.Text.StartsWith("接続失敗")));
    });

    [Fact]
    public void Disconnect_StopsConnection_AndLogsClosed() => OnPhone(async (phone, web) =>
    {
        web.Services.GetRequiredService<ServerState>().Tokens["token"] = "test";
        await SecureStorage.SetAsync("AccessToken", "token");
        var service = new MainService();
        service.Initialize();
        var connected = new List<bool>();
        service.ConnectedSubject.Subscribe(connected.Add);

        Assert.Equal(HubConnectResult.success, await service.TryConnectHub());
        await service.TryDisConnectHub();
        await Until(() => service.ListConnectionLog.Count == 2);
        Assert.Equal([true, false], connected);
        Assert.Equal(["接続しました", "切断しました"], service.ListConnectionLog.Select(x => x.Text));
    });

    [Fact]
    public void ConnectionLog_Toggles_AndClears() => OnPhone(async (phone, web) =>
    {
        await SignIn(phone);
        await Until(() => Rows<ConnectionLog>(phone, "ListConnectionLog").Count == 1);

        phone.Tap("BtnToggleConnectionLog");
        Assert.Equal(0, View<RowDefinition>(phone, "RowConnectionLog").Height.Value);
        Assert.False(View<Button>(phone, "BtnClearConnectionLog").IsVisible);
        phone.Tap("BtnToggleConnectionLog");
        Assert.True(View<RowDefinition>(phone, "RowConnectionLog").Height.IsStar);
        Assert.True(View<Button>(phone, "BtnClearConnectionLog").IsVisible);

        phone.Tap("BtnClearConnectionLog");
        Assert.Empty(Rows<ConnectionLog>(phone, "ListConnectionLog"));
    });

    [Fact]
    public void Send_OrderedSms_GoesOutInParts_AndIsReported() => OnPhone(async (phone, web) =>
    {
        await SignIn(phone);
        var text = string.Concat(Enumerable.Repeat("送信テスト", 20));
        await Order(web, Sim2, "09011112222", text);

        await Until(() => Rows<SmsLog>(phone, "ListSmsLog").Count == 1);
        var sent = (JsonElement)HubLog(web, "SmsSent").Single().Args[0];
        Assert.Equal(2, sent.GetProperty("partsCount").GetInt32());
        Assert.True(sent.GetProperty("success").GetBoolean());
        var row = Rows<SmsLog>(phone, "ListSmsLog")[0];
        Assert.Equal(("送信", "完了", Sim2, text), (row.SmsDirectionNm, row.SuccessJp, row.FromPhoneNo, row.Text));
        Assert.Equal([0, 2], Rows<SendStatus>(phone, "ListStatus").Select(x => x.SendCount));
    });

    [Fact]
    public void Send_RefusedByAndroid_ReportsFailure() => OnPhone(async (phone, web) =>
    {
        await SignIn(phone);
        await Order(web, Sim1, "", "宛先なし");

        await Until(() => Rows<SmsLog>(phone, "ListSmsLog").Count == 1);
        Assert.False(((JsonElement)HubLog(web, "SmsSent").Single().Args[0]).GetProperty("success").GetBoolean());
        Assert.Equal("失敗", Rows<SmsLog>(phone, "ListSmsLog")[0].SuccessJp);
        Assert.All(Rows<SendStatus>(phone, "ListStatus"), x => Assert.Equal(0, x.SendCount));
    });

    [Fact]
    public void Forward_ReceivedSms_JoinsParts_AndGoesToHub() => OnPhone(async (phone, web) =>
    {
        await SignIn(phone);
        var text = string.Concat(Enumerable.Repeat("受信テスト", 20));
        phone.ReceiveSms("09011112222", text);

        await Until(() => Rows<SmsLog>(phone, "ListSmsLog").Count == 1);
        Assert.Equal(["09011112222", Sim1, text], HubLog(web, "ReceiveSms").Single().Args);
        var row = Rows<SmsLog>(phone, "ListSmsLog")[0];
        Assert.Equal(("受信", "完了", text), (row.SmsDirectionNm, row.SuccessJp, row.Text));
    });
}
