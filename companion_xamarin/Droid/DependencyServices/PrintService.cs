/*
 * Shares a PDF bundled in the app's Content assets by copying it into the public Downloads folder
 * and offering it to other apps through a send chooser. Share goes on only for local files and
 * hands the name to SharePDF, which first checks the storage write permission. Without that
 * permission, a request is started, possibly after an explanatory dialog, and this call ends
 * without copying or sharing. The dialog and the requests use MainActivity's activity instance and
 * its REQUEST_STORAGE code.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Java.IO;
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(companion_xamarin.Droid.DependencyServices.PrintService))]
namespace companion_xamarin.Droid.DependencyServices
{
    public class PrintService : Interfaces.IPrintService
    {
        //Share PDF-File
        public async void Share(string uri, bool isLocal)
        {
            //Ist die Datei Lokal?
            if (isLocal)
            {
                //Die Datei kann geteilt werden, wenn sie lokal vorhanden ist.
                SharePDF(uri);
            }
        }


        //Bei bestimmten Android Versionen ist es zwingend notwendig, entsprechende Berechtigungen einzuholen.
        //Informationen dazu findet man unter: https://developer.android.com/training/permissions/requesting
        private bool ShowStoragePermissionJustification()
        {
            // Because cancelling is turned off, the dialog closes only through OK, which then
            // issues the permission request; the method returns true whatever the user chooses
            // later.
            new Android.Support.V7.App.AlertDialog.Builder(MainActivity.ActivityInstance)
            .SetTitle(Resources.AppResources.permission_required)
            .SetMessage(Resources.AppResources.permission_storage_rationale)
            .SetCancelable(false)
            .SetPositiveButton(Resources.AppResources.ok_message, delegate
            {
                ActivityCompat.RequestPermissions(MainActivity.ActivityInstance, new[] { Android.Manifest.Permission.WriteExternalStorage }, MainActivity.REQUEST_STORAGE);
            })
            .Show();
            return true;
        }
        private void RequestStoragePermission()
        {
            // Android reports true here when the user has turned the permission down before, so
            // the rationale dialog comes first; otherwise the system prompt appears at once.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(MainActivity.ActivityInstance, Android.Manifest.Permission.WriteExternalStorage))
            {
                ShowStoragePermissionJustification();
            }
            else
            {
                ActivityCompat.RequestPermissions(MainActivity.ActivityInstance, new[] { Android.Manifest.Permission.WriteExternalStorage }, MainActivity.REQUEST_STORAGE);
            }

        }


        //Teilen der PDF-Datei
        private void SharePDF(string fileName)
        {
            // Without write permission, only a permission request is started here.
            if (ContextCompat.CheckSelfPermission(MainActivity.ActivityInstance, Android.Manifest.Permission.WriteExternalStorage) !=
                Permission.Granted)
            {
                RequestStoragePermission();
            }
            else
            {
                // The copy keeps the asset's file name, so File.Create overwrites an earlier copy
                // of the same name in Downloads.
                string filePath = Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path, fileName);



                // Asset paths are relative to the assets root; fileName "guide.pdf" reads
                // Content/guide.pdf.
                using (var asset = MainActivity.ActivityInstance.Assets.Open(Path.Combine("Content", fileName)))
                {
                    // Create a file to write to.   
                    using (FileStream destination = System.IO.File.Create(filePath))
                    {
                        // Copies in 2048-byte chunks. Read returns 0 at the end of the stream,
                        // which ends the loop, and only bytesRead bytes are written, so a short
                        // last chunk adds no leftover bytes.
                        byte[] buffer = new byte[2048];
                        int bytesRead;

                        while ((bytesRead = asset.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            destination.Write(buffer, 0, bytesRead);
                        }
                    }
                };

                // The receiving app gets a file URI for the public copy, not for the asset.
                Android.Net.Uri uri = Android.Net.Uri.FromFile(new Java.IO.File(filePath));


                var intent = new Intent(Intent.ActionSend);
                // The recipient list holds a single empty address.
                intent.PutExtra(Android.Content.Intent.ExtraEmail, new[] { string.Empty });
                intent.PutExtra(Android.Content.Intent.ExtraSubject, fileName);
                intent.PutExtra(Android.Content.Intent.ExtraStream, uri);
                // The MIME type limits the chooser to apps that accept PDFs.
                intent.SetType("application/pdf");
                MainActivity.ActivityInstance.StartActivity(Intent.CreateChooser(intent, Resources.AppResources.share_pdf));
            }
        }
    }
}
