/*
 * Contract for preferences: fill parameters from a control, and apply them.
 */
namespace GUI
{
    public interface ControlPreferencesInterface
    {
        void Apply();
        void FillParamsFromControl();
    }
}
