using Android.App;
using Android.Content;

namespace MelvoVik.Client.Platforms.Android;

/// <summary>
/// Receives the sign-in's callback (myapp://) and hands it back to WebAuthenticator.
/// </summary>
[Activity(NoHistory = true, Exported = true)]
[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "myapp")]
public class WebAuthenticationCallbackActivity : Microsoft.Maui.Authentication.WebAuthenticatorCallbackActivity
{
}
