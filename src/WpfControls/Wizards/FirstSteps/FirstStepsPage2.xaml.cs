namespace WpfControls.Wizards.FirstSteps;

/// <summary>
/// Interaction logic for FirstStepsPage2.xaml
/// </summary>
public partial class FirstStepsPage2
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public FirstStepsPage2()
    {
        InitializeComponent();
    }
}
