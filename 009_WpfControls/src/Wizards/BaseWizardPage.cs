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

			// A link without a Tag throws here, because tag is null before ToString is called.
			if (string.IsNullOrWhiteSpace(tag.ToString())) {
				return;
			}

			// The Tag string is passed to the shell, which opens it with its default handler.
			Process.Start(tag.ToString());
		}
	}
}
