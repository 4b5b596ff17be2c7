/*
 * Enum of wizard access modes with explicit values 0 to 3.
 */
namespace companion_xamarin.Models
{
    public enum WizardAccess
    {
        None = 0,
        AccWizard = 1,
        NonAccWizardSimple = 2,
        NonAccWizardWithReset = 3
    }
}
