/*
 * Holds a device name and announces changes to it through PropertyChanged.
 */
using System.ComponentModel;
using MelvoVik.Client.Extentions;

namespace MelvoVik.Client.Models
{
    public class UserDeviceInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private string deviceNm;

        public string DeviceNm
        {
            get => deviceNm;
            set
            {
                deviceNm = value;
                // Notification goes out on every assignment, even when the new name equals the old
                // one.
                PropertyChanged.Raise( () => this.DeviceNm );


            }
        }
    }
}
