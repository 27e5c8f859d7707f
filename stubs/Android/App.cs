// Stand-in for Android's application, activity and runtime classes (Android.App, Android.OS, Android.Runtime).
using Android.Content;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ApplicationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
        public string[]? Categories { get; set; }
        public string? DataScheme { get; set; }
    }

    /// <summary>The app's process: a new one starts with no receivers registered.</summary>
    public class Application : Context
    {
        public static Context Context { get; private set; } = null!;

        protected Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) => Context = this;

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        public virtual void OnCreate(OS.Bundle? savedInstanceState) { }
    }

    [Flags]
    public enum PendingIntentFlags { Immutable = 0x4000000 }

    /// <summary>An intent that the system sends later with a result code, as the SMS radio does.</summary>
    public class PendingIntent
    {
        readonly Context _context;
        readonly Intent _intent;

        PendingIntent(Context context, Intent intent) => (_context, _intent) = (context, intent);

        public static PendingIntent? GetBroadcast(Context? context, int requestCode, Intent intent, PendingIntentFlags flags) => new(context!, intent);

        public void Send(Result code) => _context.SendBroadcast(_intent, code);
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Build
    {
        public static string? Model { get; set; } = Environment.MachineName;
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
