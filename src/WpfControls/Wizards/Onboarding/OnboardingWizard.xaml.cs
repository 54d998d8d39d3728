/*
 * Shows a caller-supplied array of pages one at a time, with Prev and Next navigation, a progress
 * indicator and page-specific buttons. Every page change goes through the CurrentPageNumber
 * setter, which updates button visibility, the shown page and the indicator together. The first
 * page that implements ILoginPage supplies LoginControl. Skip and Close both raise OnClose,
 * leaving the closing to the host.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WpfControls.CustomControls.Login;

namespace WpfControls.Wizards.Onboarding;

public partial class OnboardingWizard : UserControl
{
    private readonly UserControl[] _pages;
    private readonly WizardProgressControl _progressControl;
    /// <summary>
    /// Backing index of the shown page; change it only through CurrentPageNumber so that the
    /// buttons and the progress control stay in sync.
    /// </summary>
    private int _currentPageNumber;

    /// <summary>
    /// Login control of the first ILoginPage in the pages array, or null when no page implements
    /// it.
    /// </summary>
    public ILoginControl LoginControl;

    public OnboardingWizard(UserControl[] pages)
    {
        InitializeComponent();

        _pages = pages;
        _progressControl = new WizardProgressControl(_pages.Length);
        _progressControl.SetValue(Grid.RowProperty, 2);
        _progressControl.Margin = new Thickness(0, 0, 0, 32);
        _progressControl.HorizontalAlignment = HorizontalAlignment.Center;
        _progressControl.VerticalAlignment = VerticalAlignment.Bottom;
        MainGrid.Children.Add(_progressControl);

        // Runs the setter for the first page, so the array must be non-empty and the progress
        // control must already exist.
        CurrentPageNumber = 0;

        var loginPage = pages.OfType<ILoginPage>().FirstOrDefault();
        if (loginPage != null)
        {
            LoginControl = loginPage.LoginControl;
        }
    }

    public event Action OnClose;

    private int CurrentPageNumber
    {
        get => _currentPageNumber;
        set
        {
            // Assigned before SetupButtons runs, because that method reads CurrentPageNumber and
            // must see the new index.
            _currentPageNumber = value;
            SetupButtons();
            PageContent.Content = _pages[_currentPageNumber];
            _progressControl.CurrentIndex = value;
            // The last page gets no top margin and a smaller bottom margin; with five pages, index
            // 4 gets (0,0,0,24).
            _progressControl.Margin = CurrentPageNumber == _pages.Length - 1
                ? new Thickness(0, 0, 0, 24)
                : new Thickness(0, 28, 0, 32);
        }
    }

    private void SetupButtons()
    {
        // Hiding Prev on page 0 and Next on the last page keeps the index within 0 to Length-1.
        PrevButton.Visibility = CurrentPageNumber == 0 ? Visibility.Collapsed : Visibility.Visible;
        NextButton.Visibility = CurrentPageNumber == _pages.Length - 1 ? Visibility.Collapsed : Visibility.Visible;
        SkipButton.Visibility = CurrentPageNumber == 0 ? Visibility.Visible : Visibility.Collapsed;
        // These buttons are tied to fixed positions 1 and 2, so reordering the pages shows them on
        // different pages.
        OpenAccountButton.Visibility = CurrentPageNumber == 1 ? Visibility.Visible : Visibility.Collapsed;
        CreateCertificateButton.Visibility = CurrentPageNumber == 2 ? Visibility.Visible : Visibility.Collapsed;
        CloseButton.Visibility = CurrentPageNumber == _pages.Length - 1 ? Visibility.Visible : Visibility.Collapsed;
        EndButton.Visibility = CurrentPageNumber == _pages.Length - 1 ? Visibility.Visible : Visibility.Collapsed;
    }

    private void SkipButton_Click(object sender, RoutedEventArgs e)
    {
        OnClose?.Invoke();
    }

    private void NextButton_Click(object sender, RoutedEventArgs e)
    {
        CurrentPageNumber++;
    }

    private void PrevButton_MouseDown(object sender, MouseButtonEventArgs e)
    {
        CurrentPageNumber--;
    }

    private void OpenAccountButton_Click(object sender, RoutedEventArgs e)
    {
        System.Diagnostics.Process.Start("https://account.example/registration?channel=DTAD");
    }

    private void CreateCertificateButton_Click(object sender, RoutedEventArgs e)
    {
        System.Diagnostics.Process.Start("https://account.example/certificates");
    }

    private void CloseButton_MouseDown(object sender, MouseButtonEventArgs e)
    {
        OnClose?.Invoke();
    }
}
