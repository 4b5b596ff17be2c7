/*
 * Models for scanners in the device list. DeviceBase carries the display fields and raises
 * PropertyChanged so bound views refresh when they change. Device adds serial, warranty, Bluetooth
 * and battery details, and AddDevice is a fixed placeholder entry for adding a new scanner.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace companion_xamarin.Models
{
    public class DeviceBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills the name when this is called from inside a property; the setters
        /// here still pass it explicitly with nameof.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Id and Name are plain auto-properties and raise no change notification, so bound views
        /// won't see later edits to them.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }

        string assetSource;
        public string AssetSource
        {
            get { return assetSource; }
            set
            {
                if (assetSource != value)
                {
                    assetSource = value;
                    OnPropertyChanged(nameof(AssetSource));
                }
            }
        }

        /// <summary>
        /// Starts as an empty string, not null, so a new instance binds to blank text.
        /// </summary>
        string friendlyName = string.Empty;
        public string FriendlyName
        {
            get { return friendlyName; }
            set
            {
                // The equality guards in these setters mean that assigning the current value
                // raises no event.
                if (friendlyName != value)
                {
                    friendlyName = value;
                    OnPropertyChanged(nameof(FriendlyName));
                }
            }
        }

        bool _connected = false;
        public bool Connected
        {
            get { return _connected; }
            set
            {
                if (_connected != value)
                {
                    _connected = value;
                    OnPropertyChanged(nameof(Connected));
                }
            }
        }

        bool isUpgradeable;
        public bool IsUpgradeable
        {
            get { return isUpgradeable; }
            set
            {
                if (isUpgradeable != value)
                {
                    isUpgradeable = value;
                    OnPropertyChanged(nameof(IsUpgradeable));
                }
            }
        }
    }

    public class Device: DeviceBase
    {
        public string Type { get; set; }
        public string SerialNumber { get; set; }
        public string WarrantyStatus { get; set; }
        public string WarrantyType { get; set; }
        public string Description { get; set; }
        public bool Registered { get; set; }
        public string WarrantyStatusText { get; set; }

        public string BdAddr { get; set; }
        public string Guid { get; set; }
        public DateTime LastConnected { get; set; }

        int batteryLevel;
        /// <summary>
        /// Unlike the DeviceBase properties, this setter has no equality check and raises
        /// PropertyChanged on every assignment, even when the level is unchanged.
        /// </summary>
        public int BatteryLevel {
            get { return batteryLevel; }
            set { 
                batteryLevel = value;
                OnPropertyChanged(nameof(BatteryLevel));
            }
        }

        public string Sku { get; set; }



    }

    public class AddDevice: DeviceBase
    {
        /// <summary>
        /// Id 0 and the newDevice asset mark this entry; Name and FriendlyName both get the
        /// localized add-new-device text.
        /// </summary>
        public AddDevice()
        {
            this.Id = 0;
            this.Name = this.FriendlyName = Resources.AppResources.add_new_device;
            this.AssetSource = "newDevice";
        }
    }

}
