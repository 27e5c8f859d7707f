// The phone stand-in's console (stubs/Device): the app as Android starts it, driven by typed lines,
// printing what the screen would show. Arguments: the SIMs' numbers.
using System.Collections.Specialized;
using MelvoVik.Client.Models;
using MelvoVik.Device;

UiThread.Run(async () =>
{
    Essentials.Install();
    var phone = new Phone(args.Length > 0 ? args : ["09000000001"]);
    var main = phone.Main;
    Console.WriteLine($"page: {main.GetType().Name} {main.FindByName<Label>("LblDeviceNm").Text}");
    phone.Window.ModalPushed += (s, e) => Console.WriteLine($"page: {e.Modal.GetType().Name}");
    phone.Window.ModalPopped += (s, e) => Console.WriteLine($"page: {phone.Top.GetType().Name}");
    foreach (var name in new[] { "ListSmsLog", "ListConnectionLog" })
    {
        ((INotifyCollectionChanged)main.FindByName<ListView>(name).ItemsSource).CollectionChanged += (s, e) =>
        {
            foreach (var row in e.NewItems ?? Array.Empty<object>())
                Console.WriteLine($"{name}: {row}");
        };
    }
    foreach (SendStatus status in main.FindByName<ListView>("ListStatus").ItemsSource)
    {
        Console.WriteLine($"ListStatus: {status.PhoneNo} {status.SendCount}");
        status.PropertyChanged += (s, e) => Console.WriteLine($"ListStatus: {status.PhoneNo} {status.SendCount}");
    }

    while (await Task.Run(Console.ReadLine) is { } line)
    {
        switch (line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries))
        {
            case ["tap", var name]:
                phone.Tap(name);
                break;
            case ["sms", var fromPhoneNo, var text]:
                phone.ReceiveSms(fromPhoneNo, text);
                break;
            default:
                Console.WriteLine("tap NAME | sms FROM TEXT");
                break;
        }
    }
});
