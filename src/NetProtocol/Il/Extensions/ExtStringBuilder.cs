/*
 * Appends value as a line indented by stackDepth tabs; zero or less adds none.
 */
using System.Text;

namespace NetProtocol.Il.Extensions
{
	internal static class ExtStringBuilder
	{
		public static void AppendLine(this StringBuilder sb, int stackDepth, string value) 
		{
			for (var i = 0; i < stackDepth; i++)
				sb.Append('\t');
			sb.AppendLine(value);
		}
	}
}
