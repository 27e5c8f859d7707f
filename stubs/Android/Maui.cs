// Stand-in for MAUI's Android host classes: MauiApplication builds the app from MauiProgram, the activity opens its window.
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Maui
{
    public abstract class MauiApplication(IntPtr handle, JniHandleOwnership ownership) : Android.App.Application(handle, ownership)
    {
        public static MauiApplication Current { get; private set; } = null!;
        public IServiceProvider Services { get; private set; } = null!;
        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            Services = CreateMauiApp().Services;
            Application = Services.GetRequiredService<IApplication>();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        public override void OnCreate(Android.OS.Bundle? savedInstanceState) =>
            MauiApplication.Current.Application.CreateWindow(new ActivationState(new MauiContext(MauiApplication.Current.Services)));
    }
}

namespace Microsoft.Maui.Authentication
{
    public class WebAuthenticatorCallbackActivity : Android.App.Activity { }
}
