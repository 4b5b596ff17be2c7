/*
 * Contract for sharing a uri string, with a flag telling whether it is local.
 */
namespace companion_xamarin.Interfaces
{
    public interface IPrintService
    {
        void Share(string uri, bool isLocal);
    }
}
