/*
 * Contract returning the app's version number and build number as strings.
 */
namespace companion_xamarin.Helpers
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
