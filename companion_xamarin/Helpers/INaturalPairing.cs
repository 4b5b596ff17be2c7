/*
 * Contract to switch natural pairing on and off, with no call to query its state.
 */
namespace companion_xamarin.Helpers
{
    public interface INaturalPairing
    {
        void EnableNaturalPairing();
        void DisableNaturalPairing();
    }
}
