using DevExpress.XtraRichEdit;

namespace LordaRex
{
    /// <summary>
    /// Text editor of a strategy's script (GUI StrategyEditor): a rich-edit control that the
    /// editor sets up as a plain-text view with line numbers.
    /// </summary>
    public class AdScriptEditor : RichEditControl
    {
    }
}
