/*
 * Gives access to a control's filter and reads or sets its main security value.
 */
namespace GUI
{
    internal interface IControlWithFilter
    {
        Filter GetFilter();

        void SetMainSecurity(int value, bool force);

        int GetMainSecurity();
    }
}
