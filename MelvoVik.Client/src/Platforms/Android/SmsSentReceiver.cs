using Android.App;
using Android.Content;
using MelvoVik.Client.Models.Async;

namespace MelvoVik.Client.Platforms.Android;

/// <summary>
/// Receives the result of each sent part (Actions.ACTION_SENT) and hands it to its send's awaiter.
/// </summary>
public class SmsSentReceiver : BroadcastReceiver
{
    public override void OnReceive(Context? context, Intent? intent)
    {
        SmsSentAwaiter.SetPartResult(intent?.GetStringExtra("ResultId") ?? "", ResultCode == Result.Ok);
    }
}
