/*
 * Delegate for a mouse handler that gets the sender and mouse arguments and reports through
 * processed whether it handled the event.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace ChartEngines
{
	public delegate void PreMouseHandler(object sender, MouseEventArgs args, out bool processed);

}
