/*
 * Enum of where pairing was started from: Details = 0 and Add = 1 by implicit numbering.
 */
namespace companion_xamarin.Helpers
{
    public enum PairingOrigin
    {
        Details = 0, Add
    }
}
