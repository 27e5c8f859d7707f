using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using MelvoVik.Client.Models;
using MelvoVik.Client.Models.Async;
using MelvoVik.Client.Platforms.Android;
using AndroidApplication = Android.App.Application;

namespace MelvoVik.Client.Services;

/// <summary>
/// The phone's own services: permissions, its name and SIMs, sending and receiving SMS.
/// </summary>
public static class PlatformService
{
    private static readonly string[] _permissions =
    {
        global::Android.Manifest.Permission.SendSms,
        global::Android.Manifest.Permission.ReceiveSms,
        global::Android.Manifest.Permission.ReadPhoneState,
        global::Android.Manifest.Permission.ReadPhoneNumbers,
    };

    private static int _requestCode;

    private static Context Context => AndroidApplication.Context;

    private static IList<SubscriptionInfo> Sims => SubscriptionManager.From(Context)!.ActiveSubscriptionInfoList!;

    public static bool CheckPermissions()
    {
        return _permissions.All(x => Context.CheckSelfPermission(x) == Permission.Granted);
    }

    public static void OpenAppInfo()
    {
        var intent = new Intent(Settings.ActionApplicationDetailsSettings,
            global::Android.Net.Uri.FromParts("package", Context.PackageName, null));
        intent.AddFlags(ActivityFlags.NewTask);
        Context.StartActivity(intent);
    }

    public static string GetDeviceNm() => Build.Model ?? "";

    /// <summary>
    /// The phone's own numbers, one per active SIM.
    /// </summary>
    public static List<string> GetPhoneNos() => Sims.Select(x => x.Number ?? "").ToList();

    /// <summary>
    /// The own number of the SIM with the given subscription id, else of the first SIM.
    /// </summary>
    public static string GetPhoneNo(int subscriptionId) =>
        (Sims.FirstOrDefault(x => x.SubscriptionId == subscriptionId) ?? Sims[0]).Number ?? "";

    /// <summary>
    /// Registers the receivers of the sent parts' results and of incoming SMS (from, to, text).
    /// </summary>
    public static void RegisterReceivers(Action<string, string, string> onSmsReceived)
    {
        Context.RegisterReceiver(new SmsSentReceiver(), new IntentFilter(Actions.ACTION_SENT), ReceiverFlags.NotExported);
        Context.RegisterReceiver(new SmsReceivedReceiver(onSmsReceived), new IntentFilter(Actions.ACTION_RECEIVED), ReceiverFlags.Exported);
    }

    /// <summary>
    /// Sends the SMS from the SIM whose number is fromPhoneNo, divided into parts as the phone does.
    /// </summary>
    public static Task<SmsSentResult> SendSms(string resultId, string fromPhoneNo, string toPhoneNo, string text)
    {
        var sim = Sims.First(x => x.Number == fromPhoneNo);
        var smsManager = SmsManager.GetSmsManagerForSubscriptionId(sim.SubscriptionId)!;
        var parts = smsManager.DivideMessage(text)!;
        var awaiter = new SmsSentAwaiter(resultId, parts.Count);
        try
        {
            var sentIntents = parts.Select(_ => PendingIntent.GetBroadcast(Context, Interlocked.Increment(ref _requestCode),
                new Intent(Actions.ACTION_SENT).PutExtra("ResultId", resultId), PendingIntentFlags.Immutable)!).ToList();
            smsManager.SendMultipartTextMessage(toPhoneNo, null, parts, sentIntents, null);
        }
        catch (Exception)
        {
            awaiter.SetFailed();
        }
        return awaiter.Task;
    }
}
