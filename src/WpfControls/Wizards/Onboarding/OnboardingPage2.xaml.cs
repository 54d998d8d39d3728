/*
 * Code-behind for the second onboarding page: it builds the page from its markup and starts a
 * process from the Tag text of a clicked hyperlink.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;

namespace WpfControls.Wizards.Onboarding
{
    /// <summary>
    /// Interaction logic for OnboardingPage2.xaml
    /// </summary>
    public partial class OnboardingPage2
    {
        public OnboardingPage2()
        {
            InitializeComponent();
        }

		private void Hyperlink_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(((Hyperlink)sender).Tag.ToString());
		}
	}
}
