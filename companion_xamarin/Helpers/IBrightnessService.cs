/*
 * Contract to set and read a brightness value as a float factor.
 */
namespace companion_xamarin.Helpers
{
    public interface IBrightnessService
    {
        void SetBrightness(float factor);
        float GetBrightness();
    }
}
