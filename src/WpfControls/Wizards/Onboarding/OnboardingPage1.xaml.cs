using System.Windows;
using System.Windows.Controls;

namespace WpfControls.Wizards.Onboarding
{
    /// <summary>
    /// Interaction logic for OnboardingPage1.xaml
    /// </summary>
    public partial class OnboardingPage1
    {
        public OnboardingPage1()
        {
            // The page content is the layout in the XAML; there is no code-behind logic.
            InitializeComponent();
        }
    }
}
