/*
 * Delegate for key-up handling that gets the event arguments by reference and returns a bool.
 */
using System.Windows.Forms;

namespace ChartEngines
{
	public delegate bool DoKeyUpProcessing(ref KeyEventArgs e);
}
