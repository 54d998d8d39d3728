/*
 * Where the user opened an idea from, such as a hover over quotes, positions or the chart, a push
 * click or the idea form. Each Description holds the dot-separated label.
 */
using System.ComponentModel;

namespace Core.Enums.MetricaEnums
{
    public enum IdeaSendFromType
    {
        [Description("Hover. Quotes. Summary")]
        Quotes,
        [Description("Hover. Positions. Summary")]
        Positions,
        [Description("Hover. Chart")]
        Chart,
        [Description("Hover. SearchForm")]
        SearchForm,
        [Description("Push. Click")]
        PushClick,
        [Description("NewIdea. Click")]
        NewIdeaClick,
        [Description("LinkedForm. Click")]
        LinkedForm,
        [Description("IdeaForm. New")]
        IdeaFormNew,
        [Description("IdeaForm")]
        IdeaForm
    }
}
