/*
 * Supplies sample entries by sending two "AddItem" messages through MessagingCenter with the given
 * page as sender: first a fixed, connected sample scanner, then an AddDevice instance.
 */
using Xamarin.Forms;

using companion_xamarin.Models;
using companion_xamarin.Views;

namespace companion_xamarin.Services
{
   public static class MockDevices
   {
      public static void AddDevices(Devices page)
      {
         MessagingCenter.Send(page, "AddItem", new Models.Device
         {
            Id = 2,
            Type = "",
            Name = "Contoso D740",
            SerialNumber = "",
            WarrantyStatus = "",
            WarrantyType = "",
            Registered = false,
            Connected = true,
            AssetSource = "disconnectedScanner",
            BatteryLevel = 50,
            BdAddr = "000666F3950A"
         });

         MessagingCenter.Send(page, "AddItem", new AddDevice());
      }
   }
}
