/*
 * Carries the ColorSchema that ColorSchemaIndicator passes to its ColorSchemaChanged subscribers.
 */
using System;

namespace GUI.MAT.OptimizationChart
{
	public class ColorSchemaChangedEventArgs : EventArgs
	{
		public ColorSchemaChangedEventArgs(ColorSchema colorSchema)
		{
			ColorSchema = colorSchema;
		}

		public ColorSchema ColorSchema { get; private set; }
	}
}
