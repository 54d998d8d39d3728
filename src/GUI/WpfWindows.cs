using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Core.Services;
using LordaRex;
using Unity;
using WpfControls;
using WpfControls.Wizards;
using WpfControls.Wizards.FirstSteps;
using WpfControls.Wizards.Idea;

namespace GUI
{
    /// <summary>
    /// The WPF windows the main menu opens (support chat, rating, the two wizards), each in a WPF
    /// Window owned by the main window. Kept apart from MainForm: a class that names WPF types in
    /// its fields does not load where WPF is missing (Mono), and MainForm must load there.
    /// </summary>
    internal static class WpfWindows
    {
        private static Window chatSupportWindow;

        /// <summary>
        /// One support chat window; its services run for the user while it is open.
        /// </summary>
        public static void ShowChatSupport(IUnityContainer container, IntPtr owner, string user)
        {
            if (chatSupportWindow != null)
            {
                chatSupportWindow.Activate();
                return;
            }

            var manager = container.Resolve<ChatSupportManager>();
            var view = container.Resolve<ChatSupportView>();
            chatSupportWindow = CreateWindow(view, "Онлайн-поддержка", owner, 420, 640);
            chatSupportWindow.Closed += (s, e) =>
            {
                manager.StopServices();
                chatSupportWindow = null;
            };
            manager.StartServices(user);
            chatSupportWindow.Show();
        }

        /// <summary>
        /// "Оценить Терминал": the rating, the chosen topics and the comment go to the usage
        /// statistics.
        /// </summary>
        public static void ShowFeedback(IntPtr owner)
        {
            var control = new FeedbackControl();
            var window = CreateWindow(control, "Оценить Терминал", owner, 480, 520);
            control.CloseButtonClick += (s, e) => window.Close();
            control.SendButtonClick += (s, e) =>
            {
                var dimensions = new Dictionary<int, string> { { 1, string.Join(",", e.Tags ?? new string[0]) } };
                TorlafenMetricaService.Instance.TrackEvent("Feedback", e.Rating.ToString(), e.Comment, dimensions);
                window.Close();
            };
            window.Show();
        }

        public static void ShowFirstSteps(IntPtr owner, Action openFeedback, Action openChat)
        {
            ShowWizard("Первые шаги", owner, new UserControl[]
            {
                new FirstStepsPage1(), new FirstStepsPage2(), new FirstStepsPage3(), new FirstStepsPage4(),
                new FirstStepsPage5(openFeedback, openChat)
            });
        }

        public static void ShowIdeas(IntPtr owner, Action openIdeas, Action openFeedback, Action openChat)
        {
            ShowWizard("Идеи и аналитика", owner, new UserControl[]
            {
                new IdeaPage1(), new IdeaPage2(openIdeas), new IdeaPage3(), new IdeaPage4(openFeedback, openChat)
            });
        }

        private static void ShowWizard(string title, IntPtr owner, UserControl[] pages)
        {
            var wizard = new WizardControl(pages);
            var window = CreateWindow(wizard, title, owner, 720, 560);
            wizard.CloseButtonClick += (s, e) => window.Close();
            window.Show();
        }

        private static Window CreateWindow(object content, string title, IntPtr owner, double width, double height)
        {
            var window = new Window
            {
                Title = title,
                Content = content,
                Width = width,
                Height = height,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            new WindowInteropHelper(window).Owner = owner;
            return window;
        }
    }
}
