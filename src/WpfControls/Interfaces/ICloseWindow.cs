using System;

namespace WpfControls.Interfaces
{
    /// <summary>
    /// A view model that can close its window: the window sets Close.
    /// </summary>
    public interface ICloseWindow
    {
        Action Close { get; set; }
    }
}
