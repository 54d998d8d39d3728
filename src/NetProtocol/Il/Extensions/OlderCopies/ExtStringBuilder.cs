/*
 * Appends one line of the readable trace, indented with one tab per stackDepth level.
 */
using System.Text;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtStringBuilder
	{
		public static void AppendLine(this StringBuilder sb, int stackDepth, string value)
		{
			for (int i = 0; i < stackDepth; i++)
			{
				sb.Append('\t');
			}
			sb.AppendLine(value);
		}
	}
}
