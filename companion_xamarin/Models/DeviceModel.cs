/*
 * Menu and wizard data for scanner models. TypeMenuItem links an image and text to a DeviceSeries,
 * and DeviceModel describes a model with its WizardAccess and RevisionRoutine, whose two Action
 * properties hold callbacks for the negative and positive pairing schemes.
 */
using System;

namespace companion_xamarin.Models
{
    public class TypeMenuItem
    {
        public string ImageSource { get; set; }
        public string Text { get; set; }
        public DeviceSeries Series { get; set; }
    }

    public class DeviceModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageSource { get; set; }
        public WizardAccess WizardAccess { get; set; }
        public RevisionRoutine RevisionRoutine { get; set; }
    }

    public class RevisionRoutine
    {
        public string Description { get; set; }
        public string ImageSource { get; set; }
        public Action NegativePairingScheme { get; set; }
        public Action PositivePairingScheme { get; set; }
    }
}
