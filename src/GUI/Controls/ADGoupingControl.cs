/*
 * Links an object implementing IGrouppable to a DevExpress tab control, so that each value of the
 * chosen grouping gets its own tab, and offers a popup menu of check items for picking the
 * grouping. The constructor builds the menu from the subject's grouping parameters and cuts the
 * tab control down to its first page. The child controls of that first page are remembered and
 * moved onto whichever page is selected, so one set of controls serves every tab.
 * InitTabbedControl fills the pages from the subject's grouping values. Each page change then
 * reports the page's Tag to the subject twice, with false before the change and true after it, and
 * redraws the count image on each tab header. ActiveGrouping and ActiveGroupingValue are the state
 * that all these paths read and write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using DevExpress.XtraBars;
using DevExpress.XtraTab;

namespace GUI.Controls
{
    public class ADGoupingControl
    {
        /// <summary>
        /// The popup menu is created against this manager, and the manager is bound to the owner
        /// form.
        /// </summary>
        public BarManager Manager;
        public PopupMenu popupMenu;
        /// <summary>
        /// Assigned in InitFunctionality; the page and counter methods check it for null before
        /// calling it.
        /// </summary>
        private IGrouppable Subject;
        private object _activeGrouping;
        private object _activeGroupingValue;
        /// <summary>
        /// The controls found on page 0 at init time, moved together onto the selected page by
        /// SelectPage.
        /// </summary>
        private readonly List<Control> ListOfControls;
        private XtraTabControl TabbedControl;
        private Font _font;


        /// <summary>
        /// Layout for the counter text drawn into tab images: centred horizontally, top-aligned, on
        /// one line and not trimmed.
        /// </summary>
        public StringFormat formatCounter = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.NoWrap,
            Trimming = StringTrimming.None
        };

        /// <summary>
        /// Set while this class itself assigns Checked values, so GroupingCheckedChanged ignores
        /// the CheckedChanged events those assignments raise.
        /// </summary>
        private bool assignChecked;

        private object ActiveGrouping
            {
            get { return _activeGrouping; }
            set { _activeGrouping = value; }
        }

        private object ActiveGroupingValue
            {
            get { return _activeGroupingValue; }
            set { _activeGroupingValue = value; }
        }

        /// <summary>
        /// The constructor removes every other page, so index 0 is the page that first held the
        /// remembered controls.
        /// </summary>
        public XtraTabPage MainPage { get { return TabbedControl.TabPages[0]; } }

        public bool ShowEmptyPages
        {
            get { return _showEmptyPages; }
            set { _showEmptyPages = value; }
        }
        private bool _showEmptyPages = true;

        /// <summary>
        /// Never shown. Its font, colour and text are used only to measure (PreferredSize) and draw
        /// the counter images.
        /// </summary>
        private readonly Label testLabelTabs = new Label();

        /// <summary>
        /// Order matters here: popupMenu must exist before InitFunctionality adds items to it, and
        /// TabbedControl is only assigned inside InitFunctionality, so the page-trimming loop has
        /// to come after that call.
        /// </summary>
        public ADGoupingControl(IGrouppable subject, XtraTabControl tabbedControl, Form owner)
            {
            Manager = new BarManager();
            Manager.Form = owner;
            popupMenu = new PopupMenu(Manager);
            popupMenu.CloseUp += popupMenuGrouping_CloseUp;
            popupMenu.BeforePopup += popupMenuGrouping_BeforePopup;
            ListOfControls = new List<Control>();
            InitFunctionality(subject, tabbedControl);
            // Keeps only the first page; InitTabbedControl creates the other pages again when a
            // grouping is applied.
            while (TabbedControl.TabPages.Count > 1)
                {
                TabbedControl.TabPages.RemoveAt(1);
                }
            TabbedControl.ShowTabHeader =
                DevExpress.Utils.DefaultBoolean.True;
            TabbedControl.SelectedTabPage = MainPage;

            // The handlers are attached after MainPage is selected, so that first selection does
            // not reach them.
            TabbedControl.SelectedPageChanging += TabbedControl_SelectedPageChanging;
            TabbedControl.SelectedPageChanged += TabbedControl_SelectedPageChanged;
            TabbedControl.PageImagePosition = TabPageImagePosition.Near;
        }

        public Font Font
        {
            get { return _font; }
            // Applies the font to the tab headers and to the measuring label, so the counters use
            // the same font.
            set { _font = value;
                TabbedControl.AppearancePage.Header.Font = value;
                testLabelTabs.Font = value;
                }
        }


        /// <summary>
        /// Records the controls currently on page 0 and adds one check item per grouping parameter,
        /// with the key as caption and the value as Tag. SortedList enumerates in key order, so the
        /// items appear sorted by caption.
        /// </summary>
        public void InitFunctionality(IGrouppable subject, XtraTabControl tabbedControl)
            {
            Subject = subject;
            TabbedControl = tabbedControl;
            ListOfControls.Clear();
            foreach (Control c in TabbedControl.TabPages[0].Controls)
                {
                ListOfControls.Add(c);
                }
            SortedList<string, object> groupingParameters = subject.GetGroupingParameters();
            foreach (var pair in groupingParameters)
                {
                AddMenuItem(pair.Key, pair.Value);
                }
            }


        private void popupMenuGrouping_CloseUp(object sender, EventArgs e)
            {
            // Runs on every close of the menu and passes the last checked grouping, even when it
            // has not changed.
            Subject.SelectGroupingParameter(ActiveGrouping);
            }

        void popupMenuGrouping_BeforePopup(object sender, CancelEventArgs e)
            {
            // Checks the item that matches the subject's current grouping before the menu opens;
            // the flag stops GroupingCheckedChanged from reacting to that.
            assignChecked = true;
            var grouping = Subject.GetActiveGrouping();
            SelectMenuItem(grouping);
            assignChecked = false;
            }

        /// <summary>
        /// Makes the check items act like radio buttons: only the item whose Tag equals selected
        /// stays checked, and a null selected matches an item whose Tag is null. If nothing
        /// matches, all items are unchecked and ActiveGrouping keeps its old value.
        /// </summary>
        private void SelectMenuItem(object selected)
            {
            foreach (BarItemLink link in popupMenu.ItemLinks)
                {
                BarCheckItem barItem = link.Item as BarCheckItem;
                barItem.Checked = ((selected == null && barItem.Tag == null)
                        || (selected != null && selected.Equals(barItem.Tag)));
                if (barItem.Checked)
                    {
                    ActiveGrouping = barItem.Tag;
                    }
                }
            }

        private void GroupingCheckedChanged(object sender, ItemClickEventArgs e)
            {
            // SelectMenuItem sets Checked on every item, which raises this handler again; the flag
            // turns those nested calls into no-ops.
            if (assignChecked)
                {
                return;
                }
            assignChecked = true;
            BarCheckItem barItem = e.Item as BarCheckItem;
            // Unchecks all the other items and makes the clicked item's Tag the ActiveGrouping.
            SelectMenuItem(barItem.Tag);
            assignChecked = false;
            }

        private BarCheckItem AddMenuItem(string text, object value)
            {
            BarCheckItem barItem = new BarCheckItem();
            barItem.Caption = text;
            barItem.Tag = value;
            barItem.CheckedChanged += GroupingCheckedChanged;

            popupMenu.ItemLinks.Add(barItem);
            return barItem;
            }


        /// <summary>
        /// Rebuilds the tabs for a grouping. For example, values {"A":1, "B":2} with value 2 turn
        /// page 0 into "A" (Tag 1) and page 1 into "B" (Tag 2), and page 1 is selected. Page 0 is
        /// reused for the first value, and any leftover pages stay hidden.
        /// </summary>
        public void InitTabbedControl(object grouping, object value)
            {
            var res = false;
            try
                {
                if (Subject == null || TabbedControl.TabPages.Count <= 0)
                    return;
                // Selects page 0 and moves the controls back onto it before the pages are
                // rewritten.
                TabbedControl.SelectedTabPage = TabbedControl.TabPages[0];
                SelectPage(TabbedControl.TabPages[0]);
                ActiveGrouping = grouping;
                ActiveGroupingValue = value;
                // A null grouping leaves the pages as they are, and the header is shown again
                // below.
                if (grouping != null)
                    {
                    for (int i = 1; i < TabbedControl.TabPages.Count; i++)
                        {
                        TabbedControl.TabPages[i].PageVisible = false;
                        }
                    var groupingValues = Subject.GetGroupingValues(grouping);
                    if (groupingValues != null && groupingValues.Count > 0)
                        {
                        int j = 0;
                        var selectedPage = TabbedControl.TabPages[0];
                        foreach (var pair in groupingValues)
                            {
                            XtraTabPage page;
                            // Reuses the page already at index j if there is one, otherwise adds a
                            // new page.
                            if (TabbedControl.TabPages.Count > j)
                                {
                                page = TabbedControl.TabPages[j];
                                }
                            else
                                {
                                page = new DevExpress.XtraTab.XtraTabPage();
                                TabbedControl.TabPages.Add(page);
                                }
                            page.Text = pair.Key;
                            page.Tag = pair.Value;
                            page.PageVisible = true;

                            // The Tag is compared with Equals, so an equal value held in another
                            // instance also matches.
                            if (value != null && value.Equals(TabbedControl.TabPages[j].Tag))
                                {
                                selectedPage = TabbedControl.TabPages[j];
                                }

                            TabbedControl.TabPages[j].ImagePadding = new System.Windows.Forms.Padding(5, 0, 0, 0);
                            j++;
                            }
                        // The tab header is hidden once value pages exist; res stops the block
                        // below from showing it again.
                        TabbedControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
                        res = true;
                        // selectedPage starts as page 0, so it is never null here. The direct
                        // calls notify the subject and move the controls whether or not setting
                        // SelectedTabPage raised the page events.
                        if (selectedPage != null)
                            {
                            TabbedControl.SelectedTabPage = selectedPage;
                            ChangingPage(selectedPage);
                            ChangedPage(selectedPage);
                            }
                        }
                    }
                // Reached when there is no grouping or the subject returned no values; the header
                // is shown again.
                if (!res)
                    {
                    TabbedControl.ShowTabHeader =
                        DevExpress.Utils.DefaultBoolean.True;
                    }
                }
            catch (Exception e)
                {
                // Exceptions are logged and not rethrown, so callers carry on after a failure.
                LogFileManager.AddError("InitTabbedControl", e, "error");
                }
            }


        /// <summary>
        /// Includes hidden pages, because the loop goes over every page in the collection.
        /// </summary>
        public void UpdatePageCounters()
            {
            foreach (XtraTabPage page in TabbedControl.TabPages)
                {
                ModifyPageCouter(page);
                }
            }

        /// <summary>
        /// Draws "(n)" as the page image, where n is the subject's count for the active grouping
        /// and this page's Tag (count 7 gives "(7)"). The bitmap is the label's preferred size,
        /// filled with a lighter grey when the page is selected and a darker grey otherwise. The
        /// previous image is disposed before it is replaced.
        /// </summary>
        public void ModifyPageCouter(XtraTabPage page)
            {
            if (Subject != null)
                {
                var val = page.Tag;
                int count = Subject.GetCount4GroupingValue(ActiveGrouping, val);
                testLabelTabs.Text = string.Format("({0})", count);
                var size = testLabelTabs.PreferredSize;
                var image = ADUtils.CreateBitmap(size.Width, size.Height);
                Graphics g = Graphics.FromImage(image);
                Color color;
                if (TabbedControl.SelectedTabPage == page)
                    {
                    color = Color.FromArgb(98, 98, 98);
                    }
                else
                    {
                    color = Color.FromArgb(45, 45, 45);
                    }
                var rect = new Rectangle(0, 0,
                    size.Width,
                    size.Height);
                using (var backBrush = new SolidBrush(color))
                    {
                        g.FillRectangle(backBrush, rect);
                    }
                using (var myBrush = new SolidBrush(testLabelTabs.ForeColor))
                    {
                        g.DrawString(testLabelTabs.Text, testLabelTabs.Font, myBrush, rect, formatCounter);
                    }
                g.Dispose();
                if (page.Image != null)
                    {
                    page.Image.Dispose();
                    }
                page.Image = image;
                }
            }


        /// <summary>
        /// Setting Parent moves each remembered control onto the given page.
        /// </summary>
        public void SelectPage(XtraTabPage page)
            {
            foreach (Control c in ListOfControls)
                {
                c.Parent = page;
                }
            }

        /// <summary>
        /// Runs before the selection changes. It stores the incoming page's Tag, or null, as
        /// ActiveGroupingValue and notifies the subject with false.
        /// </summary>
        void ChangingPage(IXtraTabPage page)
            {
            if (page != null)
                {
                ActiveGroupingValue = (page as DevExpress.XtraTab.XtraTabPage).Tag;
                }
            else
                {
                ActiveGroupingValue = null;
                }
            if (Subject != null)
                {
                Subject.GroupingValueChanging(ActiveGrouping, ActiveGroupingValue, false);
                }
            }

        private void TabbedControl_SelectedPageChanging(object sender, TabPageChangingEventArgs e)
            {
            ChangingPage(e.Page);
            }

        /// <summary>
        /// Runs after the change. It redraws all counters so the selected-page background follows
        /// the new selection, notifies the subject with true, and then moves the controls.
        /// </summary>
        void ChangedPage(XtraTabPage page)
            {
            UpdatePageCounters();
            if (Subject != null)
                {
                Subject.GroupingValueChanging(ActiveGrouping, ActiveGroupingValue, true);
                }
            if (page!=null)
                {
                SelectPage(page);
                }
            
            }
        private void TabbedControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
            {
            ChangedPage(e.Page);
            }

        public void ShowMenu(System.Drawing.Point where)
            {
            popupMenu.ShowPopup(where);
            }



        /// <summary>
        /// Applies header and counter font sizes and colours; a new Font is created only when the
        /// Height check differs. It then rebuilds the pages for the current grouping and value and
        /// redraws the counters with the new settings.
        /// </summary>
        public void Refresh(int height, Color color, int counterheight, Color countercolor)
            {
            if (TabbedControl.AppearancePage.Header.Font.Height != height)
                {
                TabbedControl.AppearancePage.Header.Font = new Font(
                    TabbedControl.AppearancePage.Header.Font.FontFamily, height);
                }
            TabbedControl.AppearancePage.Header.ForeColor = color;
            if (testLabelTabs.Font.Height != counterheight)
                {
                testLabelTabs.Font = new Font(testLabelTabs.Font.FontFamily, counterheight);
                }
            testLabelTabs.ForeColor = countercolor;
            InitTabbedControl(ActiveGrouping, ActiveGroupingValue);
            UpdatePageCounters();
            }
        }
}
