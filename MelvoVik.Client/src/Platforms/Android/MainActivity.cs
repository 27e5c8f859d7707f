using Android.App;

namespace MelvoVik.Client.Platforms.Android;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true)]
public class MainActivity : MauiAppCompatActivity
{
}
