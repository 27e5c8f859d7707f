using Android.Content;
using Android.Provider;
using Android.Telephony;
using MelvoVik.Client.Services;

namespace MelvoVik.Client.Platforms.Android;

/// <summary>
/// Receives incoming SMS (Actions.ACTION_RECEIVED), joins each sender's parts and hands on (from, to, text).
/// </summary>
public class SmsReceivedReceiver(Action<string, string, string> onSmsReceived) : BroadcastReceiver
{
    public override void OnReceive(Context? context, Intent? intent)
    {
        var toPhoneNo = PlatformService.GetPhoneNo(intent?.GetIntExtra(SubscriptionManager.ExtraSubscriptionIndex, -1) ?? -1);
        var messages = Telephony.Sms.Intents.GetMessagesFromIntent(intent)!;
        foreach (var sender in messages.GroupBy(x => x.OriginatingAddress ?? ""))
        {
            onSmsReceived(sender.Key, toPhoneNo, string.Concat(sender.Select(x => x.MessageBody)));
        }
    }
}
