/*
 * Plain data holders: a popup position in absolute X/Y coordinates, and a notification's caption
 * image with its click callback.
 */
using System;
using System.Drawing;

namespace Core.Model.ClientMessages
{
    public struct PopapLocation
    {
        public int AbsoluteXPos { get; set; }
        public int AbsoluteYPos { get; set; }
    }

    public class ClientMessageOptions
    {
        public Image CaptionImage { get; set; }
        public Action NotificationClickAction { get; set; }        
    }
}
