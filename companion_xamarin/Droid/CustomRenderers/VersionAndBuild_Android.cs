/*
 * Gives shared code the app's version name and version code through the Xamarin.Forms dependency
 * service, reading the package info once when the instance is created.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Xamarin.Forms;

[assembly: Dependency(typeof(companion_xamarin.Droid.CustomRenderers.VersionAndBuild_Android))]

namespace companion_xamarin.Droid.CustomRenderers
{
    public class VersionAndBuild_Android : Helpers.IAppVersionAndBuild
    {
        PackageInfo _appInfo;
        public VersionAndBuild_Android()
        {
            Android.Content.Context ctx = Android.App.Application.Context;
            // Flags 0 ask for the basic package info, which already holds both version fields.
            _appInfo = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0);
        }

        public string GetVersionNumber()
        {
            return _appInfo.VersionName;
        }

        [Obsolete]
        public string GetBuildNumber()
        {
            return _appInfo.VersionCode.ToString();
        }

    }
}
