/*
 * Exposes the page's embedded login control through ILoginPage so a hosting wizard can find it.
 */
using WpfControls.CustomControls.Login;

namespace WpfControls.Wizards.Onboarding;

/// <summary>
/// Interaction logic for OnboardingPage5.xaml
/// </summary>
public partial class OnboardingPage5 : ILoginPage
{
    public OnboardingPage5()
    {
        InitializeComponent();
    }

    public ILoginControl LoginControl => LoginCtrl;
}
