/*
 * Holds four flags choosing which sides of a border are drawn.
 */
namespace ChartEngines
{
	public class TorlafenBorderStyle
	{
		public bool Left;
		public bool Right;
		public bool Top;
		public bool Bottom;

		/// <summary>
		/// Arguments run left, top, right, bottom, unlike the field order.
		/// </summary>
		public TorlafenBorderStyle(bool left, bool top, bool right, bool bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public TorlafenBorderStyle()
		{
			Left = true;
			Right = true;
			Top = true;
			Bottom = true;
		}
	}

}
