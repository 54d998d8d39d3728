/*
 * Kinds of control that can be built: buttons, combos, checks, several symbol pickers, a
 * delimiter, search and date picker.
 */
namespace GUI
{
    public enum ControlType
    {
        Button,
        Combo,
        Check,
        Symbol,
        SymbolList,
        SymbolForChart,
        HighlightedButton,
        DropDownButton,
        Delimiter,
        TextSearch,
        SymbolObject,
        SymbolMarket,
        SymbolObjectForChart,
        SymbolMarketForChart,
        DatePicker
    }
}
