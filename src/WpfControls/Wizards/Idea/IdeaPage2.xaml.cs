using System;

namespace WpfControls.Wizards.Idea;

/// <summary>
/// Interaction logic for IdeaPage2.xaml
/// </summary>
public partial class IdeaPage2
{
    /// <summary>
    /// The idea link runs the caller's action, so the host decides what it opens.
    /// </summary>
    public IdeaPage2(Action ideaLinkAction)
    {
        InitializeComponent();
        IdeaLink.Click += (s, e) => ideaLinkAction();
    }
}
