namespace WpfControls.Wizards.Onboarding;

/// <summary>
/// Interaction logic for OnboardingPage4.xaml
/// </summary>
public partial class OnboardingPage4
{
    /// <summary>
    /// Onboarding page with no code-behind logic.
    /// </summary>
    public OnboardingPage4()
    {
        InitializeComponent();
    }
}
