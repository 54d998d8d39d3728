using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WpfControls.Wizards
{
	/// <summary>
	/// Страница визарда
	/// </summary>
	public class BaseWizardPage : UserControl
	{
		public void Hyperlink_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			var tag = ((Hyperlink)sender).Tag;

			// A link without a Tag, or with a blank one, does nothing.
			if (tag == null || string.IsNullOrWhiteSpace(tag.ToString())) {
				return;
			}

			// The Tag string is passed to the shell, which opens it with its default handler.
			Process.Start(new ProcessStartInfo(tag.ToString()) { UseShellExecute = true });
		}
	}
}
