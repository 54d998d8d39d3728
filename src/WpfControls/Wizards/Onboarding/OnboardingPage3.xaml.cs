using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;

namespace WpfControls.Wizards.Onboarding;

/// <summary>
/// Interaction logic for OnboardingPage3.xaml
/// </summary>
public partial class OnboardingPage3
{
    /// <summary>
    /// Hosts a single hyperlink whose Tag holds the address to open.
    /// </summary>
    public OnboardingPage3()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Opens the clicked hyperlink's Tag through the shell; a hyperlink without a Tag does
    /// nothing.
    /// </summary>
    private void Hyperlink_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as Hyperlink)?.Tag == null)
            return;
        Process.Start((sender as Hyperlink)!.Tag.ToString()!);
    }
}
