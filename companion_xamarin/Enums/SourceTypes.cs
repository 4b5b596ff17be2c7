/*
 * Enum of resource source kinds: URL, PDF, or NONE = 0 as the default.
 */
namespace companion_xamarin.Enums
{
    public enum SourceTypes
    {
        NONE = 0, // used where we dont need the source type.
        URL = 1,
        PDF = 2,
    };
}
