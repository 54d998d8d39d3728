/*
 * Shows a borderless popup that stacks several text messages and drops each one after a configured
 * lifetime. AddMessage stores each text with a timestamp and posts a delayed ProcessMessage job to
 * PopupCompletitionManager, keyed by this window's handle number. The job removes the head message
 * only if its timestamp still matches, then either redraws the window or closes it. Hovering the
 * label puts a (0, "") marker at the head of the list, which blocks expiry and tells the
 * self-reposting ChangeOpacity loop to brighten the window. Leaving removes the marker and
 * restarts every message's lifetime. Clicking opens the linked news item, runs the optional
 * callback and closes the popup.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Core;
using DevExpress.XtraEditors.Controls;
using Core.Model.ClientMessages;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Managers;

namespace GUI
{
    /// <summary>
    /// Всплывающее сообщение
    /// </summary>
    public class PopupMessage : ADPopupForm
    {
        /// <summary>
        /// Raised by RefreshMessage after the height has been recomputed, so the handler passed to
        /// InitWindow can react to the new size.
        /// </summary>
        public event EventHandler ResizeEx;
        public Action NotificationClickAction { get; private set; }
		public string FormName;
        /// <summary>
        /// Queue of (timestamp, text) pairs shown top to bottom; a pair with key 0 and empty text
        /// at index 0 is the hover marker. Every access locks this list because the static job
        /// methods also read and change it.
        /// </summary>
        List<KeyValuePair<long, string>> _messages = new List<KeyValuePair<long, string>>();
        /// <summary>
        /// News id opened on click; a negative value means there is no news link, which turns off
        /// underlining and news opening.
        /// </summary>
        public int IDNews = -1;
        /// <summary>
        /// Handle number paired as the key with every action posted to PopupCompletitionManager,
        /// identifying this popup.
        /// </summary>
        public readonly int iHandle;
        /// <summary>
        /// Конструктор
        /// </summary>
        public PopupMessage()
        {
            InitializeComponent();

            Width = AppConfig.Appearance.PopupMessageWidth;
            Opacity = AppConfig.Appearance.PopupMessageOpacity;

            // Only the label is wired to the hover handlers, so hovering elsewhere in the window
            // neither pauses expiry nor brightens it.
            labelControl.MouseEnter += labelControl_MouseEnter;
            labelControl.MouseLeave += labelControl_MouseLeave;
            labelControl.MouseEnter += PopupMessage_MouseEnter;
            labelControl.MouseLeave += PopupMessage_MouseLeave;

            // Clicks are hooked on each direct child and on that child's first child; with the
            // designer layout these are the group control and the label inside it.
            foreach (Control ctrl in Controls)
            {
                ctrl.MouseClick += PopupMessage_MouseClick;
                if (ctrl.Controls.Count > 0)
                {
                    ctrl.Controls[0].MouseClick += PopupMessage_MouseClick;
                }
            }

            labelControl.Font = AppConfig.Appearance.MessagesPopupFont;
            if (!AppConfig.Appearance.MessagesPopupForeColor.IsEmpty)
            {
                labelControl.ForeColor = AppConfig.Appearance.MessagesPopupForeColor;
            }

            // Reading Handle creates the window handle at this point, before the popup is
            // registered, so iHandle holds a real value.
            iHandle = Handle.ToInt32();
            PopupCompletitionManager.Instance.RegisterPopup(this);
        }

        /// <summary>
        /// Stores a callback that PopupMessage_MouseClick runs before closing.
        /// </summary>
        public PopupMessage(Action notificationClickAction) : this()
        {
            NotificationClickAction = notificationClickAction;
        }
        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing) // Освобождение управляемых ресурсов 
            {
                // Undoes the constructor: unregisters from the manager and detaches the handlers
                // hooked there.
                PopupCompletitionManager.Instance.UnRegisterPopup(this);
            
                labelControl.MouseEnter -= labelControl_MouseEnter;
                labelControl.MouseLeave -= labelControl_MouseLeave;
                labelControl.MouseEnter -= PopupMessage_MouseEnter;
                labelControl.MouseLeave -= PopupMessage_MouseLeave;

                foreach (Control ctrl in Controls)
                {
                    ctrl.MouseClick -= PopupMessage_MouseClick;
                }

                if (_messages != null)
                {
                    _messages.Clear();
                    _messages = null;
                }

                if (components != null) { components.Dispose(); components = null; }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Покидание всплывающего сообщения мышкой
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PopupMessage_MouseLeave(object sender, EventArgs e)
        {
            lock (_messages)
            {
                // Only the hover marker at the head is removed. The remaining messages then get
                // new timestamps and new expiry jobs, so each is shown for a full
                // PopupMessageDuration again after the mouse leaves; jobs posted earlier carry the
                // old timestamps and return without effect in ProcessMessage.
                if (_messages.Count > 0 && _messages[0].Key == 0)
                {
                    if (_messages[0].Value == "")
                    {
                        _messages.RemoveAt(0);

                        for (int i = 0; i < _messages.Count; i++)
                        {
                            // Each message gets its own timestamp, captured by its closure, so
                            // ProcessMessage can match the job to its pair.
                            long ticks = PopupCompletitionManager.TimeStamp;
                            _messages[i] = new KeyValuePair<long, string>(ticks, _messages[i].Value);
                            PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(ticks, (long)AppConfig.Appearance.PopupMessageDuration, new KeyValuePair<int, Action<PopupMessage>>(iHandle, popup => ProcessMessage(popup, ticks))));
                        }
                    }
                }

                // Starts the opacity tick, if not yet running, so the window fades back toward
                // the configured opacity.
                if (!opacityTickStarted)
                {
                    opacityTickStarted = true;
                    PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(100, new KeyValuePair<int, Action<PopupMessage>>(iHandle, ChangeOpacity)));
                }
            }
        }
        /// <summary>
        /// Выделение всплывающего сообщения мышкой
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PopupMessage_MouseEnter(object sender, EventArgs e)
        {
            lock (_messages)
            {
                // While the marker sits at index 0, expiry jobs find key 0 instead of their own
                // timestamp and return, so nothing expires during a hover.
                _messages.Insert(0, new KeyValuePair<long, string>(0, ""));
                // Restarts the count that ChangeOpacity uses to delay fading after the mouse
                // leaves.
                enterTickCounter = 0;
                // Only one ChangeOpacity chain is started: the flag is set here or in
                // PopupMessage_MouseLeave and is not cleared.
                if (AppConfig.Appearance.PopupMessageOpacity <= 1 && !opacityTickStarted)
                {
                    opacityTickStarted = true;
                    PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(100, new KeyValuePair<int, Action<PopupMessage>>(iHandle, ChangeOpacity)));
                }
            }
        }
        /// <summary>
        /// Снятие выделения текста мышкой
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void labelControl_MouseLeave(object sender, EventArgs e)
        {
            // Restores the font saved by labelControl_MouseEnter, removing the underline.
            if (savedFont != null)
            {
                labelControl.Font = savedFont;
                savedFont = null;
            }
        }
        /// <summary>
        /// Кол-во меттов выделения сообщения
        /// </summary>
        int enterTickCounter = 0;
        /// <summary>
        /// Признак запущенной цепочки смены прозрачности
        /// </summary>
        bool opacityTickStarted;
        /// <summary>
        /// Оригинальный шрифт неокрашенного сообщения
        /// </summary>
        Font savedFont;
        /// <summary>
        /// Смена прозрачности окна
        /// </summary>
        /// <param name="popup"></param>
        static void ChangeOpacity(PopupMessage popup)
        {
            // Reposts itself as a job until the main form is closing or the popup is disposed.
            // Each pass moves opacity by 0.05: up while the hover marker is at the head, down
            // otherwise.
            double delta = -0.05;
            lock (popup._messages)
            {
                if (popup._messages.Count > 0 && popup._messages[0].Key == 0 && popup._messages[0].Value == "")
                {
                    delta = 0.05;
                }
                popup.enterTickCounter++;
                // Fading is held off until 30 passes have counted since the last mouse enter.
                // Example: if the mouse leaves after 12 passes, the next 17 passes (counter 13 to
                // 29) change nothing and fading starts when the counter reaches 30.
                if (delta < 0 && popup.enterTickCounter < 30)
                {
                    delta = 0;
                }
            }
			if (!MainForm.Instance.Closing && !popup.Disposing && !popup.IsDisposed)
			{
				try
				{
					// Fading stops once opacity is no longer above the configured
					// PopupMessageOpacity; brightening continues while opacity is at most 1.
					if (delta < 0 && popup.Opacity > AppConfig.Appearance.PopupMessageOpacity ||
						delta > 0 && popup.Opacity <= 1)
					{
						MainForm.ExecWithInvoke(() => popup.Opacity += delta);
					}
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("labelControl_MouseLeave", ex, "error");
				}
				// The repost sits inside the check, so the chain ends once the main form is
				// closing or the popup is disposed.
				PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(100, new KeyValuePair<int, Action<PopupMessage>>(popup.iHandle, ChangeOpacity)));
        }
        }
        /// <summary>
        /// Выделение клиентского сообщения мышкой
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void labelControl_MouseEnter(object sender, EventArgs e)
        {
            // Underlines only popups that link to a news item, keeping the original font for
            // labelControl_MouseLeave.
            if (IDNews >= 0)
            {
                savedFont = labelControl.Font;
                labelControl.Font = new Font(labelControl.Font, FontStyle.Underline);
            }
        }
        public void RefreshMessage()
        {
            UpdateText();

            if(ResizeEx != null)
            {
                ResizeEx.Invoke(this, new EventArgs());
            }
        }
        /// <summary>
        /// Обработка события щелчка мыши по окну всплывающего сообщения
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PopupMessage_MouseClick(object sender, MouseEventArgs e)
        {
            // Any button closes the popup; only a left click on a popup with a news id opens news.
            // If the body is already loaded it is shown at the click point at once; otherwise the
            // location and id are stored on PopupMessageController and NewsManager is asked for
            // the body.
            if (e.Button == MouseButtons.Left && IDNews >= 0)
            {
                Point popupLocation = PointToScreen(e.Location);
                var news = NewsManager.Instance[IDNews];
                if (news != null && news.BodyNews != null)
                {
                    NewsPopupControl.Instance.UpdateBody(popupLocation, news);
                }
                else
                {
                    PopupMessageController.Instance.PopupLocation = popupLocation;
                    PopupMessageController.Instance.WaitingForNews = IDNews;
                    NewsManager.Instance.RequestNewsBody(IDNews);
                }
            }

            // Runs for every click, after the news handling and before Close.
            NotificationClickAction?.Invoke();

            Close();
        }
        /// <summary>
        /// Обработка сообщения в очереди
        /// </summary>
        /// <param name="popup"></param>
        static void ProcessMessage(PopupMessage popup, long timeStamp = 0)
        {
            bool refreshText = false;
            lock (popup._messages)
            {
                // An empty list skips removal and falls through to closing the window.
                if (popup._messages.Count > 0) 
                {
                    // A job removes the head only if the head still carries its timestamp; jobs
                    // made stale by a hover restart, or blocked by the marker, return here.
                    // Example: with A(t1) and B(t2), job t1 removes A and redraws showing B; job
                    // t2 then removes B and, the list being empty, closes the window.
                    if (popup._messages[0].Key != timeStamp)
                        return;

                    popup._messages.RemoveAt(0);
                    
                    refreshText = popup._messages.Count > 0;
                }
            }
            if (refreshText)
            {
                if (!MainForm.Instance.Closing)
                {
                    MainForm.ExecWithInvoke(popup.RefreshMessage);
                }
                return;
            }
			try
			{
				MainForm.ExecWithInvoke(popup.Close);
			}
			catch(Exception ex)
			{
				LogFileManager.AddError("ProcessInactiveMessages", ex, "error");
			}
        }
        /// <summary>
        /// Инициализация окна
        /// </summary>
        /// <param name="messageGetter">Делегат получения картинки</param>
        internal void InitWindow(NewPopupMessage newMessage, Func<NewPopupMessage, ClientMessageOptions, Image> messageGetter, FormClosingEventHandler formClosing, EventHandler resizeEx, ClientMessageOptions messageOptions = null)
        {
            // Keeps the designer image so a null result from messageGetter leaves the default
            // caption image in place.
            var defaultImage = groupControl.CaptionImage;
            groupControl.Text = newMessage.DisplayName;
            FormName = newMessage.Name;
            groupControl.CaptionImage = messageGetter(newMessage, messageOptions) ?? defaultImage;
            IDNews = newMessage.IdNews;
            // Handlers are added rather than replaced, so each call attaches them once more.
            FormClosing += formClosing;
            ResizeEx += resizeEx;
        }
        /// <summary>
        /// Добавление сообщения
        /// </summary>
        /// <param name="text">Текст сообщения</param>
        public void AddMessage(string text)
        {
            lock (_messages)
            {
                // The expiry job captures this timestamp and runs after PopupMessageDuration;
                // because ProcessMessage only removes the head, messages leave oldest first.
                long ticks = PopupCompletitionManager.TimeStamp;
                _messages.Add(new KeyValuePair<long, string>(ticks, text));
                PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(ticks, (long)AppConfig.Appearance.PopupMessageDuration, new KeyValuePair<int, Action<PopupMessage>>(iHandle, popup => ProcessMessage(popup, ticks))));
            }
        }
        /// <summary>
        /// Обновление текста
        /// </summary>
        public void UpdateText()
        {
            // Messages are joined with a blank line between them; a separator is added only after
            // non-empty text, so the empty hover marker at the head adds nothing.
            string text = "";
            lock (_messages)
            {
                for (int i = 0; i < _messages.Count; i++)
                {
                    if (text.Length > 0)
                    {
                        text += Environment.NewLine + Environment.NewLine;
                    }
                    text += _messages[i].Value;
                }
            }
            labelControl.Text = text;
            // Height is the label's preferred height at its current width plus its top offset plus
            // 10; for example a label at Y 25 needing 52 pixels gives a window 87 pixels high.
            Height = labelControl.GetPreferredSize(new Size(labelControl.Width, AppConfig.Appearance.PopupMessageHeight)).Height + labelControl.Bounds.Y + 10;
        }
        /// <summary>
        /// Кол-во сообщений
        /// </summary>
        public int MessageCount { get { lock (_messages)  {return _messages.Count; } } }
        /// <summary>
        /// Порядок следования
        /// </summary>
        public int Order { get; set; }

        #region Windows Forms designer code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        // Панельки
        DevExpress.XtraEditors.LabelControl labelControl;
        internal GroupControl groupControl;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl = new DevExpress.XtraEditors.GroupControl();
            this.labelControl = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl
            // 
            this.groupControl.CaptionImage = ProjectResources.MessageGreen;
            this.groupControl.CaptionImagePadding = new System.Windows.Forms.Padding(-9, -3, 0, -3);
            this.groupControl.Controls.Add(this.labelControl);
            this.groupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl.Location = new System.Drawing.Point(0, 0);
            this.groupControl.Name = "groupControl";
            this.groupControl.Size = new System.Drawing.Size(300, 266);
            this.groupControl.TabIndex = 14;
            this.groupControl.Text = "Системное сообщение";
            // 
            // labelControl
            // 
            this.labelControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControl.Margin = new System.Windows.Forms.Padding(5, 25, 5, 0);
            this.labelControl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.labelControl.Location = new System.Drawing.Point(5, 25);
            this.labelControl.Name = "labelControl";
            this.labelControl.Size = new System.Drawing.Size(390, 13);
            this.labelControl.TabIndex = 4;
            this.labelControl.Text = "Сообщение";
            // 
            // PopupMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 266);
            this.Controls.Add(this.groupControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PopupMessage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PopupMessage";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
