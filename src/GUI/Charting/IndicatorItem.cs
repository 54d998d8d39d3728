/*
 * Wraps a toolbar action as an indicator entry. The constructor looks up the action's attribute
 * once, and ToString shows that attribute's FullName in lists.
 */
using System;

using TA;

namespace GUI.Charting
{
	public class IndicatorItem
	{
		private TA.IndicatorsList IndicatorType;
		private ToolbarActionAttribute Attribute;
		public IndicatorItem(ToolBarActionAndData action)
		{
			Attribute = GUIObjectPropertiesControl.GetToolBarActionAttribute(action.Action);
			this.IndicatorType = (TA.IndicatorsList)action.Action;
		}
		public override string ToString() 
		{
			return Attribute.FullName;
		}
	}
}
