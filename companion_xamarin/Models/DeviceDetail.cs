/*
 * Registration, warranty and identity data for one scanner; ScannerProperties is typed as object
 * and, with its internal setter, can be assigned only within this assembly.
 */
using System;

namespace companion_xamarin.Models
{
    public class DeviceDetail
    {
        public bool IsRegistered { get; set; }
        public string WarrantyDescription { get; set; }
        public DateTime WarrantyEndDate { get; set; }
        public string SerialNumber { get; set; }
        public string MacAddress { get; set; }
        public string Description { get; set; }

        public object ScannerProperties { get; internal set; }
    }
}
