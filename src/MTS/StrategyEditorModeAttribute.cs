/*
 * Marks a member with a display order and the strategy editor modes it is allowed in.
 */
using System;
using System.Collections.Generic;

namespace MTS
{
	public class StrategyEditorModeAttribute : Attribute
	{
		public int Order { get; set; }
		public List<enumStrategyEditorMode> AllowedModes { get; set; }

		public StrategyEditorModeAttribute(int order, params object[] allowed)
		{
			Order = order;
			AllowedModes = new List<enumStrategyEditorMode>();

			foreach (var item in allowed)
			{
				// An argument of an unrelated type, such as a string, makes this cast throw.
				AllowedModes.Add((enumStrategyEditorMode)item);
			}
		}
	}

}
