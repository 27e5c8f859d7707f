using System.Collections.ObjectModel;
using System.Net;
using System.Reactive.Subjects;
using MelvoVik.Client.Enums;
using MelvoVik.Client.Models;
using Microsoft.AspNetCore.SignalR.Client;

namespace MelvoVik.Client.Services;

/// <summary>
/// Keeps the phone connected to the web app's hub: sends the SMS it orders and forwards the SMS the phone receives.
/// </summary>
public class MainService
{
    /// <summary>
    /// The web app's address: MELVOVIK_SERVER, else the service's own host.
    /// </summary>
    public static string ServerUrl => Environment.GetEnvironmentVariable("MELVOVIK_SERVER") ?? "https://app.messaging-service.example";

    public UserDeviceInfo UserDeviceInfo { get; } = new();
    public ObservableCollection<SendStatus> ListSendStatus { get; } = new();
    public ObservableCollection<SmsLog> ListSmsLog { get; } = new();
    public ObservableCollection<ConnectionLog> ListConnectionLog { get; } = new();
    public Subject<bool> ConnectedSubject { get; } = new();

    private HubConnection _hubConnection = null!;
    private SynchronizationContext? _context;

    public void Initialize()
    {
        // Lists are bound to the page: they change on the thread that initializes (the UI thread).
        _context = SynchronizationContext.Current;

        UserDeviceInfo.DeviceNm = PlatformService.GetDeviceNm();
        foreach (var phoneNo in PlatformService.GetPhoneNos())
        {
            ListSendStatus.Add(new SendStatus { PhoneNo = phoneNo });
        }

        _hubConnection = new HubConnectionBuilder()
            .WithUrl($"{ServerUrl}/hubs/sms", options => options.AccessTokenProvider = () => SecureStorage.GetAsync("AccessToken"))
            .WithAutomaticReconnect(new RandomRetryPolicy())
            .Build();

        _hubConnection.Reconnecting += ex => SetConnected(false, "再接続中");
        _hubConnection.Reconnected += id => SetConnected(true, "再接続しました");
        _hubConnection.Closed += ex => SetConnected(false, "切断しました");
        _hubConnection.On<string, string, string, string>("SendSms", SendSms);

        PlatformService.RegisterReceivers(ReceiveSms);
    }

    public async Task<HubConnectResult> TryConnectHub()
    {
        try
        {
            await _hubConnection.StartAsync();
            await SetConnected(true, "接続しました");
            return HubConnectResult.success;
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            return HubConnectResult.failed_401;
        }
        catch (Exception ex)
        {
            AddConnectionLog($"接続失敗: {ex.Message}");
            return HubConnectResult.failed;
        }
    }

    public async Task TryAddDevice()
    {
        try
        {
            await _hubConnection.InvokeAsync("AddDevice", UserDeviceInfo.DeviceNm, ListSendStatus.Select(x => x.PhoneNo).ToList());
        }
        catch (Exception ex)
        {
            AddConnectionLog($"デバイス登録失敗: {ex.Message}");
        }
    }

    public async Task TryDisConnectHub()
    {
        await _hubConnection.StopAsync();
    }

    private async Task SendSms(string resultId, string fromPhoneNo, string toPhoneNo, string text)
    {
        var result = await PlatformService.SendSms(resultId, fromPhoneNo, toPhoneNo, text);
        await _hubConnection.InvokeAsync("SmsSent", result);
        OnMainThread(() =>
        {
            ListSmsLog.Add(new SmsLog(SmsDirection.Send, fromPhoneNo, toPhoneNo, text, DateTime.Now, result.Success));
            if (result.Success)
                ListSendStatus.First(x => x.PhoneNo == fromPhoneNo).SendCount += result.PartsCount;
        });
    }

    private async void ReceiveSms(string fromPhoneNo, string toPhoneNo, string text)
    {
        var success = true;
        try
        {
            await _hubConnection.InvokeAsync("ReceiveSms", fromPhoneNo, toPhoneNo, text);
        }
        catch (Exception)
        {
            success = false;
        }
        OnMainThread(() => ListSmsLog.Add(new SmsLog(SmsDirection.Recieve, fromPhoneNo, toPhoneNo, text, DateTime.Now, success)));
    }

    private Task SetConnected(bool connected, string text)
    {
        AddConnectionLog(text);
        ConnectedSubject.OnNext(connected);
        return Task.CompletedTask;
    }

    private void AddConnectionLog(string text)
    {
        var log = new ConnectionLog(text, DateTime.Now);
        OnMainThread(() => ListConnectionLog.Add(log));
    }

    private void OnMainThread(Action action)
    {
        _context!.Post(_ => action(), null);
    }
}
