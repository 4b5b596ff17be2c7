/*
 * Declares three setup wizard kinds, numbered from zero in declaration order: RegularIOS is 0, Acc
 * is 1 and NonAcc is 2.
 */
using Xamarin.Forms;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using companion_xamarin.Services;
using Autofac;
using System.Net.Http;
using Xamarin.Essentials;

namespace companion_xamarin.Views
{
    public enum WizardType
    {
        RegularIOS, Acc, NonAcc
    }
}
