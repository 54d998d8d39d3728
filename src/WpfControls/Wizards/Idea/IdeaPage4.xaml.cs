/*
 * Routes clicks on the page's feedback and chat links to the two actions the caller passes in.
 */
using System;

namespace WpfControls.Wizards.Idea;

/// <summary>
/// Interaction logic for IdeaPage4.xaml
/// </summary>
public partial class IdeaPage4
{
    public IdeaPage4(Action feedbackLinkAction, Action chatLinkAction)
    {
        InitializeComponent();
        FeedbackLink.Click += (s, e) => feedbackLinkAction();
        ChatLink.Click += (s, e) => chatLinkAction();
    }
}
