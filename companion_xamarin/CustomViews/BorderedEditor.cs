using Xamarin.Forms;

namespace companion_xamarin.CustomViews
{
    /// <summary>
    /// Introduced to overcome the deficiency in Xamarin Forms Editor
    ///  (which is derived from Xamarin Forms InputView) offering
    ///  no ability for the client to supply a border.
    /// </summary>
    public class BorderedEditor : Editor { }
}
