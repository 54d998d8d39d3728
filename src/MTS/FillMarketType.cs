/*
 * Point within a bar where orders fill: on close, on open, or on the current bar.
 */
using System.ComponentModel;

namespace MTS
{
    public enum FillMarketType
    {
        [Description("На закрытии")]
        OnClose = 0,
        [Description("На открытии")]
        OnOpen = 1,
        [Description("На текущем баре")]
        CurrentBar = 2
    }
}
