using System.Drawing;
using Core;
using Core.Managers;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// The news pop-up a click on a news message asked for before the news body had arrived:
    /// where it was clicked and which news it waits for. When that body comes, the news pop-up
    /// shows it there.
    /// </summary>
    public class PopupMessageController
    {
        private static readonly PopupMessageController _instance = new PopupMessageController();

        private PopupMessageController()
        {
            WaitingForNews = -1;
            NewsManager.Instance.OnNewsBodyUpdate += NewsManager_OnNewsBodyUpdate;
        }

        public static PopupMessageController Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Screen point of the click.
        /// </summary>
        public Point PopupLocation { get; set; }

        /// <summary>
        /// The news whose body is awaited (-1: none).
        /// </summary>
        public int WaitingForNews { get; set; }

        private void NewsManager_OnNewsBodyUpdate(NewsEntity update)
        {
            if (update == null || update.IdNews != WaitingForNews)
                return;
            WaitingForNews = -1;
            var location = PopupLocation;
            MainForm.ExecWithInvoke(() => NewsPopupControl.Instance.UpdateBody(location, update));
        }
    }

    /// <summary>
    /// A pop-up message window's subject: its caption, its name, and the news it shows (-1:
    /// none).
    /// </summary>
    public class NewPopupMessage
    {
        public string DisplayName { get; set; }

        public string Name { get; set; }

        public int IdNews { get; set; } = -1;
    }
}
