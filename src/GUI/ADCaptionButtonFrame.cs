/*
 * Flag set choosing when a caption button frame is drawn; members combine bitwise.
 */
namespace GUI
{
    using System;

    [Flags]
    public enum ADCaptionButtonFrame
    {
        /// <summary>
        /// Zero means no flags are set, so it cannot be combined with others.
        /// </summary>
        cbfNever = 0,
        cbfAlways = 1,
        cbfFocused = 2,
        cbfPressed = 4
    }
}
