/*
 * Empty abstract base; its protected constructor permits instances only through derived message
 * classes.
 */
namespace GUI
{
	public abstract class FormMessageBase
	{
		protected FormMessageBase()
		{
		}
	}
}
