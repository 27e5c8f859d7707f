/*
 * Holds a phone number and how many messages were sent to it, and raises change notifications when
 * the count is set.
 */
using System.ComponentModel;
using MelvoVik.Client.Extentions;

namespace MelvoVik.Client.Models;

public class SendStatus : INotifyPropertyChanged
{
    public string? PhoneNo { get; set; }

    private int sendCount;

    public int SendCount
    {
        get => sendCount;
        set
        {
            sendCount = value;
            // The notification fires on every assignment, even when the new count equals the old
            // one.
            PropertyChanged.Raise(() => SendCount);
        }
    }

    public event PropertyChangedEventHandler? PropertyChanged;

}
