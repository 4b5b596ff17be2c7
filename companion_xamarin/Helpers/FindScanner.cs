/*
 * Sends a data confirmation request to the first scanner known to App.captureHelper; the find-me
 * dialog's timer triggers it.
 */
using System;
using System.Timers;
using Xamarin.Forms;

namespace companion_xamarin.Helpers
{
    public class FindScanner
    {
        

        /// <summary>
        /// The page argument is not read. Because the method is async void, callers cannot await
        /// it, and it returns to them at the first incomplete await.
        /// </summary>
        public async static void Start(Page page)
        {
            await DoFindScannerAsync();
        }

        public async static System.Threading.Tasks.Task DoFindScannerAsync()
        {
            int led = 1;
            int beep = 1;
            int rumble = 1;

            // With an empty device list nothing is sent; otherwise only the first device in the
            // list gets the request.
            if (App.captureHelper.GetDevicesList().Count > 0)
            {

                var res = await App.captureHelper.GetDevicesList()[0].SetDataConfirmationAsync(led, beep, rumble);
                res.IsSuccessful();
            }
        }
    }
}
