/*
 * Contract with a single call that discovers and pairs, returning nothing.
 */
namespace companion_xamarin.Helpers
{
    public interface IDiscoveryHelper
    {
        void DiscoverAndPair();
    }
}
