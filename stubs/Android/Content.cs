// Stand-in for Android's Context, intents and broadcasts (Android.Content, Android.Net, Android.Provider.Settings, Android.Manifest).
using Android.App;
using Android.Content.PM;

namespace Android.Content
{
    [Flags]
    public enum ReceiverFlags { Exported = 2, NotExported = 4 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Context
    {
        /// <summary>The phone's permission state: the runtime permissions the user has denied.</summary>
        public static HashSet<string> DeniedPermissions { get; } = new();

        readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> _receivers = new();

        public string PackageName => "com.ie.melvovik.client";

        public Permission CheckSelfPermission(string permission) =>
            DeniedPermissions.Contains(permission) ? Permission.Denied : Permission.Granted;

        public Intent? RegisterReceiver(BroadcastReceiver? receiver, IntentFilter? filter, ReceiverFlags flags)
        {
            _receivers.Add((receiver!, filter!));
            return null;
        }

        public void SendBroadcast(Intent intent) => SendBroadcast(intent, Result.Ok);

        internal void SendBroadcast(Intent intent, Result code)
        {
            foreach (var (receiver, filter) in _receivers.Where(x => x.Filter.Action == intent.Action).ToList())
            {
                receiver.ResultCode = code;
                receiver.OnReceive(this, intent);
            }
        }

        public void StartActivity(Intent intent) => Console.WriteLine($"activity: {intent.Action} {intent.Data}");
    }

    public abstract class BroadcastReceiver
    {
        public Result ResultCode { get; set; }

        public abstract void OnReceive(Context? context, Intent? intent);
    }

    public class IntentFilter(string action)
    {
        public string Action { get; } = action;
    }

    public class Intent(string action, Net.Uri? uri = null)
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        readonly Dictionary<string, object?> _extras = new();

        public string Action { get; } = action;
        public Net.Uri? Data { get; } = uri;

        public Intent AddFlags(ActivityFlags flags) => this;

        public Intent PutExtra(string name, object? value)
        {
            _extras[name] = value;
            return this;
        }

        public object? GetExtra(string name) => _extras.GetValueOrDefault(name);

        public string? GetStringExtra(string name) => GetExtra(name) as string;

        public int GetIntExtra(string name, int defaultValue) => GetExtra(name) as int? ?? defaultValue;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
}

namespace Android.Net
{
    public class Uri(string text)
    {
        public static Uri FromParts(string scheme, string ssp, string? fragment) => new($"{scheme}:{ssp}");

        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string SendSms = "android.permission.SEND_SMS";
            public const string ReceiveSms = "android.permission.RECEIVE_SMS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ReadPhoneNumbers = "android.permission.READ_PHONE_NUMBERS";
        }
    }
}
