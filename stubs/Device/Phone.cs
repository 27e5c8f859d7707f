// The host's part of the phone stand-in: it starts the app as Android does (MainApplication, then the
// activity's window), taps the buttons of the page on top and delivers incoming SMS.
using Android.Content;
using Android.Telephony;
using MelvoVik.Client.Platforms.Android;

namespace MelvoVik.Device;

public class Phone
{
    public Phone(params string[] phoneNos)
    {
        SubscriptionManager.Sims = phoneNos.Select((x, i) => new SubscriptionInfo(i + 1, x)).ToList();
        new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer).OnCreate();
        new MainActivity().OnCreate(null);
        Window = Application.Current!.Windows[0];
    }

    public Window Window { get; }

    /// <summary>
    /// The window's first page, MainPage.
    /// </summary>
    public Page Main => ((NavigationPage)Window.Page!).RootPage;

    /// <summary>
    /// The page on top: the last modal page, else MainPage.
    /// </summary>
    public Page Top => Window.Navigation.ModalStack.LastOrDefault() ?? Main;

    public void Tap(string name)
    {
        var button = Top.FindByName<Button>(name);
        if (button?.IsEnabled == true)
            button.SendClicked();
        else
            Console.WriteLine($"no enabled {name} on {Top.GetType().Name}");
    }

    /// <summary>
    /// The first SIM receives an SMS: its parts go to the receivers of SMS_RECEIVED.
    /// </summary>
    public void ReceiveSms(string fromPhoneNo, string text)
    {
        var sim = SubscriptionManager.Sims[0];
        var parts = SmsManager.GetSmsManagerForSubscriptionId(sim.SubscriptionId)!.DivideMessage(text)!;
        Android.App.Application.Context.SendBroadcast(new Intent(Actions.ACTION_RECEIVED)
            .PutExtra("pdus", parts.Select(x => new Android.Telephony.SmsMessage(fromPhoneNo, x)).ToArray())
            .PutExtra(SubscriptionManager.ExtraSubscriptionIndex, sim.SubscriptionId));
    }
}
