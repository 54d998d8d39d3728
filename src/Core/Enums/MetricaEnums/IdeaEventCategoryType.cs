/*
 * Analytics event categories for idea-related user actions. Each Description holds a dot-separated
 * label such as "Idea. View", not display text.
 */
using System.ComponentModel;

namespace Core.Enums.MetricaEnums
{
    public enum IdeaEventCategoryType
    {
        [Description("Idea. View")]
        IdeaView,
        [Description("Idea. View. WebLink")]
        IdeaViewWebLink,
        [Description("Idea. Click. BuyOrSell")]
        IdeaClickBuyOrSell,
        [Description("Idea. Options. ChartShow")]
        IdeaOptionsChartShow,
        [Description("Idea. Push. Show")]
        IdeaPushShow,
        [Description("IdeaForm. Close")]
        IdeaFormClose,
        [Description("Idea. ApiConnect")]
        ApiConnect,
        /// <summary>
        /// Unlike most members here, its label does not begin with the "Idea." prefix.
        /// </summary>
        [Description("Summary. ShowOnInit")]
        SummaryShowOnInit,
        /// <summary>
        /// A positions window with the ideas band opened (GUI.PositionsControl).
        /// </summary>
        [Description("Position. Terminal. Create")]
        PositionTerminalCreate,
    }
}
