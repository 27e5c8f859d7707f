/*
 * Intent action names: a package-scoped action for sent SMS and Android's system SMS-received
 * broadcast.
 */
namespace MelvoVik.Client.Platforms.Android;

public static class Actions
{
    public const string ACTION_SENT = "com.ie.melvovik.client.ACTION_SENT";
    public const string ACTION_RECEIVED = "android.provider.Telephony.SMS_RECEIVED";

}
