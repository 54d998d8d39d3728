/*
 * Hosts one trading or analysis control in a window that a workspace page manages, and chooses
 * that control from a FormType. The parameterless constructor builds nothing; a second step,
 * BaseFormCreator, creates the designer parts, the hosted control, the caption buttons and the
 * global subscriptions, and it must run before the form is used. Caption drawing, buttons and
 * tooltips go through an ADFormPainter, and the caption members fall back to defaults or do
 * nothing with any other painter. Forms share a colour link group, and changes of instrument,
 * order, account, object or grid group are pushed to forms on the selected and floating pages that
 * are in the same group. A form that closes on deactivate acts as a popup on the floating page
 * until AttachForm pins it to the selected page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;
using DevExpress.Skins.XtraForm;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using GUI.BaseFormControls;
using GUI.Charting;
using GUI.Helpers;
using GUI.Services;
using GUI.MAT;
using GUI.Views;
using GUI.Views.Controls;
using MTS;
using Core.DataAggregation;
using Core;
using Core.Enums.MetricaEnums;
using Core.Helpers;
using Core.Model.InvestIdea;

namespace GUI
{

    /// <summary>
    /// Nearly every caption-related member here checks whether FormPainter is an ADFormPainter
    /// before casting, so with another painter those members return null or defaults, or do
    /// nothing. GetFormCaptionBounds is the exception and casts without checking.
    /// </summary>
    public class BaseForm : ADForm
    {
        private static readonly IntPtr HWND_BOTTOM = new IntPtr(1);

        /// <summary>
        /// InstrumentSelected leaves out forms of these types when the chosen instrument is
        /// forbidden for trading, and every other linked form still receives the instrument. A
        /// permitted instrument reaches all linked forms, whatever their type.
        /// </summary>
        private static readonly HashSet<FormType> FormsNotAllowedForForbiddenSecurities = new HashSet<FormType>()
            {
                FormType.NewOrder, FormType.Chart, FormType.EquityChart, FormType.Queue, FormType.QueueSimple, FormType.TimeAndSales
            };

        /// <summary>
        /// This is the Win32 window-message import. The public SendMessage(FormMessageBase, bool)
        /// further down is a separate overload that routes in-app messages between forms and has
        /// nothing to do with window messages.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// None means unlinked, and the three colours are the groups. The same enum serves both the
        /// instrument link (LinkGroup) and the account link (LinkGroupAccount), and BaseFormCreator
        /// stores these values in the menu items' Tag so that the click handlers can cast them
        /// back.
        /// </summary>
        public enum LinkGroupEnum
        {
            None = 0,
            Red = 1,
            Green = 2,
            Blue = 3,
        }

        /// <summary>
        /// Scope marker used in using blocks around resizing and control insertion, and NoBestFit
        /// is true while an instance is live. Nesting is not counted: disposing any instance sets
        /// the owner's state back to null even if another scope is still open.
        /// </summary>
        internal class TemporalState : IDisposable
        {
            private readonly BaseForm _owner;

            public TemporalState(BaseForm owner)
            {
                _owner = owner;
                // Constructing the object is enough to switch NoBestFit on; no separate call is
                // needed.
                _owner._tempState = this;
            }

            public void Dispose()
            {
                // This sets the owner's state to null unconditionally and does not restore any
                // instance that was set before it.
                _owner._tempState = null;
            }
        }

        private TemporalState _tempState;

        /// <summary>
        /// True only inside a TemporalState scope, which covers the initial sizing in
        /// BaseFormCreator and the layout changes in DoHideFormCaption and
        /// panelHideCaption_MouseClick.
        /// </summary>
        public bool NoBestFit
        {
            get { return _tempState != null; }
        }

        #region Button
        /// <summary>
        /// Raised through painter_OnDrawOnButton. The subscriber's out value goes back to the
        /// painter, and with no subscriber the painter gets true.
        /// </summary>
        public event DrawOnButton OnDrawOnButton;
        #endregion

        #region Menu

        public readonly ExtraBarManager BorderlessBarManager = new ExtraBarManager();

        /// <summary>
        /// Exposed through PopupControls, SystemButtons and CustomButtons. This class only reads
        /// the button lists, in lookups, RecalcMinimumSize and GetVisibleActions, and never adds to
        /// them itself.
        /// </summary>
        private readonly List<PopupControlContainer> _popups = new List<PopupControlContainer>();

        private readonly List<ADCaptionButton> _systemButtons = new List<ADCaptionButton>();
        private IList<ADCaptionButton> _customButtons = new List<ADCaptionButton>();

        /// <summary>
        /// Holds the hosted control once BaseFormCreator has placed it. A control is inserted only
        /// while this list is empty, AddStandardSystemButtons returns early while it is empty, and
        /// Dispose clears it.
        /// </summary>
        public readonly List<ADControl> ControlsCollection = new List<ADControl>();

        public BarManager AvailableBarManager
        {
            get { return barManager1; }
        }

        public Font SmallerCaptionFont
        {
            get { return GetSmallerCaptionFont(); }
        }

        /// <summary>
        /// Without an ADFormPainter this returns the normal configured caption font, not a smaller
        /// one, so callers get the same font as from CaptionFont.
        /// </summary>
        private Font GetSmallerCaptionFont()
        {
            return FormPainter is ADFormPainter
                       ? ((ADFormPainter) FormPainter).SmallerCaptionFont
                       : Core.AppConfig.Appearance.CaptionFont;
        }

        public Font CaptionFont
        {
            get { return GetCaptionFont(); }
        }

        private Font GetCaptionFont()
        {
            return FormPainter is ADFormPainter ? ((ADFormPainter) FormPainter).CaptionFont : Core.AppConfig.Appearance.CaptionFont;
        }

        public Brush CaptionFontBrush
        {
            get { return GetCaptionFontBrush(); }
        }

        /// <summary>
        /// Returns null when the painter is not an ADFormPainter, and so does GetCaptionPen below,
        /// so code that draws with either needs its own fallback.
        /// </summary>
        private Brush GetCaptionFontBrush()
        {
            return FormPainter is ADFormPainter ? ((ADFormPainter) FormPainter).CaptionFontBrush : null;
        }

        public Pen CaptionPen
        {
            get { return GetCaptionPen(); }
        }

        private Pen GetCaptionPen()
        {
            return FormPainter is ADFormPainter ? ((ADFormPainter) FormPainter).CaptionPen : null;
        }

        public IList<PopupControlContainer> PopupControls
        {
            get { return _popups; }
        }

        public IList<ADCaptionButton> SystemButtons
        {
            get { return _systemButtons; }
        }

        public IList<ADCaptionButton> CustomButtons
        {
            get { return _customButtons; }
        }
        #endregion

        #region LinkedValues
        /// <summary>
        /// Raised only by the SelectedAccount setter, and only when the value really changes, which
        /// includes a change to null.
        /// </summary>
        public event EventHandler SelectedAccountChanged;

        /// <summary>
        /// Persisted mirror of SelectedAccount. Setting either one sets the other, and the
        /// inequality checks on both sides stop the two setters from calling each other without
        /// end.
        /// </summary>
        private string _codeSubAccount;
        [SaveInConfig]
        [GUI.NotSaveInTemplate]
        public string codeSubAccount
        {
            get { return _codeSubAccount; }
            set { SetCodeSubAccount(value); }
        }
        private string _codeSubAccountOrigin;
        [SaveInConfig]
        [GUI.NotSaveInTemplate]
        public string codeSubAccountOrigin
        {
            get { return _codeSubAccountOrigin; }
            set { SetCodeSubAccountOrigin(value); }
        }

        /// <summary>
        /// Trace: both values hold "B" and codeSubAccount is set to "A". This stores "A",
        /// SelectedAccount stores "A" and calls back here, the values now match so the call stops,
        /// and SelectedAccountChanged fires once.
        /// </summary>
        private void SetCodeSubAccount(string value)
        {
            if (_codeSubAccount != value)
            {
                _codeSubAccount = value;
                SelectedAccount = value;
            }
        }
        private void SetCodeSubAccountOrigin(string value)
        {
            if (_codeSubAccountOrigin != value)
            {
                _codeSubAccountOrigin = value;
                SelectedAccountOrigin = value;
            }
        }

        private string selectedAccount;
        public string SelectedAccount
        {
            get { return selectedAccount; }

            set
            {
                // A null value is stored and announced but not copied into codeSubAccount, so the
                // persisted code keeps the last non-null account.
                if (selectedAccount != value)
                {
                    selectedAccount = value;
                    if (value != null)
                        codeSubAccount = value;
                    if (SelectedAccountChanged != null)
                        SelectedAccountChanged(this, new EventArgs());
                }
            }
        }



        private int subAccountId;

        /// <summary>
        /// Write-only. It writes both account codes straight into the backing fields and skips the
        /// setters, so SelectedAccountChanged does not fire and codeSubAccount and
        /// codeSubAccountOrigin keep their old values.
        /// </summary>
        public int SubAccountId
        {
            set
            {
                selectedAccount = DataStorageSharedHelper.GetCodeBySubAccountId(value);
                // The call with false supplies the value stored as the origin code. The same pair
                // of lookups appears in SubAccountSelected.
                selectedAccountOrigin = DataStorageSharedHelper.GetCodeBySubAccountId(value, false);
                subAccountId = value;
            }
        }

        private string selectedAccountOrigin;
        public string SelectedAccountOrigin
        {
            get { return selectedAccountOrigin; }

            set
            {
                // Unlike SelectedAccount, null is ignored here and no event exists for this value.
                // The mirror with codeSubAccountOrigin stops its recursion the same way as the
                // SelectedAccount pair.
                if (selectedAccountOrigin != value && value != null)
                {
                    selectedAccountOrigin = value;
                    codeSubAccountOrigin = value;
                }
            }
        }

        private LinkGroupEnum _linkGroupAccount;

        /// <summary>
        /// Chosen from popupMenuLinkAccount. In this class it only sets the check marks of that
        /// menu and triggers a caption redraw; SubAccountSelected broadcasts by LinkGroup, not by
        /// this value.
        /// </summary>
        [SaveInConfig]
        public LinkGroupEnum LinkGroupAccount
        {
            get { return _linkGroupAccount; }
            set
            {
                if (_linkGroupAccount != value)
                {
                    _linkGroupAccount = value;
                    if (FormPainter is ADFormPainter)
                        ((ADFormPainter)FormPainter).RedrawButtonsPublic();
                }
            }
        }

        /// <summary>
        /// pt goes to ShowPopup unchanged, so it must already be in screen coordinates, as
        /// OnChangeLinkButtonClick computes for the instrument link menu.
        /// </summary>
        public void ShowMenuLinkAccount(Point pt)
        {

            popupMenuLinkAccount.ShowPopup(pt);
        }

        public void ShowMenuAccounts(Point pt)
        {

            popupMenuAccounts.ShowPopup(pt);
        }

        /// <summary>
        /// With an ADFormPainter the caption buttons are redrawn. With another painter only the
        /// hidden-caption strip is repainted, and only if it is showing.
        /// </summary>
        public void RedrawButtonsPublic()
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).RedrawButtonsPublic();
            else if (panelHideCaption.Visible)
                panelHideCaption.Refresh();
        }

        /// <summary>
        /// Returns the first custom button whose action matches, or null. Unlike GetButtonByAction
        /// it does not skip buttons whose Action is null.
        /// </summary>
        public ADCaptionButton GetADCaptionButton(ToolBarAction action)
        {
            return _customButtons.FirstOrDefault(b => b.Action.Action == action);
        }


        private LinkGroupEnum linkGroup;

        /// <summary>
        /// Instrument link group. Every broadcast in the link region checks this field on both the
        /// sender and the receiver, and changing it swaps the caption icon and redraws the buttons.
        /// </summary>
        [SaveInConfig]
        public LinkGroupEnum LinkGroup
        {
            get { return linkGroup; }
            set
            {
                if (linkGroup != value)
                {
                    linkGroup = value;
                    // Picks the caption link image for the new group, and None clears it. A value
                    // outside the four enum members leaves the previous image in place.
                    switch (linkGroup)
                    {
                        case LinkGroupEnum.None:
                            LinkImage = null;
                            break;
                        case LinkGroupEnum.Red:
                            LinkImage = ProjectResources.LinkButtonRed;
                            break;
                        case LinkGroupEnum.Green:
                            LinkImage = ProjectResources.LinkButtonGreen;
                            break;
                        case LinkGroupEnum.Blue:
                            LinkImage = ProjectResources.LinkButtonBlue;
                            break;
                    }
                    if (FormPainter is ADFormPainter)
                        ((ADFormPainter)FormPainter).RedrawButtonsPublic();
                }
            }
        }

        public Image LinkImage { get; set; }

        #endregion
        #region Базовые свойства класса
        /*  При конструировании BaseForm необходимо использовать следующую пару методов 
         *      1. конструктор
         *      2. BaseFormCreator
         *  В BaseFormCreator необходимо все методы которые имеют обработчики (кроме те которые нужны для отображения окна)
         *  при использовании поля Control обращаться к нему через поле GridControl
         */
        #region FormType
        private FormType _type;

        /// <summary>
        /// Setting the type also sets the painter's indent: 0 for Chart and 36 for every other
        /// type. CreateFormBorderPainter applies the same rule when it builds the painter.
        /// </summary>
        public FormType Type
        {
            get { return _type; }
            set { SetType(value); }
        }

        private void SetType(FormType value)
        {
            _type = value;
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).IndentFromSystem = Type == FormType.Chart ? 0 : 36;
        }
        #endregion

        #region SaveConfig
        /// <summary>
        /// A new GUID for each instance. It is saved with the layout, and BaseForm_GotFocus stores
        /// it in ParentPage.LastFocusedForm to identify this window on its page.
        /// </summary>
        [SaveInConfig] public readonly string FormName = Guid.NewGuid().ToString();

        /// <summary>
        /// Null until it is set. Changing it rebuilds StatusPanelFont from this family at the
        /// current SatusPanelFontSize.
        /// </summary>
        private string mainFont = null;

        [SaveInConfig]
        public string MainFont
        {
            get
            {
                return mainFont;
            }
            set
            {
                if (mainFont != value)
                {
                    mainFont = value;
                    // Each change creates a new Font. With the default size, a new family gives an
                    // 8.25-point status font.
                    StatusPanelFont = new Font(mainFont, (float)SatusPanelFontSize);
                }
            }
        }

        private double satusPanelFontSize = 8.25;

        [SaveInConfig]
        public double SatusPanelFontSize
        {
            get
            {
                return satusPanelFontSize;
            }
            set
            {
                // The block runs for every positive value, even one that has not changed, and for
                // any changed value. Each run rebuilds StatusPanelFont from MainFont at the new
                // size.
                if (value > 0 || satusPanelFontSize != value)
                {
                    satusPanelFontSize = value;
                    StatusPanelFont = new Font(MainFont, (float)satusPanelFontSize);
                }
            }
        }

        private bool hideFormCaption;

        /// <summary>
        /// The window is being dragged by its hidden-caption strip.
        /// </summary>
        private bool FormMoving;

        /// <summary>
        /// Persisted. DoHideFormCaption and panelHideCaption_MouseClick switch it, and
        /// BaseForm_panelHideShown reads it on first show.
        /// </summary>
        [SaveInConfig]
        public bool HideFormCaption
        {
            get
            {
                // Also true when the border was removed some other way, so a form whose
                // FormBorderStyle is None counts as captionless even if the flag is false.
                return hideFormCaption || (FormBorderStyle == FormBorderStyle.None);
            }
            set
            {
                if (hideFormCaption != value)
                {
                    hideFormCaption = value;
                    // Only two states are used: no border, or a sizable one. A NewOrder form
                    // starts with a FixedDialog border, so hiding and then showing its caption
                    // leaves it with a Sizable border.
                    FormBorderStyle = hideFormCaption ? FormBorderStyle.None : FormBorderStyle.Sizable;
                }
            }
        }
        #endregion

        #region графика 

        /// <summary>
        /// Writing this public field directly skips VisibleExChanged, so use the property instead.
        /// </summary>
        public bool visibleEx;

        public event EventHandler VisibleExChanged;

        /// <summary>
        /// Logical visibility, kept apart from Visible. HideEx, ShowEx and BaseForm_VisibleChanged
        /// set it, and OnHotkeyAction, BringToFrontNoActive and GetWindowState decide by it. The
        /// event is raised with null arguments.
        /// </summary>
        public bool VisibleEx
        {
            get { return visibleEx; }
            set
            {
                if (visibleEx != value)
                {
                    visibleEx = value;
                    if (VisibleExChanged != null)
                        VisibleExChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Persisted flag, true by default. BaseFormCreator sets it to false for most grid and
        /// chart types.
        /// </summary>
        [SaveInConfig]
        public bool StatusPanelVisible
        {
            get { return statusPanelVisible; }
            set
            {
                if (statusPanelVisible != value)
                {
                    statusPanelVisible = value;
                    StatusPanel.Visible = false;
                }
            }
        }

        private bool statusPanelVisible = true;

        /// <summary>
        /// Assigning a different font raises StatusPanel.FontChanged. Once BaseFormCreator has
        /// subscribed at its end, StatusPanel_FontChanged resizes the panel and its children to
        /// match.
        /// </summary>
        public Font StatusPanelFont
        {
            get { return StatusPanel.Font; }
            set { StatusPanel.Font = value; }
        }

        /// <summary>
        /// Reads and writes only the header font of the first column in the grid's main view.
        /// Precondition: GridControl is set and its MainView is a BandedGridView with at least one
        /// column.
        /// </summary>
        public Font ColumnsHeadersFont
        {
            get { return (GridControl.MainView as BandedGridView).Columns[0].AppearanceHeader.Font; }
            set { (GridControl.MainView as BandedGridView).Columns[0].AppearanceHeader.Font = value; }
        }

        #endregion
        #endregion
        #region Filter

        /// <summary>
        /// Raised with the previous filter, which may be null. By then the new filter is already
        /// stored, so handlers can read it through Filter.
        /// </summary>
        public event FilterChangedEvent FilterChanged;
        private Filter filter = null;
        public Filter Filter
        {
            get
            {
                return GetFilter();
            }

            set
            {
                // Fires only when the new value differs from the old one by the != operator, and
                // the new value is stored before the event runs.
                if (value != filter)
                {
                    Filter oldFilter = filter;
                    filter = value;
                    if (FilterChanged != null)
                        FilterChanged(oldFilter);
                }
            }
        }

        private Filter GetFilter()
        {
            return filter;
        }


        /// <summary>
        /// Fallback storage only. When the hosted control implements IControlWithFilter,
        /// GetMainSecurity returns the control's value instead.
        /// </summary>
        private int _mainSecurityID;

        public event MainSecurityChangedHandler MainSecurityChanged;

        public int MainSecurity
        {
            get
            {
                return GetMainSecurity();
            }
            set
            {
                SetMainSecurity(value);
            }
        }
        /// <summary>
        /// Stores the value locally, passes it with force to the control if the control implements
        /// IControlWithFilter, and then raises MainSecurityChanged. The event fires even when the
        /// value has not changed.
        /// </summary>
        public void SetMainSecurity(int value, bool force = true)
        {
            _mainSecurityID = value;

            if (control is IControlWithFilter)
                (control as IControlWithFilter).SetMainSecurity(value, force);

            if (MainSecurityChanged != null)
                MainSecurityChanged(this, value);
        }
        private int GetMainSecurity()
        {
            return control is IControlWithFilter ? ((IControlWithFilter)control).GetMainSecurity() : _mainSecurityID;
        }
        #endregion

        #region Caption
        /// <summary>
        /// The control may supply its own title. With no control, or when the control returns null,
        /// Text is used.
        /// </summary>
        public string Caption
        {
            get { return control == null ? Text : control.GetCaption(Text) ?? Text; }
        }

        public string CaptionForMenu
        {
            get { return control == null ? Text : control.GetCaptionForMenu(Text) ?? Text; }
        }

        /// <summary>
        /// Every assignment, even of the same text, notifies the page list. BaseFormCreator sets
        /// Text for each type, so this runs during construction and needs PageControl.Instance to
        /// exist.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                PageControl.Instance.Pages.RaiseFormRenamedEvent(this);
            }
        }
        #endregion
        #region Другое

        /// <summary>
        /// When true, the form closes as soon as it loses activation, belongs to the floating page
        /// instead of a workspace page, and shows a pin button. AttachForm sets it back to false.
        /// </summary>
        public bool CloseOnDeactivate = false;

        /// <summary>
        /// The single hosted control. It stays null when a constructor skips BaseFormCreator
        /// because of a null filter, and for types without a case. AttachForm also sets it to null
        /// after handing a NewOrder control to a new form.
        /// </summary>
        public ADControl control = null;

        public bool ResizeBegan = false;

        public PageInfo ParentPage;

        /// <summary>
        /// The hosted control's grid, when it has one. Chart, equity chart, report, order-entry,
        /// instrument and phone-session forms leave it null, so check for null before use.
        /// </summary>
        public ADGridControl GridControl;

        /// <summary>
        /// Set to the id given to InstrumentSelected even when nothing was broadcast (a zero id, no
        /// link group or a hidden form). It is -1 until the first call.
        /// </summary>
        public int LastUsedIdFi = -1;

        /// <summary>
        /// Every command key is reported to HotkeyService before normal processing. The service's
        /// Action event comes back through OnHotkeyAction, and only the active, logically visible
        /// form passes it on to its control.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            HotkeyService.Instance.KeyPress(keyData);
            return base.ProcessCmdKey(ref msg, keyData);
        }


        private const int CM_BASE = 0xB000;
        private const int CM_BORDERCHANGED = 0xB03B;

        /// <summary>
        /// Only two messages get extra handling here. Any exception from that handling is logged
        /// instead of thrown, so base.WndProc still runs for every message.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    // Over the caption, this tracks which caption button is under the cursor and
                    // drives the tooltip timers from it. Over any other non-client area, it clears
                    // the current button and hides the tooltip.
                    case 0xA0: // WM_NCMOUSEMOVE
                        if (m.WParam == new IntPtr(2)) // HTCAPTION
                        {
                            // Both the message coordinates and the cursor position are moved down
                            // by the caption height before conversion, but only the point built
                            // from the cursor is used for the button hit test.
                            int x = LoWord(m.LParam), y = HiWord(m.LParam) + ((FormPainter as ADFormPainter).GetCaptionHeight4Window());
                            //попадание в область кнопок с подпиской на MouseMove
                            int cX = Cursor.Position.X, cY = Cursor.Position.Y + ((FormPainter as ADFormPainter).GetCaptionHeight4Window());
                            Point mouse = new Point(y, x);
                            Point windowPoint = PointToClient(new Point(y, x));
                            Point cursorPoint = PointToClient(new Point(cX, cY));
                            ADCaptionButton btn = (FormPainter as ADFormPainter).GetCurrentButton(cursorPoint.X, cursorPoint.Y);
                            // Entering a different button records it, cancels any pending hide,
                            // allows the tooltip and starts the show delay. toolTipShowTimer can
                            // be null here, because toolTipShowTimer_Tick drops it after one
                            // attempt.
                            if (btn != null && GetCurrentButton() != btn)
                            {
                                SetCurrentButton(btn, 1);
                                toolTipHideTimer.Stop();
                                canShowToolTip = true;
                                if (toolTipShowTimer != null)
                                {
                                    toolTipShowTimer.Start();
                                }
                            }
                            // The cursor is on the caption but not on a button: both timers stop,
                            // the tooltip is blocked and hidden, and the current button is
                            // cleared.
                            if (btn == null)
                            {
                                toolTipHideTimer.Stop();
                                if (toolTipShowTimer != null)
                                {
                                    toolTipShowTimer.Stop();
                                }
                                canShowToolTip = false;
                                SetCurrentButton(null, 2);
                                toolTip.Hide(this);
                            }
                        }
                        else
                        {
                            SetCurrentButton(null, 3);
                            toolTip.Hide(this);
                        }
                        break;
                    // Sent when a user move or resize ends. With the appearance option on, the
                    // whole configuration is autosaved so that the new position is kept.
                    case 0x232: // WM_EXITSIZEMOVE
                        if (Core.AppConfig.Appearance.SaveWindowLocationWhenDragged)
                        {
                            Config.Instance.AutoSave();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("BaseForm.WndProc exception", e, "error");
            }
            base.WndProc(ref m);
        }

        private const int WS_EX_APPWINDOW = 0x00040000;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const int SW_SHOWMINIMIZED = 2;
        private const uint SWP_SHOWWINDOW = 0x0040;
        private const uint SWP_HIDEWINDOW = 0x0080;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Runs each time a window handle is created, so the extended style is removed again if the
        /// handle is ever recreated.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // no app button
                cp.ExStyle = cp.ExStyle & ~WS_EX_APPWINDOW;
                return cp;
            }
        }

        /// <summary>
        /// Decides by VisibleEx, not Visible, so a form that is Visible but has VisibleEx false
        /// goes through ShowEx.
        /// </summary>
        public void BringToFrontNoActive()
        {
            if (!VisibleEx)
                ShowEx();
            else
                BringToFrontEx();
        }

        public void HideNoActive()
        {
            HideEx();
        }

        /// <summary>
        /// Builds the ADFormPainter that draws the caption buttons and connects its four events to
        /// the private relays below, which raise them again as this form's events. The indent uses
        /// Type as it is at this moment, and SetType updates it later.
        /// </summary>
        protected override FormPainter CreateFormBorderPainter()
        {
            ADFormPainter painter = new ADFormPainter(this, DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel,
                Type == FormType.Chart ? 0 : 36);
            painter.OnButtonChecked += painter_OnButtonChecked;
            painter.OnSelectedChanged += painter_OnSelectedChanged;
            painter.OnDrawOnButton += painter_OnDrawOnButton;
            painter.OnDropDownSelectedChanged += painter_OnDropDownSelectedChanged;
            return painter;
        }


        public FormPainter ActualFormPainter
        {
            get { return FormPainter; }
        }

        /// <summary>
        /// draw starts as true and the subscriber's out value replaces it. With several subscribers
        /// on the multicast delegate, only the last one's value is kept.
        /// </summary>
        void painter_OnDrawOnButton(ADCaptionButton button, Graphics canvas, out bool draw)
        {
            draw = true;
            if (OnDrawOnButton != null)
                OnDrawOnButton(button, canvas, out draw);
        }

        public event SelectedItemChanged OnSelectedChanged;
        void painter_OnSelectedChanged(ToolBarActionAndData action, object newValue)
        {
            if (OnSelectedChanged != null)
                OnSelectedChanged(action, newValue);
        }

        public event SelectedItemChanged OnDropDownSelectedChanged;
        void painter_OnDropDownSelectedChanged(ToolBarActionAndData action, object newValue)
        {
            if (OnDropDownSelectedChanged != null)
                OnDropDownSelectedChanged(action, newValue);
        }

        /// <summary>
        /// Relays the painter's checked-state change, passing from and to through unchanged.
        /// </summary>
        public event ButtonChecked OnButtonChecked;

        private void painter_OnButtonChecked(ADCaptionButton button, bool from, bool to)
        {
            if (OnButtonChecked != null)
                OnButtonChecked(button, from, to);
        }
        /// <summary>
        /// This and the next two methods forward to the painter, and all three do nothing when
        /// FormPainter is another painter type.
        /// </summary>
        public void SetButtonVisible(AdSubMenus action, bool Visible)
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).SetButtonVisible(action, Visible);
        }

        public void SetButtonChecked(ToolBarAction action, bool isChecked)
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).SetButtonChecked(action, isChecked);
        }

        public void SetButtonVisible(ToolBarActionAndData action, bool Visible)
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).SetButtonVisible(action, Visible);
        }

        /// <summary>
        /// Empty override, so child controls that send their mouse moves here cause nothing.
        /// Dispose still detaches it from the whole control tree.
        /// </summary>
        public override void ControlMouseMove(object sender, MouseEventArgs e)
        {
        }


        #endregion

        #region Конструкторы

        /// <summary>
        /// Builds nothing. The other constructors chain here and then call BaseFormCreator, which
        /// runs InitializeComponent; with only this constructor, the designer fields stay null.
        /// </summary>
        public BaseForm()
        {
        }

        /// <summary>
        /// On finalization this drops the grid and control references and asks the runtime to run
        /// the control's finalizer again.
        /// </summary>
        ~BaseForm()
        {
            if (control != null)
            {
                GridControl = null;
                GC.ReRegisterForFinalize(control);
                control = null;
            }
        }

        /// <summary>
        /// Detaches the handlers that this class and the designer attached, frees the tooltip
        /// timers, drops the control references and then lets the base class dispose. It uses the
        /// designer fields, so BaseFormCreator must have run. A handler added to the form or its
        /// menu items should get a matching removal here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Walks the whole child control tree recursively, the same way SubscribeGotFocus
                // does.
                UnSuscribeMouseEvents(Controls);
                UnSubscribeGotFocus(Controls);
                VisibleChanged -= BaseForm_VisibleChanged;
                GotFocus -= BaseForm_GotFocus;
                Deactivate -= BaseForm_Deactivate;
                FormClosing -= BaseForm_FormClosing;
                FormClosed -= BaseForm_FormClosed;
                panelHideCaption.MouseUp -= panelHideCaption_MouseClick;
                Shown -= BaseForm_panelHideShown;
                Shown -= BaseForm_Shown;
                Resize -= BaseForm_Resize;
                MouseUp -= BaseForm_MouseUp;
                HelpRequested -= BaseForm_HelpRequested;
                bbiDelete.ItemClick -= bbiDelete_ItemClick;
                barCheckItemNone.ItemClick -= barCheckItemAny_ItemClick;
                barCheckItemRed.ItemClick -= barCheckItemAny_ItemClick;
                barCheckItemBlue.ItemClick -= barCheckItemAny_ItemClick;
                barCheckItemGreen.ItemClick -= barCheckItemAny_ItemClick;
                barCheckItemNoneAccount.ItemClick -= barCheckItemAnyAccount_ItemClick;
                barCheckItemRedAccount.ItemClick -= barCheckItemAnyAccount_ItemClick;
                barCheckItemGreenAccount.ItemClick -= barCheckItemAnyAccount_ItemClick;
                barCheckItemBlueAccount.ItemClick -= barCheckItemAnyAccount_ItemClick;
                popupMenuLink.Popup -= popupMenuLink_Popup;
                popupMenuLinkAccount.Popup -= popupMenuLinkAccount_Popup;
                StatusPanel.FontChanged -= StatusPanel_FontChanged;
                toolTipHideTimer.Tick -= toolTipHideTimer_Tick;
                if (toolTipShowTimer != null)
                {
                    toolTipShowTimer.Tick -= toolTipShowTimer_Tick;
                    toolTipShowTimer.Dispose();
                    toolTipShowTimer = null;
                }
                ControlsCollection.Clear();
                GridControl = null;
                control = null;
                toolTipHideTimer.Dispose();
                if (components != null)
                    components.Dispose();
                StatusPanel.FontChanged -= StatusPanel_FontChanged;
                // The service's event holds a reference to this form until this removal, and it
                // would keep calling OnHotkeyAction after disposal.
                HotkeyService.Instance.Action -= OnHotkeyAction;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// PhoneSession returns the shared form from PhoneSessionControl.Form instead of creating
        /// one. For other types a null filter chooses the constructor that always builds, because
        /// the filter constructor builds nothing for null.
        /// </summary>
        public static BaseForm BuildForm(FormType type, Filter filter = null)
        {
            if (type == FormType.PhoneSession)
                return GUI.Admin.PhoneSessionControl.Form;
            if (filter != null)
                return new BaseForm(type, filter);
            return new BaseForm(type);
        }

        /// <summary>
        /// Built on the selected page with no filter and shown at once.
        /// </summary>
        public BaseForm(FormType type) : this()
        {
            BaseFormCreator(type, PageControl.Instance.SelectedPage, true, null);
        }

        /// <summary>
        /// With a null filter BaseFormCreator is not called at all, so the form stays an empty
        /// shell. BuildForm uses this overload only for a non-null filter.
        /// </summary>
        public BaseForm(FormType type, Filter filter) : this()
        {
            if (filter != null)
                BaseFormCreator(type, PageControl.Instance.SelectedPage, true, filter);
        }

        /// <summary>
        /// Clone uses this overload with showImmediately and closeOnDeactivate both false. A null
        /// filter again leaves the form unbuilt.
        /// </summary>
        public BaseForm(FormType type, Filter filter, bool showImmediately, bool closeOnDeactivate) : this()
        {
            if (filter != null)
                BaseFormCreator(type, PageControl.Instance.SelectedPage, showImmediately, filter, closeOnDeactivate);
        }

        /// <summary>
        /// TryBuild uses this overload. The form is added to the given page but not shown, and it
        /// gets an empty Filter rather than null.
        /// </summary>
        public BaseForm(FormType type, PageInfo page) : this()
        {
            BaseFormCreator(type, page, false, new Filter());
        }

        /// <summary>
        /// Hosts a control that already exists: AttachForm passes its NewOrder control here. The
        /// form moves to point and is shown at once.
        /// </summary>
        public BaseForm(FormType formType, Point point, ADControl existingControl) : this()
        {
            BaseFormCreator(formType, PageControl.Instance.SelectedPage, false, null, existingControl);
            Location = point;
            Show();
        }

        /// <summary>
        /// Location is set after BaseFormCreator returns, and BaseFormCreator has already set
        /// StartPosition to Manual, so the point is kept when the form is shown.
        /// </summary>
        public BaseForm(FormType formType, Filter filter, Point point, bool showImmedeately) : this()
        {
            if (filter != null)
            {
                BaseFormCreator(formType, PageControl.Instance.SelectedPage, false, filter);
                Location = point;
                if (showImmedeately)
                    Show();
            }
        }

        /// <summary>
        /// Same as the full overload with closeOnDeactivate false, and the control argument becomes
        /// existingControl.
        /// </summary>
        public void BaseFormCreator(FormType type, PageInfo page, bool showImmediately, Filter filter, ADControl control = null)
        {
            BaseFormCreator(type, page, showImmediately, filter, false, control);
        }

        /// <summary>
        /// Runs once for each form. It creates the designer parts, builds the hosted control for
        /// type, sizes the window around it, adds the caption buttons, applies the saved template
        /// and then subscribes to form and global events. Type is set before the control is built,
        /// and AssignPopupButtons needs both control and CloseOnDeactivate, so the order of the
        /// steps matters.
        /// </summary>
        public void BaseFormCreator(FormType type, PageInfo page, bool showImmediately, Filter filter, bool closeOnDeactivate, ADControl existingControl = null)
        {
            InitializeComponent();
            // A button entered at t=0 shows its tooltip at about t=0.5 s, and the hide timer
            // clears it at about t=3.5 s.
            toolTip.AutoPopDelay = 500;
            toolTipHideTimer.Interval = 3000;
            toolTipHideTimer.Tick += toolTipHideTimer_Tick;
            toolTipShowTimer.Interval = 500;
            toolTipShowTimer.Tick += toolTipShowTimer_Tick;

            // Each item's Tag holds the group it selects. barCheckItemAny_ItemClick,
            // barCheckItemAnyAccount_ItemClick and both Popup handlers cast Tag back to
            // LinkGroupEnum, so every check item in those menus needs one.
            barCheckItemNone.Tag = LinkGroupEnum.None;
            barCheckItemRed.Tag = LinkGroupEnum.Red;
            barCheckItemGreen.Tag = LinkGroupEnum.Green;
            barCheckItemBlue.Tag = LinkGroupEnum.Blue;
            barCheckItemNoneAccount.Tag = LinkGroupEnum.None;
            barCheckItemRedAccount.Tag = LinkGroupEnum.Red;
            barCheckItemGreenAccount.Tag = LinkGroupEnum.Green;
            barCheckItemBlueAccount.Tag = LinkGroupEnum.Blue;
            barCheckItemNone.Glyph = (Image)Skins.Instance.Images["LinkButtonEmpty"];

            // Set before the control exists, so SetType can fix the painter indent for the type.
            Type = type;
            // Forms that close on deactivate are not added to this page; further down they are
            // given the floating page instead.
            if (page != null && !closeOnDeactivate)
            {
                page.AddForm(this);
                ParentPage = page;
            }
            CloseOnDeactivate = closeOnDeactivate;

            // Each case creates the hosted control, records its grid if it has one, and sets the
            // title and icon. A type without a case leaves control null, and then no sizing,
            // caption buttons or template are applied.
            switch (type)
            {
                case FormType.QueueSimple:
                    QueueControlSimple queueSimple = new QueueControlSimple(this, DataAggregator.Instance);
                    GridControl = queueSimple.gridControl;
                    control = queueSimple;
                    Text = ProjectResources.QueueFormCaption;
                    Icon = ProjectResources.QueueIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.Chat:
                    ChatControl chat = new ChatControl(this);
                    GridControl = chat.gridControl;
                    control = chat;
                    Text = "Чат";
                    Icon = ProjectResources.QueueIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.OrderLog:
                    OrderLogControl orderLog = new OrderLogControl(this);
                    GridControl = orderLog.gridControl;
                    control = orderLog;
                    Text = "История по заявке";
                    Icon = ProjectResources.GoOut;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.Messages:
                    MessagesControl messages = new MessagesControl(this);
                    messages.IdMessagesTabPage = MessagesTabPage.PersonalMessages;
                    GridControl = messages.gridControlPersonalMessages;
                    control = messages;
                    Text = "Сообщения";
                    Icon = ProjectResources.QueueIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.Queue:
                    QueueControl queue = new QueueControl(this, (IDataAggregator)DataAggregator.Instance);
                    GridControl = queue.gridControl;
                    control = queue;
                    Text = ProjectResources.QueueFormCaption;
                    Icon = ProjectResources.QueueIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.FinInfoEx:
                    QuotesControlEx quotesEx = new QuotesControlEx(this, type, DataAggregator.Instance);
                    GridControl = quotesEx.gridControl;
                    control = quotesEx;
                    Text = ProjectResources.QuotesFormCaption;
                    Icon = ProjectResources.CurrencyDollarIcon;
                    break;
                case FormType.DetailedQuote:
                    DetailedQuotesControl detailedQuotes = new DetailedQuotesControl(this, DataAggregator.Instance);
                    GridControl = detailedQuotes.gridControl;
                    control = detailedQuotes;
                    Text = ProjectResources.DetailedQuoteFormCaption;
                    Icon = ProjectResources.CurrencyDollarIcon;
                    break;
                case FormType.IndexEx:
                    QuotesControlExIndex quotesIndex = new QuotesControlExIndex(this);
                    GridControl = quotesIndex.gridControl;
                    control = quotesIndex;
                    Text = ProjectResources.IndexExFormCaption;
                    Icon = ProjectResources.CurrencyDollarIcon;
                    break;
                case FormType.NewOrder:
                    // Reuses the control handed over by AttachForm, or creates a new one. It has
                    // no grid and gets a fixed dialog border.
                    control = existingControl ?? new NewOrderControl(this);
                    Text = "Торговый приказ";
                    Icon = ProjectResources.CurrencyDollarIcon;
                    FormBorderStyle = FormBorderStyle.FixedDialog;
                    MaximizeBox = false;
                    break;
                case FormType.FinInfo:
                    QuotesControl quotes = new QuotesControl(this);
                    GridControl = quotes.gridControl;
                    control = quotes;
                    Text = ProjectResources.QuotesFormCaption;
                    Icon = ProjectResources.CurrencyDollarIcon;
                    break;
                case FormType.MarketTrades:
                    MarketTradesControl marketTrades = new MarketTradesControl(this, false);
                    GridControl = marketTrades.gridControl;
                    control = marketTrades;
                    marketTrades.bbiMultipleChoice.Visibility = BarItemVisibility.Always;
                    Text = ProjectResources.MarketTradesFormCaption;
                    Icon = ProjectResources.CartIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.TimeAndSales:
                    MarketTradesControl timeAndSales = new MarketTradesControl(this, true);
                    timeAndSales.bbiMultipleChoice.Visibility = BarItemVisibility.Always;
                    GridControl = timeAndSales.gridControl;
                    control = timeAndSales;
                    Text = "";
                    Icon = ProjectResources.CartIcon;
                    MaximizeBox = false;
                    HelpButton = false;
                    break;
                case FormType.News:
                    GUI.NewsControl news = new GUI.NewsControl(this);
                    GridControl = news.gridControl;
                    control = news;
                    Text = ProjectResources.NewsFormCaption;
                    Icon = ProjectResources.TvIcon;
                    StatusPanelVisible = false;
                    break;
                case FormType.Chart:
                    // Only the Chart type connects the order drag, order move and position-close
                    // callbacks back to this form.
                    ChartingControl chartingControl = new ChartingControl(this, ChartManager.Instance.Aggregator, ChartManager.Instance.DataVisualization);
                    chartingControl.OrderDropped += chartingControl_OrderDropped;
                    chartingControl.OrderMoved += chartingControl_OrderMoved;
                    chartingControl.PositionClosed += chartingControl_PositionClosed;
                    control = chartingControl;
                    // The chart's own filter becomes the form's filter for now. The assignment of
                    // the filter argument after the switch replaces it.
                    this.Filter = chartingControl.GetFilter();
                    chartingControl.ShowPopup += BaseForm_ShowPopup;
                    Text = "График";
                    Icon = ProjectResources.ChartIcon;
                    StatusPanelVisible = false;
                    MinimumSize = new Size(100, 75);
                    break;
                case FormType.ChartLocalData:
                    ChartingControlLocalData chartingLocalData = new ChartingControlLocalData(this, ChartManager.Instance.Aggregator, ChartManager.Instance.DataVisualization);
                    control = chartingLocalData;
                    this.Filter = chartingLocalData.GetFilter();
                    chartingLocalData.ShowPopup += BaseForm_ShowPopup;
                    Text = "График";
                    Icon = ProjectResources.ChartIcon;
                    StatusPanelVisible = false;
                    MinimumSize = new Size(100, 75);
                    break;
                case FormType.CreateRobotPortfolio:
                    // Hosts only the control that was passed in. Without one, control stays null
                    // and the rest of the setup is skipped.
                    control = existingControl;
                    Text = "Создание портфеля роботов";
                    StatusPanelVisible = true;
                    break;
                case FormType.EquityChart:
                    EquityChartingControl equityChart = new EquityChartingControl(this, MTSManager.Instance.Aggregator, MTSManager.Instance.DataVisualization);
                    control = equityChart;
                    this.Filter = equityChart.GetFilter();
                    equityChart.ShowPopup += BaseForm_ShowPopup;
                    Text = "График";
                    Icon = ProjectResources.ChartIcon;
                    StatusPanelVisible = false;
                    MinimumSize = new Size(100, 75);
                    break;
                case FormType.Orders:
                    OrdersControl orders = new OrdersControl(this, OrderGlobalFilterType.Trade, OrderFilter.All);
                    orders.bbiAutoScroll.Visibility = BarItemVisibility.Always;
                    orders.Dock = DockStyle.Fill;
                    control = orders;
                    GridControl = orders.gridControl;
                    Text = ProjectResources.OrdersFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.Operations:
                case FormType.OperationsRepo:
                case FormType.OperationsTransfer:
                    OperationsControl operations = type == FormType.OperationsRepo ? new OperationsControlRepo(this)
                        : type == FormType.OperationsTransfer ? new OperationsControlTransfers(this) : new OperationsControl(this);
                    operations.bbiAutoScroll.Visibility = BarItemVisibility.Always;
                    operations.Dock = DockStyle.Fill;
                    control = operations;
                    GridControl = operations.gridControl;
                    Text = ProjectResources.OperationFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.Positions:
                    PositionsControl positions = new PositionsControl(this);
                    control = positions;
                    GridControl = positions.gridControl;
                    Text = ProjectResources.PositionsFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.Balance:
                    BalanceControl balance = new BalanceControl(this);
                    control = balance;
                    GridControl = balance.gridControl;
                    Text = "Балансы";
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.PositionsByMarketBoard:
                    PositionsByMarketBoardControl positionsByMarketBoard = new PositionsByMarketBoardControl(this);
                    control = positionsByMarketBoard;
                    GridControl = positionsByMarketBoard.gridControl;
                    Text = "Наличные позиции";
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.OptionDesk:
                    OptionDeskControl optionDesk = new OptionDeskControl(this);
                    control = optionDesk;
                    GridControl = optionDesk.gridControl;
                    Text = ProjectResources.OptionDeskFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    // When the form is shown at once, the inner quotes grid gets the FinInfo
                    // template.
                    if (showImmediately)
                        Config.Instance.Templates.ApplyTemplate(optionDesk.quotesControl, FormType.FinInfo, false, true);
                    break;
                case FormType.Strategies:
                    StrategiesControl strategies = new StrategiesControl(this);
                    control = strategies;
                    GridControl = strategies.gridControl;
                    Text = ProjectResources.StrategiesFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.StrategiesLibrary:
                    StrategiesLibrary strategiesLibrary = new StrategiesLibrary(this);
                    control = strategiesLibrary;
                    GridControl = strategiesLibrary.gridControl;
                    Text = ProjectResources.StrategiesLibraryFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.ReadyRobotsLibrary:
                    ReadyRobotsLibrary readyRobotsLibrary = new ReadyRobotsLibrary(this);
                    control = readyRobotsLibrary;
                    GridControl = readyRobotsLibrary.gridControl;
                    Text = ProjectResources.ReadyRobotsLibraryFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.StrategiesSelect:
                    StrategiesSelectControl strategiesSelect = new StrategiesSelectControl(this);
                    control = strategiesSelect;
                    GridControl = strategiesSelect.gridControl;
                    Text = "Выбор стратегии";
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.Signals:
                    SignalsControl signals = new SignalsControl(this);
                    control = signals;
                    GridControl = signals.gridControl;
                    Text = ProjectResources.SignalsFormCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.MTSReport:
                    MTSReport report = new MTSReport(this, (IReportsManager)ReportsManager.Instance);
                    control = report;
                    Text = ProjectResources.MTSReportCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.MTSOptimizationReport:
                    MtsOptimizationReportControl optimizationReport = new MtsOptimizationReportControl(this, MTSManager.Instance, ReportsManager.Instance);
                    optimizationReport.ShowPopup += BaseForm_ShowPopup;
                    // Centres the window only when an owner is already set at this point in
                    // construction.
                    if (Owner != null)
                        SetWindowLocation(Owner, optimizationReport);
                    control = optimizationReport;
                    Text = ProjectResources.MTSOptimizationReportCaption;
                    Icon = ProjectResources.GoOut;
                    StatusPanelVisible = false;
                    break;
                case FormType.Certificates:
                    CertificatesControl certificates = new CertificatesControl(this);
                    control = certificates;
                    GridControl = certificates.gridControl;
                    ShowInTaskbar = true;
                    Text = "Сертификаты";
                    break;
                case FormType.Instruments:
                    InstrumentsControl instruments = new InstrumentsControl(this);
                    ShowInTaskbar = true;
                    control = instruments;
                    Text = "Выбор инструмента";
                    break;
                case FormType.PhoneSession:
                    control = existingControl;
                    Text = "Телефонная сессия";
                    break;
                case FormType.InvestIdeaForm:
                    IdeaListControl ideaList = new IdeaListControl(this);
                    control = ideaList;
                    ideaList.FitColumns();
                    // Reads the grid from the control's GridControl property, after FitColumns has
                    // run, instead of from a gridControl field.
                    GridControl = control.GridControl;
                    Text = "Идеи и аналитика";
                    break;
            }

            // Needs control and CloseOnDeactivate to be set already, and returns at once when
            // there is no control.
            AssignPopupButtons();

            if (control != null)
            {
                // The control is inserted only once. On first insertion the window grows or
                // shrinks by the difference between the control's size and the client area: a
                // 400x300 control with a 202x236 client area turns 218x275 bounds into 416x339.
                if (ControlsCollection.Count == 0)
                {
                    Rectangle bounds = Bounds;
                    bounds.Width = bounds.Width + (control.Bounds.Width - ClientRectangle.Width);
                    bounds.Height = bounds.Height + (control.Bounds.Height - ClientRectangle.Height);
                    // NoBestFit is true while the bounds change and the control is docked into
                    // panelControl1.
                    using (new TemporalState(this))
                    {
                        Bounds = bounds;
                        ControlsCollection.Add(control);
                        control.Dock = DockStyle.Fill;
                        control.Type = Type;
                        panelControl1.Controls.Add(control);
                    }
                }
                // The link button comes first, then the painter's custom buttons, and then
                // CustomButtonsInited, so subscribers see the finished button set.
                AddStandardSystemButtons();
                InitCustomButtons();
                if (CustomButtonsInited != null)
                    CustomButtonsInited(this);
            }

            // Without paint styles, the grid's format conditions are removed, so conditional row
            // colouring is dropped.
            if (GridControl != null && !Core.AppConfig.Appearance.UsePaintStyles)
                GridControl.MainView.FormatConditions.Clear();

            // Assigned after the switch. For chart types this replaces the filter taken from the
            // chart with the argument, and raises FilterChanged if they differ.
            this.Filter = filter;
            VisibleChanged += BaseForm_VisibleChanged;
            GotFocus += BaseForm_GotFocus;
            // Each child control that exists now gets the focus handler, and controls added later
            // are not covered.
            SubscribeGotFocus(Controls);

            // While the configuration is loading, the template and the refresh are skipped here.
            if (!Config.IsLoading && control != null)
            {
                Config.Instance.Templates.ApplyTemplate(this, false);
                control.RefreshControl();
            }

            // A popup-style form loses its help and maximize buttons, belongs to the floating page
            // with no MDI parent, and gets a pin button. AttachForm undoes most of this.
            if (CloseOnDeactivate)
            {
                HelpButton = false;
                MaximizeBox = false;
                ParentPage = PageControl.Instance.FloatingPage;
                MdiParent = null;
                AddPinButton();
            }

            // Subscribed after the construction work, so deactivations before this point do not
            // close a popup form.
            Deactivate += BaseForm_Deactivate;
            panelHideCaption.MouseUp += panelHideCaption_MouseClick;
            Shown += BaseForm_panelHideShown;
            if (showImmediately)
                Show();
            // Set after Show, so the first show may still be placed by the default start position.
            // Constructors that set Location do so after this method returns.
            StartPosition = FormStartPosition.Manual;
            StatusPanel.FontChanged += StatusPanel_FontChanged;
            // Global subscription; Dispose removes it.
            HotkeyService.Instance.Action += OnHotkeyAction;
        }

        /// <summary>
        /// Only the active, logically visible form passes hotkeys on, so one key press reaches one
        /// control.
        /// </summary>
        private void OnHotkeyAction(HotkeyAction hotkeyAction)
        {
            if (VisibleEx && ActiveForm == this)
            {
                // The assignment compiles because ADControl implements IHotkeyReceiver. A null
                // control means nothing is forwarded.
                IHotkeyReceiver receiver = control;
                if (receiver != null)
                    receiver.OnHotkey(hotkeyAction);
            }
        }

        /// <summary>
        /// Centres this form, using the control's size, on the working area of the first screen
        /// that contains baseForm's top-left corner. A 0..1920 by 0..1040 working area and a
        /// 600x400 control give Location (660, 320). If no screen contains the point, nothing
        /// changes.
        /// </summary>
        internal void SetWindowLocation(Form baseForm, ADControl control)
        {
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(baseForm.Location))
                {
                    int centerX = (screen.WorkingArea.Left + screen.WorkingArea.Right) / 2;
                    int centerY = (screen.WorkingArea.Bottom + screen.WorkingArea.Top) / 2;
                    Location = new Point(centerX - control.Width / 2, centerY - control.Height / 2);
                    StartPosition = FormStartPosition.Manual;
                    return;
                }
            }
        }

        #endregion

        #region ChartDragDrop
        /// <summary>
        /// Does not move the order. It hands the order to the shared move confirmation on the
        /// chart's bar manager with the old and new price, reports moved as false and returns true.
        /// It is subscribed only for the Chart type, where control is a ChartingControl.
        /// </summary>
        bool chartingControl_OrderMoved(ChartTradingDragObject drag, int idFi, ChartTradingOrder ord, double newPrice, out bool moved)
        {
            moved = false;
            ChartManager.Instance.OrderMoveConfirmation.Manager = (control as ChartingControl).extraBarManager;
            ChartManager.Instance.OrderMoveConfirmation.Run(ord.ElementObject as OrderEntity, ord.Price, newPrice, ord.Series.StepPrice, ord, drag);
            Invalidate();
            return true;
        }

        /// <summary>
        /// Closes a position with an opposite market order: a long position is sold and a short one
        /// bought. The long side is checked first, so if both are positive only the long side is
        /// closed. A null position, or one with nothing open, sends nothing.
        /// </summary>
        bool chartingControl_PositionClosed(ClientTradePosition pos, int idfi, int lotSize, out bool deleted)
        {
            deleted = false;
            if (pos != null)
            {
                int qty = 0;
                OrderDirection dir = OrderDirection.Buy;
                if (pos.LongPosition > 0)
                {
                    qty = (int)pos.LongPosition;
                    dir = OrderDirection.Sell;
                }
                else if (pos.ShortPosition > 0)
                {
                    qty = (int)pos.ShortPosition;
                    dir = OrderDirection.Buy;
                }
                if (qty > 0)
                {
                    // The confirmation gets a signed quantity: negative when buying to close a
                    // short and positive when selling a long. A short of 20 is shown as -20 and a
                    // long of 30 as +30.
                    if (PositionsControl.ConfirmPositionModification(control, PositionModificationType.Close, qty * (dir == OrderDirection.Buy ? -1 : 1), lotSize, DataStorageShared.GetSecurityCode(idfi)))
                    {
                        // Uses the origin sub-account code. qty / lotSize is integer division, so
                        // a long of 25 with lot size 10 sends 2 lots.
                        var newOrder = OrderSendManager.TryCreateOrder(OrderType.Market, dir, idfi, codeSubAccountOrigin,
                        qty / lotSize, null, true, LifeTime.Day);
                        if (newOrder != null)
                        {
                            // The order is sent only if the double-order check allows it for this
                            // form.
                            if (ClientOrderHelper.CanCreateDoubleOrder(newOrder, this))
                            {
                                OrderSendManager.SendOrder(newOrder, true, OrderSendFrom.Chart);
                            }
                        }
                    }

                }
            }
            Invalidate();
            return true;
        }

        /// <summary>
        /// Dropping an order off the chart cancels it by its document number. deleted is reported
        /// as false whatever the cancel does.
        /// </summary>
        bool chartingControl_OrderDropped(OrderEntity ord, out bool deleted)
        {
            deleted = false;
            OrderSendManager.CancelOrder(ord.NumEDocument, true, "chartingControl_OrderDropped");
            Invalidate();
            return true;
        }



        #endregion
        #region Методы

        /// <summary>
        /// Sets which items the hosted control's menu shows. Pinned forms get the close and
        /// instrument handlers plus items for their type, and popup forms get only the attach item.
        /// BaseFormCreator calls it and AttachForm calls it again, and each call subscribes its
        /// click handlers again.
        /// </summary>
        private void AssignPopupButtons()
        {
            if (this.control == null)
                return;

            // This branch runs for forms on a workspace page, which have no attach item.
            if (!CloseOnDeactivate)
            {
                control.bbiAttach.Visibility = BarItemVisibility.Never;
                control.bbiClose.Visibility = BarItemVisibility.Always;
                control.barButtonItemClone.Visibility = Type == FormType.Chart || Type == FormType.Messages ? BarItemVisibility.Never : BarItemVisibility.Always;
                control.bbiInstrument.ItemClick += bbiInstrument_ItemClick;
                control.bbiClose.ItemClick += bbiClose_ItemClick;
                control.barButtonItemPrint.Visibility = BarItemVisibility.Never;
                control.barButtonItemClipboard.Visibility = BarItemVisibility.Never;

                // The listed types and default keep only the common settings above. In C#, placing
                // default among the cases changes nothing.
                switch (Type)
                {
                    case FormType.QueueGorizontal:
                    case FormType.OperationsRepo:
                    case FormType.OperationsTransfer:
                    case FormType.NewOrder:
                    case FormType.PositionsByMarketBoard:
                    case FormType.Certificates:
                    case FormType.MTSReport:
                    case FormType.MTSReportTrades:
                    case FormType.MTSReportSummary:
                    case FormType.Instruments:
                    default:
                        break;
                    case FormType.QueueSimple:
                        control.bbiInstrument.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.Queue:
                        control.bbiInstrument.Visibility = BarItemVisibility.Always;
                        control.bbiCenterQueue.Visibility = BarItemVisibility.Always;
                        control.bbiAutoScroll.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.FinInfo:
                        bbiDelete.Visibility = BarItemVisibility.Always;
                        control._removeInstrumentItem.Visibility = BarItemVisibility.Always;
                        control._addInstrumentItem.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.FinInfoEx:
                        bbiDelete.Visibility = BarItemVisibility.Always;
                        control._removeInstrumentItem.Visibility = BarItemVisibility.Always;
                        control._addInstrumentItem.Visibility = BarItemVisibility.Always;
                        control.bbiBestFit.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.IndexEx:
                        bbiDelete.Visibility = BarItemVisibility.Always;
                        control._removeInstrumentItem.Visibility = BarItemVisibility.Always;
                        control._addInstrumentItem.Visibility = BarItemVisibility.Always;
                        control.bbiBestFit.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.MarketTrades:
                    case FormType.TimeAndSales:
                        control.bbiAutoScroll.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.Chart:
                        control.barButtonItemPrint.Visibility = BarItemVisibility.Always;
                        control.barButtonItemClipboard.Visibility = BarItemVisibility.Always;
                        control.barButtonItemOptions.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.Strategies:
                        control.barSubItemMove.Visibility = BarItemVisibility.Always;
                        control.bbiAttach.Visibility = BarItemVisibility.Never;
                        control.bbiRobotEdit.Visibility = BarItemVisibility.Always;
                        control.bbiRobotRemove.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.StrategiesSelect:
                        control.barSubItemMove.Visibility = BarItemVisibility.Never;
                        control.bbiAttach.Visibility = BarItemVisibility.Never;
                        control.bbiStrategiesLibrary.Visibility = BarItemVisibility.Never;
                        control.bbiRobotEdit.Visibility = BarItemVisibility.Never;
                        break;
                    case FormType.Signals:
                        control.barSubItemMove.Visibility = BarItemVisibility.Never;
                        control.bbiAttach.Visibility = BarItemVisibility.Never;
                        break;
                    case FormType.StrategiesLibrary:
                        control.barSubItemMove.Visibility = BarItemVisibility.Always;
                        control.bbiAttach.Visibility = BarItemVisibility.Never;
                        control.bbiKillStrategy.Visibility = BarItemVisibility.Always;
                        control.bbiTest.Visibility = BarItemVisibility.Never;
                        control.bbiOptimize.Visibility = BarItemVisibility.Never;
                        control.bbiRobotEdit.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.MTSOptimizationReport:
                        control.barButtonItemOptions.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.News:
                    case FormType.Chat:
                    case FormType.Messages:
                        control.bbiAutoScroll.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.Orders:
                    case FormType.Operations:
                    case FormType.Positions:
                    case FormType.Balance:
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.DetailedQuote:
                        control.bbiInstrument.Visibility = BarItemVisibility.Always;
                        control.bbiNewOrder.Visibility = BarItemVisibility.Always;
                        break;
                    case FormType.OptionDesk:
                        control.bbiInstrument.Visibility = BarItemVisibility.Always;
                        break;
                }
            }
            else //Если клон окна, то отображаем прикалывание окна
            {
                control.bbiAttach.Visibility = BarItemVisibility.Always;
                control.bbiAttach.ItemClick += bbiAttach_ItemClick;
                control.barButtonItemOptions.Visibility = BarItemVisibility.Never;
            }
        }


        #endregion
        #region Обработчики событий
        #region DataBus
        #endregion
        #region кнопки
        private void bbiAttach_ItemClick(object sender, ItemClickEventArgs e)
        {
            AttachForm();
        }

        /// <summary>
        /// An order-entry form can't be re-parented. A new page form takes over its control, and
        /// DialogResult Abort with Tag tell the caller of ShowDialog which form replaced it. This
        /// form lets go of the control first, so its own closing (as soon as the new form takes
        /// the focus) no longer reaches the control.
        /// </summary>
        private void AttachForm()
        {
            // A NewOrder form hands its control to a new window, as the summary above says. Every
            // other type stays this same window and switches from popup to pinned behaviour.
            switch (Type)
            {
                case FormType.NewOrder:
                    ADControl moved = control;
                    control = null;
                    BaseForm newForm = new BaseForm(FormType.NewOrder, Location, moved);
                    // The new form is built and shown by its constructor before the control's
                    // BaseForm reference is switched to it.
                    moved.BaseForm = newForm;
                    DialogResult = DialogResult.Abort;
                    Tag = newForm;
                    return;
                case FormType.OrderLog:
                    control.barButtonItemOptions.Visibility = BarItemVisibility.Always;
                    break;
            }
            // Joins the selected page. LinkGroup is reset to None, so a newly pinned form starts
            // unlinked.
            PageControl.Instance.SelectedPage.AddForm(this);
            ParentPage = PageControl.Instance.SelectedPage;
            CloseOnDeactivate = false;
            HelpButton = true;
            MaximizeBox = true;
            LinkGroup = LinkGroupEnum.None;
            // Called again now that CloseOnDeactivate is false: the pinned branch hides the attach
            // item and shows close and the per-type items.
            AssignPopupButtons();
        }

        /// <summary>
        /// Создаем новое окно с аналогичными параметрами. 
        /// Если иного не указываем, со связанным с таблицей фильтром (тем же инструментом по умолчанию).
        /// </summary>
        /// <returns>окно-клон</returns>
        public BaseForm Clone()
        {
            if (this.control == null)
                return null;
            // A copied filter gives the clone its own filter object. Without a filter, the plain
            // constructor builds the clone on the selected page and already shows it.
            BaseForm newForm = this.Filter != null ? new BaseForm(Type, this.Filter.Copy(), false, false) : new BaseForm(Type);
            try
            {
                // Layout is copied through a template kept in memory: saved from this form and
                // applied to the clone.
                GUI.Templates ct = new GUI.Templates(new XmlConfig());
                ct.SaveTemplate(this);
                ct.ApplyTemplate(newForm, false);
                // The quotes' rows are no template setting: copied as the layout keeps them.
                if (control is QuotesControl)
                    ((QuotesControl)newForm.control).FilterEx = ((QuotesControl)control).FilterEx;

                newForm.Size = Size;
                newForm.Show();
            }
            catch (Exception e)
            {
                // On failure the half-built clone is disposed, the error is logged and null is
                // returned.
                BaseForm bf = newForm;
                newForm = null;
                LogFileManager.AddError("Clone exception", e, "error");
                if (bf != null) bf.Dispose();
            }

            return newForm;
        }


        /// <summary>
        /// Preferences, link and pin are handled here. Any other kind goes to
        /// OnFormCaptionSystemButton subscribers, and is ignored when there are none.
        /// </summary>
        public void ProcessSystemCaptionButton(ADCaptionButtonSystem button)
        {
            switch (button.Kind)
            {
                case ButtonKind.Preferences:
                    OnPreferencesButtonClick();
                    break;
                case ButtonKind.Link:
                    OnChangeLinkButtonClick(button.ButtonRectangle);
                    break;
                case ButtonKind.Pin:
                    AttachForm();
                    break;
                default:
                    if (OnFormCaptionSystemButton != null)
                        OnFormCaptionSystemButton(button);
                    break;
            }
        }

        /// <summary>
        /// Custom buttons are not handled by the form; subscribers decide what each button does.
        /// </summary>
        public void ProcessCustomCaptionButton(ADCaptionButton button)
        {
            if (FormCaptionButtonPressed != null)
                FormCaptionButtonPressed(button);
        }

        #endregion

        #endregion
        #region События
        /// <summary>
        /// Closes popup-style forms, hides the quotes popup unless it is highlighted, and marks a
        /// chart inactive. OnActivated marks the chart active again.
        /// </summary>
        private void BaseForm_Deactivate(object sender, EventArgs e)
        {

            if (CloseOnDeactivate)
                Close();

            PopupQuotesInfo.Instance.HideIfNotHighLight();
            if (Type == FormType.Chart && control != null) (control as ChartingControl).Active = false;
        }

        /// <summary>
        /// Recursive, so nested children also report focus. Controls added after BaseFormCreator
        /// are not included.
        /// </summary>
        private void SubscribeGotFocus(Control.ControlCollection ctrlCollection)
        {
            foreach (Control ctrl in ctrlCollection)
            {
                ctrl.GotFocus += BaseForm_GotFocus;
                SubscribeGotFocus(ctrl.Controls);
            }
        }

        private void UnSuscribeMouseEvents(Control.ControlCollection ctrlCollection)
        {
            foreach (Control ctrl in ctrlCollection)
            {
                ctrl.MouseMove -= ControlMouseMove;
                UnSuscribeMouseEvents(ctrl.Controls);
            }
        }

        private void UnSubscribeGotFocus(Control.ControlCollection ctrlCollection)
        {
            foreach (Control ctrl in ctrlCollection)
            {
                ctrl.GotFocus -= BaseForm_GotFocus;
                UnSubscribeGotFocus(ctrl.Controls);
            }
        }

        /// <summary>
        /// Records this form as its page's last focused form unless MainForm's activeControl is
        /// this form's own control. ParentPage must already be set.
        /// </summary>
        public void BaseForm_GotFocus(object sender, EventArgs e)
        {
            if (MainForm.Instance.activeControl != control)
                ParentPage.LastFocusedForm = FormName;
        }

        /// <summary>
        /// Measures the new font with a temporary auto-sized Label. The panel becomes two pixels
        /// taller than one text line, and each label child becomes one line tall: a preferred
        /// height of 15 gives a 17-pixel panel.
        /// </summary>
        private void StatusPanel_FontChanged(object sender, EventArgs e)
        {
            Label l = new Label();
            Font f = StatusPanelFont;
            l.Font = f;
            l.AutoSize = true;
            l.Text = "TEST";
            StatusPanel.Height = l.PreferredHeight + 2;
            foreach (Control c in StatusPanel.Controls)
            {
                c.Font = f;
                if (c is LabelControl)
                {
                    ((LabelControl)c).Height = l.PreferredHeight;
                }
            }

        }

        /// <summary>
        /// A form that becomes visible while its page is neither the selected nor the floating one,
        /// and that is not modal, is hidden again straight away, so forms of pages in the
        /// background stay hidden. Otherwise VisibleEx follows Visible.
        /// </summary>
        private void BaseForm_VisibleChanged(object sender, EventArgs e)
        {
            if (ParentPage != PageControl.Instance.SelectedPage && ParentPage != PageControl.Instance.FloatingPage && Visible && !Modal)
                HideEx();
            else
                VisibleEx = Visible;
        }

        private void BaseForm_ShowPopup(Point p)
        {
            control.BaseForm_ShowPopup(p);
        }

        /// <summary>
        /// Left and right clicks on the form surface give it focus; other buttons do not.
        /// </summary>
        private void BaseForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
                Focus();
        }

        /// <summary>
        /// Set by SaveClose so that BaseForm_FormClosed skips all its cleanup, which leaves the
        /// form listed on its page and the control's ProcessClosing uncalled.
        /// </summary>
        private bool saveClose = false;
        /// <summary>
        /// On a normal close this restores the window state, removes the form from its page and
        /// from the floating page, hides the caption popups, tells the page list, and finally lets
        /// the control clean up.
        /// </summary>
        private void BaseForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (saveClose)
                return;
            if (WindowState != FormWindowState.Normal)
                WindowState = FormWindowState.Normal;
            if (ParentPage != null)
                ParentPage.RemoveForm(this);
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).HideAllPopups();
            // Called whichever page held the form, so a popup form is removed from the floating
            // page as well.
            PageControl.Instance.FloatingPage.RemoveForm(this);
            PageControl.Instance.Pages.GenerateOnChangeEvent();
            if (control != null)
                control.ProcessClosing();
        }


        /// <summary>
        /// Opens the single-symbol chooser, and a null result (cancel) changes nothing. When the
        /// result holds exactly one paper, it is also broadcast to linked forms.
        /// </summary>
        private void bbiInstrument_ItemClick(object sender, ItemClickEventArgs e)
        {
            Filter filter = InstrumentsControl.SelectSingleSymbol(null, null);
            if (filter == null)
                return;
            Filter = filter;
            if (Filter.PapersList.Count == 1)
                InstrumentSelected(Filter.SecurityID);
        }

        private void bbiClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Removes the instrument in the focused row. Negative row handles, such as no focused data
        /// row, are ignored. The cast expects the hosted control to be a QuotesControl.
        /// </summary>
        private void bbiDelete_ItemClick(object sender, ItemClickEventArgs e)
        {
            int index = GridControl.MainView.FocusedRowHandle;
            if (index >= 0)
                (control as QuotesControl).RemoveInstrument(index);
        }


        /// <summary>
        /// Saves the window state and then hides the form. A maximized form is set back to Normal
        /// first, and ShowEx reapplies the saved state later. A minimized form is hidden without
        /// that step, and VisibleEx is then updated by BaseForm_VisibleChanged.
        /// </summary>
        internal void HideEx()
        {
            if (Visible)
            {
                HiddedWindowState = WindowState;
                if (WindowState == FormWindowState.Minimized)
                    Visible = false;
                else
                {
                    if (WindowState != FormWindowState.Normal)
                        WindowState = FormWindowState.Normal;
                    Visible = false;
                    VisibleEx = false;
                }
            }
        }

        public FormWindowState HiddedWindowState = FormWindowState.Normal;

        /// <summary>
        /// Making a hidden form visible can move it, so the previous Location is put back. A form
        /// that is already visible gets its saved non-normal state back and is marked logically
        /// visible.
        /// </summary>
        internal void ShowEx()
        {
            if (!Visible)
            {
                Point loc = Location;
                Visible = true;
                if (loc != Location)
                    Location = loc;
            }
            else
            {
                if (HiddedWindowState != FormWindowState.Normal)
                    WindowState = HiddedWindowState;
                VisibleEx = true;
            }
        }

        /// <summary>
        /// A hidden form reports the state it had before HideEx, because its live state may have
        /// been set to Normal.
        /// </summary>
        internal FormWindowState GetWindowState()
        {
            if (!VisibleEx)
                return HiddedWindowState;
            return WindowState;
        }

        /// <summary>
        /// Closes without the page bookkeeping of BaseForm_FormClosed, and restores the Normal
        /// state first, as that handler would.
        /// </summary>
        public void SaveClose()
        {
            if (WindowState != FormWindowState.Normal)
                WindowState = FormWindowState.Normal;
            saveClose = true;
            Close();
        }

        /// <summary>
        /// Only a chart in the Normal state recalculates its minimum size when the window is
        /// resized.
        /// </summary>
        private void BaseForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Normal && Type == FormType.Chart && control is ChartingControl)
                (control as ChartingControl).CalcMinimumSize();
        }

        internal void OnPreferencesButtonClick()
        {
            control.OnPrefenrecesButtonClick();
        }

        /// <summary>
        /// The button rectangle is relative to the form's top-left corner, and adding Location
        /// gives screen coordinates just under the button. A button at (120, 4, 16, 16) on a form
        /// at (300, 200) opens the menu at (420, 220).
        /// </summary>
        internal void OnChangeLinkButtonClick(Rectangle parentButtonRect)
        {
            popupMenuLink.ShowPopup(new Point(parentButtonRect.X + Location.X, parentButtonRect.Bottom + Location.Y));
        }

        /// <summary>
        /// Before the menu shows, only the item whose Tag matches the current group is checked.
        /// </summary>
        private void popupMenuLink_Popup(object sender, EventArgs e)
        {
            foreach (BarItemLink link in popupMenuLink.ItemLinks)
            {
                if (link is BarCheckItemLink)
                {
                    BarCheckItem item = (link as BarCheckItemLink).Item as BarCheckItem;
                    item.Checked = (LinkGroupEnum)item.Tag == linkGroup;
                }
            }
        }
        #endregion
        #region Link and sending InstrumentChanged to forms with equal link group

        #region отправка сообщений
        /// <summary>
        /// Sends the message to every form on the selected page, this one included, and each
        /// receiver filters by group. With checkGroup true an unlinked sender sends nothing, and
        /// with it false every form there receives the message. Floating-page forms are not
        /// reached.
        /// </summary>
        public void SendMessage(FormMessageBase message, bool checkGroup = true)
        {
            if (Config.IsLoading)
                return;

            if (checkGroup && (linkGroup == LinkGroupEnum.None))
                return;

            foreach (BaseForm form in PageControl.Instance.SelectedPage.Forms)
                form.ProcessFormMessage(message, linkGroup, checkGroup);
        }

        /// <summary>
        /// Looks among the control's interfaces for IProcessFormMessage&lt;T&gt;, where T is the
        /// message's runtime type, and calls it through reflection. A control that handles only a
        /// base message type is therefore not matched.
        /// </summary>
        public void ProcessFormMessage(FormMessageBase message, LinkGroupEnum link, bool checkGroup = true)
        {
            if (checkGroup && (linkGroup == LinkGroupEnum.None))
                return;

            if (checkGroup && link != linkGroup)
                return;

            if (control != null)
            {
                Type messageProcessorType = typeof(IProcessFormMessage<>).MakeGenericType(message.GetType());

                Type messageProcessorFromControl = control.GetType().GetInterfaces().FirstOrDefault(i => i == messageProcessorType);

                if (messageProcessorFromControl != null)
                {
                    MethodInvoker m = new MethodInvoker(() =>
                    {
                        messageProcessorFromControl.InvokeMember("ProcessFormMessage",
                                                                System.Reflection.BindingFlags.InvokeMethod,
                                                                null,
                                                                control,
                                                                new object[] { message });
                    });
                    // Delivery is queued on the control's thread, so the message is handled after
                    // this method returns. The control needs a window handle for BeginInvoke.
                    control.BeginInvoke(m);
                }
            }
        }

        /// <summary>
        /// Pushes idFI to linked forms on the selected and floating pages, including this form
        /// unless it is passed as sender. Nothing is sent for id 0, an unlinked form or a form that
        /// is not Visible. Each receiver still checks that its own group matches.
        /// </summary>
        public void InstrumentSelected(int idFI, BaseForm sender = null)
        {
            if (Config.IsLoading)
                return;

            if (idFI != 0 && linkGroup != LinkGroupEnum.None && Visible)
            {
                var isInstrumentForbidden = DataStorageShared.IsSecurityForbiddenForTrading(idFI);
                // When the instrument is forbidden for trading, the selector leaves out forms
                // whose type is in FormsNotAllowedForForbiddenSecurities. A permitted instrument
                // lets every form through.
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.SelectedPage, form => !isInstrumentForbidden || !FormsNotAllowedForForbiddenSecurities.Contains(form.Type)))
                    foreach (BaseForm form in frm)
                        if (form != sender)
                            form.InstrumentSelectedOutside(idFI, linkGroup);
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.FloatingPage, form => !isInstrumentForbidden || !FormsNotAllowedForForbiddenSecurities.Contains(form.Type)))
                    foreach (BaseForm form in frm)
                        if (form != sender)
                            form.InstrumentSelectedOutside(idFI, linkGroup);
            }
            // Recorded whether or not anything was sent.
            LastUsedIdFi = idFI;
        }

        /// <summary>
        /// Works like InstrumentSelected, but without the visibility check, the
        /// forbidden-instrument filter or a sender to exclude.
        /// </summary>
        public void NumEDocumentSelected(long numEDocument)
        {
            if (Config.IsLoading)
                return;

            if (numEDocument != 0 && linkGroup != LinkGroupEnum.None)
            {
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.SelectedPage))
                {
                    foreach (BaseForm form in frm)
                        form.NumEDocumentSelectedOutside(numEDocument, linkGroup);
                }
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.FloatingPage))
                {
                    foreach (BaseForm form in frm)
                        form.NumEDocumentSelectedOutside(numEDocument, linkGroup);
                }
            }
        }

        /// <summary>
        /// Broadcasts the object to linked forms, and then also selects the instrument of the
        /// object's balance if one is mapped.
        /// </summary>
        public void ObjectSelected(int idObject)
        {
            if (Config.IsLoading)
                return;

            if (idObject != 0 && linkGroup != LinkGroupEnum.None)
            {
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.SelectedPage))
                    foreach (BaseForm form in frm)
                        form.ObjectSelectedOutside(idObject, linkGroup);
                using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.FloatingPage))
                    foreach (BaseForm form in frm)
                        form.ObjectSelectedOutside(idObject, linkGroup);
            }

            // This lookup runs even for id 0 or an unlinked form. A mapped balance then goes
            // through InstrumentSelected, which applies its own checks.
            var bld = DataStorageShared.ObjectBalanceIdFIs[idObject];

            if (bld != null)
                InstrumentSelected(bld.IdFiBalance);
        }

        /// <summary>
        /// Has no loading check and no zero-id check. A linked receiver calls its control directly,
        /// so that control must not be null.
        /// </summary>
        public void GroupIndexChanged(GridGroupType groupType, int IdGroup)
        {
            using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.SelectedPage))
                foreach (BaseForm form in frm)
                    form.GroupSelectedOutside(groupType, IdGroup, linkGroup);
            using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.FloatingPage))
                foreach (BaseForm form in frm)
                    form.GroupSelectedOutside(groupType, IdGroup, linkGroup);
        }
        #endregion


        /// <summary>
        /// Receiver side: the call is ignored unless this form is in the same non-None group. A
        /// control without IGroupOutsideSelection ignores it, and a NotImplementedException from
        /// the setter is caught, so a control can leave out one kind of selection.
        /// </summary>
        private void InstrumentSelectedOutside(int idFI, LinkGroupEnum link)
        {
            if (this.linkGroup == LinkGroupEnum.None)
                return;
            else if (link != this.linkGroup)
                return;
            IGroupOutsideSelection selectionControl = control as IGroupOutsideSelection;
            if (selectionControl == null)
                return;
            try
            {
                selectionControl.GroupInstrument = idFI;
            }
            catch (NotImplementedException) { }
        }

        private void NumEDocumentSelectedOutside(long numEDocument, LinkGroupEnum link)
        {
            if (this.linkGroup == LinkGroupEnum.None)
                return;
            else if (link != this.linkGroup)
                return;
            IGroupOutsideSelection selectionControl = control as IGroupOutsideSelection;
            if (selectionControl == null)
                return;
            try
            {
                selectionControl.GroupNumEDocument = numEDocument;
            }
            catch (NotImplementedException) { }
        }

        /// <summary>
        /// Sets this form's own account codes first, which raises SelectedAccountChanged on a
        /// change, even for id 0. It then broadcasts within ParentPage, or the selected page when
        /// there is none, and within the floating page. The broadcast filters by LinkGroup, not
        /// LinkGroupAccount.
        /// </summary>
        public void SubAccountSelected(int idSubAccount)
        {
            if (Config.IsLoading)
                return;

            SelectedAccount = DataStorageSharedHelper.GetCodeBySubAccountId(idSubAccount);
            SelectedAccountOrigin = DataStorageSharedHelper.GetCodeBySubAccountId(idSubAccount, false);

            // Id 0 still updates this form's own codes above but reaches no other form.
            if (idSubAccount == 0)
                return;
            using (PageInfo.FormSelector frm = new PageInfo.FormSelector(ParentPage ?? PageControl.Instance.SelectedPage))
                foreach (BaseForm form in frm)
                {
                    form.SubAccountSelectedOutside(idSubAccount, linkGroup);
                    // A linked form hosting a NewOrderControl also gets this form's current
                    // SecurityID, when it is non-zero. This happens only on the first page, not
                    // the floating one.
                    if (form.control is NewOrderControl && linkGroup != LinkGroupEnum.None && this.Filter != null && this.Filter.SecurityID != 0)
                        form.InstrumentSelectedOutside(this.Filter.SecurityID, linkGroup);
                }
            using (PageInfo.FormSelector frm = new PageInfo.FormSelector(PageControl.Instance.FloatingPage))
                foreach (BaseForm form in frm)
                    form.SubAccountSelectedOutside(idSubAccount, linkGroup);
        }

        /// <summary>
        /// Same receiver rules as InstrumentSelectedOutside, applied to the sub-account.
        /// </summary>
        private void SubAccountSelectedOutside(int idSubAccount, LinkGroupEnum link)
        {
            if (this.linkGroup == LinkGroupEnum.None)
                return;
            else if (link != this.linkGroup)
                return;
            IGroupOutsideSelection selectionControl = control as IGroupOutsideSelection;
            if (selectionControl == null)
                return;
            try
            {
                selectionControl.GroupSubAccount = idSubAccount;
            }
            catch (NotImplementedException) { }
        }

        private void ObjectSelectedOutside(int idObject, LinkGroupEnum link)
        {
            if (this.linkGroup == LinkGroupEnum.None)
                return;
            else if (link != this.linkGroup)
                return;
            IGroupOutsideSelection selectionControl = control as IGroupOutsideSelection;
            if (selectionControl == null)
                return;
            try
            {
                selectionControl.GroupObject = idObject;
            }
            catch (NotImplementedException) { }
        }

        /// <summary>
        /// Unlike the other receivers there is no interface check: the control is called directly
        /// for a matching group.
        /// </summary>
        private void GroupSelectedOutside(GridGroupType groupType, int idGroup, LinkGroupEnum link)
        {
            if (this.linkGroup == LinkGroupEnum.None)
                return;
            else if (link != this.linkGroup)
                return;
            control.LinkedGroupChanged(groupType, idGroup);
        }

        #endregion
        #region Link Buttons

        /// <summary>
        /// The Tag set in BaseFormCreator decides the group, so all four menu items share this one
        /// handler.
        /// </summary>
        private void barCheckItemAny_ItemClick(object sender, ItemClickEventArgs e)
        {
            LinkGroup = (LinkGroupEnum)((e.Item as BarCheckItem).Tag);
        }

        private void barCheckItemAnyAccount_ItemClick(object sender, ItemClickEventArgs e)
        {
            LinkGroupAccount = (LinkGroupEnum)((e.Item as BarCheckItem).Tag);
        }

        #endregion
        #region panelHide

        /// <summary>
        /// Removes the border, shows the thin top strip and pushes the content down by the strip's
        /// height, then puts back the outer size it had before. Each call attaches another Paint
        /// handler that draws a one-pixel outline in the caption colour.
        /// </summary>
        public void DoHideFormCaption()
        {
            int h = Height;
            int w = Width;
            using (new TemporalState(this))
            {
                HideFormCaption = true;
                panelHideCaption.BorderStyle = BorderStyle.None;

                panelHideCaption.Visible = true;
                panelHideCaption.Paint += (sender, e) =>
                {
                    e.Graphics.DrawRectangle(new Pen(Core.AppConfig.Appearance.CaptionForeColor, 1f), new Rectangle(e.ClipRectangle.Location, new Size(e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1)));
                };
                System.Windows.Forms.Padding padding = panelControl1.Padding;
                // With the 5-pixel strip from the designer, a top padding of 0 becomes 5.
                // panelHideCaption_MouseClick subtracts the same height again.
                padding.Top += panelHideCaption.Height;
                panelControl1.Padding = padding;

                Height = h;
                Width = w;
            }
        }

        /// <summary>
        /// Handles MouseUp on the strip and brings the caption back, undoing DoHideFormCaption. It
        /// then lets controls whose buttons depend on the caption redraw them, and restores the
        /// outer size.
        /// </summary>
        private void panelHideCaption_MouseClick(object sender, MouseEventArgs e)
        {
            int currentHeight = Height;
            int currentWidth = Width;
            using (new TemporalState(this))
            {
                panelHideCaption.Visible = false;
                HideFormCaption = false;

                FormMoving = false;
                System.Windows.Forms.Padding padding = panelControl1.Padding;
                padding.Top -= panelHideCaption.Height;
                panelControl1.Padding = padding;

                // Only these three control types have caption-dependent buttons to redraw. Other
                // controls are left as they are.
                if (control is ChartingControl)
                {
                    ((ChartingControl)control).InvalidateTimeframeButton();
                }
                else if (control is DetailedQuotesControl)
                {
                    (control as DetailedQuotesControl).InvalidateCompactModeView();
                }
                else if (control is MarketTradesControl)
                {
                    (control as MarketTradesControl).InvalidateSimbolButtons();
                }

                Height = currentHeight;
                Width = currentWidth;
            }
        }

        /// <summary>
        /// On every Shown the strip starts hidden. A form whose HideFormCaption is true, from the
        /// persisted flag or a None border, switches to the captionless layout at that point.
        /// </summary>
        private void BaseForm_panelHideShown(object sender, EventArgs e)
        {
            panelHideCaption.Visible = false;
            if (HideFormCaption)
            {
                DoHideFormCaption();
            }
        }

        #endregion

        public void InitCustomButtons()
        {
            if (FormPainter is ADFormPainter)
            {
                ((ADFormPainter)FormPainter).InitCustomButtons();
            }
        }

        /// <summary>
        /// Adds the caption link button except for the listed types, which get none. Nothing is
        /// added when no control was inserted.
        /// </summary>
        private void AddStandardSystemButtons()
        {
            if (ControlsCollection.Count < 1)
                return;

            switch (Type)
            {
                case FormType.News:
                case FormType.Signals:
                case FormType.StrategiesLibrary:
                case FormType.MTSOptimizationReport:
                case FormType.Instruments:
                case FormType.Chat:
                case FormType.Messages:
                case FormType.StrategiesSelect:
                case FormType.EquityChart:
                case FormType.PhoneSession:
                case FormType.ReadyRobotsLibrary:
                case FormType.ChartLocalData:
                case FormType.CreateRobotPortfolio:
                    break;

                default:
                    if (FormPainter is ADFormPainter)
                        ((ADFormPainter)FormPainter).AddSystemButton(this, ButtonKind.Link);
                    break;
            }
        }

        /// <summary>
        /// Used for popup forms. Pressing the pin calls AttachForm through
        /// ProcessSystemCaptionButton.
        /// </summary>
        public void AddPinButton()
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).AddSystemButton(this, ButtonKind.Pin);
        }

        /// <summary>
        /// Marks a chart active. Unless the main window is minimized or this form is maximized, it
        /// brings up all page forms, then this form, then the main window; otherwise only this form
        /// is brought forward.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            bool needActivateOtherForms = MainForm.Instance.WindowState != FormWindowState.Minimized && WindowState != FormWindowState.Maximized;

            if (Type == FormType.Chart)
            {
                (control as ChartingControl).Active = true;
            }

            if (needActivateOtherForms)
                PageControl.Instance.ShowAllForms(this);

            BringToFrontEx();
            if (needActivateOtherForms)
                MainForm.Instance.BringToFrontEx();
        }



        /// <summary>
        /// Precondition: the button for action, if there is one, must be a CaptionComboBox. A
        /// missing button is ignored.
        /// </summary>
        public void SetCaptionComboboxProperties(ToolBarAction action, FillItemsHandler fillItems, bool addAll, bool addEmpty)
        {
            CaptionComboBox button = (CaptionComboBox)GetADCaptionButton(action);
            if (button != null)
            {
                button.FillItems = fillItems;
                button.AddElementAll = addAll;
                button.AddElementEmpty = addEmpty;
            }
        }
        public void HideAllPopups()
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).HideAllPopups();
        }

        /// <summary>
        /// всплывающий текст для кнопок заголовка
        /// </summary>
        private readonly System.Windows.Forms.ToolTip toolTip = new System.Windows.Forms.ToolTip();
        // таймер для спрятать подсказку по истечению определенного времени
        private readonly System.Windows.Forms.Timer toolTipHideTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Not readonly, because toolTipShowTimer_Tick and Dispose set it to null. Code outside its
        /// own Tick handler checks it for null.
        /// </summary>
        private System.Windows.Forms.Timer toolTipShowTimer = new System.Windows.Forms.Timer();

        private bool canShowToolTip = true;
        // текущая кнопка
        private ADCaptionButton _currentButton;

        /// <summary>
        /// Clears the current button, blocks further tooltips and hides the tooltip. Any exception
        /// is ignored.
        /// </summary>
        private void toolTipHideTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (IsDisposed) return;
                canShowToolTip = false;
                SetCurrentButton(null, 4);
                toolTip.Hide(this);
                toolTipHideTimer.Stop();
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Shows the tooltip only if the cursor is still inside the current button, and puts it
        /// centred two pixels below the button. After one attempt with a current button, the timer
        /// is stopped and dropped.
        /// </summary>
        private void toolTipShowTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (IsDisposed)
                {
                    toolTipShowTimer.Stop();
                    return;
                }
                ADCaptionButton btn = GetCurrentButton();
                if (canShowToolTip && btn != null)
                {
                    Rectangle r = btn.ButtonRectangle;
                    Point cursorPosition = Cursor.Position;
                    // Converts the cursor to form-relative coordinates. A form at (300, 200) and a
                    // cursor at (430, 210) give (130, 10), which lies inside a button at (120, 4,
                    // 16, 16), so the tip goes to (128, 22).
                    cursorPosition.X -= Left;
                    cursorPosition.Y -= Top;
                    if (r.Contains(cursorPosition))
                    {
                        Point point = new Point(r.Left + r.Width / 2, r.Bottom + 2);
                        toolTip.Show(btn.ToolTipText, this, point);
                        toolTipHideTimer.Start();
                    }
                    toolTipShowTimer.Stop();
                    toolTipShowTimer = null;
                }
            }
            catch (Exception xcp)
            {
                LogFileManager.AddError("toolTip.Show exception", xcp, "error");
            }
        }

        /// <summary>
        /// Every read and write of _currentButton goes through this lock.
        /// </summary>
        private readonly object objButtonLock = new object();

        private ADCaptionButton GetCurrentButton()
        {
            lock (objButtonLock)
            {
                return _currentButton;
            }
        }

        private void SetCurrentButton(ADCaptionButton value, int istep)
        {
            lock (objButtonLock)
            {
                _currentButton = value;
            }

        }



        /// <summary>
        /// Checks only the account item whose Tag matches _linkGroupAccount. Links that are not
        /// check items are skipped by OfType.
        /// </summary>
        private void popupMenuLinkAccount_Popup(object sender, EventArgs e)
        {
            foreach (BarCheckItemLink link in popupMenuLinkAccount.ItemLinks.OfType<BarCheckItemLink>())
            {
                BarCheckItem item = link.Item as BarCheckItem;
                item.Checked = (LinkGroupEnum)item.Tag == _linkGroupAccount;
            }

        }

        public void ShowToolbar()
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).ShowToolbar();
        }

        public void HideToolbar()
        {
            if (FormPainter is ADFormPainter)
                ((ADFormPainter)FormPainter).HideToolbar();
        }

        public bool IsShowToolbar
        {
            get
            {
                return FormPainter is ADFormPainter && ((ADFormPainter)FormPainter).IsShowToolBar;
            }
            set
            {
                if (FormPainter is ADFormPainter)
                {
                    ((ADFormPainter)FormPainter).IsShowToolBar = value;
                }
            }
        }

        /// <summary>
        /// Offers the HideFormCaption action for every type except Certificates and Instruments,
        /// followed by the control's own actions. The control must not be null.
        /// </summary>
        public virtual IEnumerable<ToolBarActionAndData> GetAllowedActions()
        {
            List<ToolBarActionAndData> result = new List<ToolBarActionAndData>();

            switch (Type)
            {
                case FormType.Certificates:
                case FormType.Instruments:
                    break;
                default:
                    result.Add(new ToolBarActionAndData(ToolBarAction.HideFormCaption));
                    break;
            }

            result.AddRange(control.GetAllowedActions());

            return result;
        }

        /// <summary>
        /// Clears the given collection and fills it with each custom button's action, in list
        /// order.
        /// </summary>
        public virtual void GetVisibleActions(ICollection<ToolBarActionAndData> actions)
        {
            actions.Clear();
            foreach (ADCaptionButton button in _customButtons)
            {
                actions.Add(button.Action);
            }
        }

        /// <summary>
        /// Returns false without a change when the painter is not an ADFormPainter; otherwise the
        /// painter's result is returned.
        /// </summary>
        public virtual bool AddCustomButton(ToolBarActionAndData action)
        {
            if (!(FormPainter is ADFormPainter))
                return false;
            return ((ADFormPainter)FormPainter).AddCustomButton(action);
        }

        public virtual bool DelCustomButton(ToolBarActionAndData action)
        {

            if (!(FormPainter is ADFormPainter))
                return false;
            return ((ADFormPainter)FormPainter).DelCustomButton(action);
        }

        /// <summary>
        /// Skips buttons whose Action is null, unlike GetADCaptionButton.
        /// </summary>
        public virtual ADCaptionButton GetButtonByAction(ToolBarAction action)
        {
            return CustomButtons.FirstOrDefault(b => b.Action != null && b.Action.Action == action);
        }

        public ADCaptionButtonSystem GetSystemButtonByKind(ButtonKind kind)
        {
            return SystemButtons.OfType<ADCaptionButtonSystem>().FirstOrDefault(b => b.Kind == kind);
        }

        /// <summary>
        /// With a caption, the minimum width is the width of all system buttons plus the
        /// left-submenu custom buttons plus 75: two 16-pixel system buttons and one 20-pixel left
        /// button give 127. Without a caption it is just 75. The height is left as it was.
        /// </summary>
        public void RecalcMinimumSize()
        {
            if (!HideFormCaption)
            {
                MinimumSize = new Size(Math.Max(
                                    _systemButtons.Sum(b => b.ButtonRectangle.Width) + _customButtons
                                    .Where(b => b.Action.SubMenu == AdSubMenus.asmLeft)
                                    .Sum(b => b.ButtonRectangle.Width), 0) + 75,
                                   MinimumSize.Height);
            }
            else
            {
                MinimumSize = new Size(75, MinimumSize.Height);
            }
        }

        #region Событие FormCaptionButtonPressed

        /// <summary>
        /// Raised by ProcessCustomCaptionButton for each custom caption button pressed.
        /// </summary>
        public event FormCaptionButtonHandler FormCaptionButtonPressed;

        #endregion
        #region Событие OnFormCaptionSystemButton

        /// <summary>
        /// Receives the system caption buttons that ProcessSystemCaptionButton does not handle
        /// itself.
        /// </summary>
        public event FormCaptionSystemButtonHandler OnFormCaptionSystemButton;

        #endregion

        #region Событие CustomButtonsInited

        /// <summary>
        /// Raised at the end of BaseFormCreator once the caption buttons exist, and only when a
        /// control was created.
        /// </summary>
        public event CustomButtonsInitedHandler CustomButtonsInited;

        #endregion

        /// <summary>
        /// Refreshes the control on every Shown, in addition to the refresh done after the template
        /// is applied in BaseFormCreator.
        /// </summary>
        private void BaseForm_Shown(object sender, EventArgs e)
        {
            if (control != null)
                control.RefreshControl();
        }

        #region CaptionCombo

        public bool HasComboCaption { get; set; }

        public Rectangle GetFormCaptionBounds()
        {
            return ((ADFormPainter)FormPainter).CaptionTextBounds;
        }

        /// <summary>
        /// When set, this delegate alone decides the result of CaptionPressed, and the combo is not
        /// used.
        /// </summary>
        public Func<MouseEventArgs, bool> OnCaptionPressed;

        /// <summary>
        /// Returns true when the press was handled: the delegate's answer, or true whenever
        /// HasComboCaption is set, even if CaptionCombo is null.
        /// </summary>
        public bool CaptionPressed(MouseEventArgs e)
        {
            if (OnCaptionPressed != null)
            {
                return OnCaptionPressed(e);
            }
            if (HasComboCaption)
            {
                if (CaptionCombo != null)
                {
                    CaptionCombo.ButtonPressed();
                }
                return true;
            }
            return false;
        }
        #endregion

        public CaptionComboBox CaptionCombo;

        /// <summary>
        /// A form without a control is always saved; otherwise the control decides.
        /// </summary>
        public bool NeedToSaveToConfig()
        {
            return control == null || control.NeedToSaveToConfig();
        }

        /// <summary>
        /// Opens a modal help window for this form and disposes it when it closes.
        /// </summary>
        private void BaseForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            using (XtraForm form = HelpFormFactory.CreateHelpForm(this))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// If the control refuses to close, closing is cancelled and PageControl hides the form
        /// instead, so the form and its control stay alive.
        /// </summary>
        private void BaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (control != null && !control.FormClosing(sender, e))
            {
                e.Cancel = true;
                PageControl.Instance.Hide(this);
            }
        }


        /// <summary>
        /// Refuses PhoneSession and CreateRobotPortfolio, which need a control that already exists.
        /// Other types are built on pageInfo and not shown.
        /// </summary>
        internal static bool TryBuild(FormType type, PageInfo pageInfo, out BaseForm form)
        {
            if (type == FormType.PhoneSession || type == FormType.CreateRobotPortfolio)
            {
                form = null;
            }
            else
            {
                form = new BaseForm(type, pageInfo);
            }
            return form != null;
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.PopupMenu popupMenuBase;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemOptions;
        private DevExpress.XtraBars.BarButtonItem bbiDelete;
        public DevExpress.XtraEditors.PanelControl StatusPanel;
        public DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraBars.BarCheckItem barCheckItemNone;
        private DevExpress.XtraBars.BarCheckItem barCheckItemRed;
        private DevExpress.XtraBars.BarCheckItem barCheckItemBlue;
        private DevExpress.XtraBars.BarCheckItem barCheckItemGreen;
        private DevExpress.XtraBars.PopupMenu popupMenuLink;
        private DevExpress.XtraBars.BarCheckItem barCheckItemNoneAccount;
        private DevExpress.XtraBars.PopupMenu popupMenuLinkAccount;
        private DevExpress.XtraBars.BarCheckItem barCheckItemRedAccount;
        private DevExpress.XtraBars.BarCheckItem barCheckItemGreenAccount;
        private DevExpress.XtraBars.BarCheckItem barCheckItemBlueAccount;
        private DevExpress.XtraBars.PopupMenu popupMenuAccounts;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAccountNone;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private System.Windows.Forms.Panel panelHideCaption;

        /// <summary>
        /// Designer layout: it creates the menus, the link check items, the panels and the
        /// hidden-caption strip, and connects the handlers that Dispose removes again.
        /// BaseFormCreator calls it, so the designer fields exist only after that call.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.popupMenuBase = new DevExpress.XtraBars.PopupMenu(this.components);
            this.bbiDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemOptions = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barCheckItemNone = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemRed = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemBlue = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemGreen = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemNoneAccount = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemRedAccount = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemGreenAccount = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckItemBlueAccount = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemAccountNone = new DevExpress.XtraBars.BarButtonItem();
            this.StatusPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.popupMenuLink = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupMenuLinkAccount = new DevExpress.XtraBars.PopupMenu(this.components);
            this.popupMenuAccounts = new DevExpress.XtraBars.PopupMenu(this.components);
            this.panelHideCaption = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuBase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuLink)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuLinkAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuAccounts)).BeginInit();
            this.SuspendLayout();

            this.popupMenuBase.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.bbiDelete),
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemOptions)});
            this.popupMenuBase.Manager = this.barManager1;
            this.popupMenuBase.Name = "popupMenuBase";

            this.bbiDelete.Caption = "Удалить";
            this.bbiDelete.Id = 8;
            this.bbiDelete.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Delete);
            this.bbiDelete.Name = "bbiDelete";
            this.bbiDelete.ShortcutKeyDisplayString = "Del";
            this.bbiDelete.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.bbiDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDelete_ItemClick);

            this.barButtonItemOptions.Caption = "Настроить...";
            this.barButtonItemOptions.Id = 3;
            this.barButtonItemOptions.Name = "barButtonItemOptions";

            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                this.barButtonItemOptions,
                this.bbiDelete,
                this.barCheckItemNone,
                this.barCheckItemRed,
                this.barCheckItemBlue,
                this.barCheckItemGreen,
                this.barCheckItemNoneAccount,
                this.barCheckItemRedAccount,
                this.barCheckItemGreenAccount,
                this.barCheckItemBlueAccount,
                this.barButtonItemAccountNone});
            this.barManager1.MaxItemId = 25;

            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(202, 0);

            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 236);
            this.barDockControlBottom.Size = new System.Drawing.Size(202, 0);

            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 236);

            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(202, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 236);

            this.barCheckItemNone.Caption = "Без связи";
            this.barCheckItemNone.Id = 15;
            this.barCheckItemNone.Name = "barCheckItemNone";
            this.barCheckItemNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAny_ItemClick);

            this.barCheckItemRed.Caption = "группа 1";
            this.barCheckItemRed.Glyph = ProjectResources.LinkButtonRed;
            this.barCheckItemRed.Id = 16;
            this.barCheckItemRed.Name = "barCheckItemRed";
            this.barCheckItemRed.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAny_ItemClick);

            this.barCheckItemBlue.Caption = "группа 3";
            this.barCheckItemBlue.Glyph = ProjectResources.LinkButtonBlue;
            this.barCheckItemBlue.Id = 17;
            this.barCheckItemBlue.Name = "barCheckItemBlue";
            this.barCheckItemBlue.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAny_ItemClick);

            this.barCheckItemGreen.Caption = "группа 2";
            this.barCheckItemGreen.Glyph = ProjectResources.LinkButtonGreen;
            this.barCheckItemGreen.Id = 18;
            this.barCheckItemGreen.Name = "barCheckItemGreen";
            this.barCheckItemGreen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAny_ItemClick);

            this.barCheckItemNoneAccount.Caption = "Без связи";
            this.barCheckItemNoneAccount.Id = 20;
            this.barCheckItemNoneAccount.Name = "barCheckItemNoneAccount";
            this.barCheckItemNoneAccount.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAnyAccount_ItemClick);

            this.barCheckItemRedAccount.Caption = "группа 1";
            this.barCheckItemRedAccount.Glyph = ProjectResources.Link2AccountButtonRed;
            this.barCheckItemRedAccount.Id = 21;
            this.barCheckItemRedAccount.Name = "barCheckItemRedAccount";
            this.barCheckItemRedAccount.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAnyAccount_ItemClick);

            this.barCheckItemGreenAccount.Caption = "группа 2";
            this.barCheckItemGreenAccount.Glyph = ProjectResources.Link2AccountButtonGreen;
            this.barCheckItemGreenAccount.Id = 22;
            this.barCheckItemGreenAccount.Name = "barCheckItemGreenAccount";
            this.barCheckItemGreenAccount.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAnyAccount_ItemClick);

            this.barCheckItemBlueAccount.Caption = "группа 3";
            this.barCheckItemBlueAccount.Glyph = ProjectResources.Link2AccountButtonBlue;
            this.barCheckItemBlueAccount.Id = 23;
            this.barCheckItemBlueAccount.Name = "barCheckItemBlueAccount";
            this.barCheckItemBlueAccount.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barCheckItemAnyAccount_ItemClick);

            this.barButtonItemAccountNone.Id = 24;
            this.barButtonItemAccountNone.Name = "barButtonItemAccountNone";

            this.StatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.StatusPanel.Location = new System.Drawing.Point(0, 220);
            this.StatusPanel.Name = "StatusPanel";
            this.StatusPanel.Size = new System.Drawing.Size(202, 16);
            this.StatusPanel.TabIndex = 4;
            this.StatusPanel.Visible = false;

            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(202, 220);
            this.panelControl1.TabIndex = 9;

            this.popupMenuLink.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemNone),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemRed, true),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemGreen),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemBlue)});
            this.popupMenuLink.Manager = this.barManager1;
            this.popupMenuLink.Name = "popupMenuLink";
            this.popupMenuLink.Popup += new System.EventHandler(this.popupMenuLink_Popup);

            this.popupMenuLinkAccount.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemNoneAccount),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemRedAccount),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemGreenAccount),
                new DevExpress.XtraBars.LinkPersistInfo(this.barCheckItemBlueAccount)});
            this.popupMenuLinkAccount.Manager = this.barManager1;
            this.popupMenuLinkAccount.Name = "popupMenuLinkAccount";
            this.popupMenuLinkAccount.Popup += new System.EventHandler(this.popupMenuLinkAccount_Popup);

            this.popupMenuAccounts.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAccountNone)});
            this.popupMenuAccounts.Manager = this.barManager1;
            this.popupMenuAccounts.Name = "popupMenuAccounts";

            this.panelHideCaption.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHideCaption.Location = new System.Drawing.Point(0, 0);
            this.panelHideCaption.Margin = new System.Windows.Forms.Padding(0);
            this.panelHideCaption.MinimumSize = new System.Drawing.Size(5, 5);
            this.panelHideCaption.Name = "panelHideCaption";
            this.panelHideCaption.Size = new System.Drawing.Size(202, 5);
            this.panelHideCaption.TabIndex = 14;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(202, 236);
            this.Controls.Add(this.panelHideCaption);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.HelpButton = true;
            this.MinimizeBox = false;
            this.Name = "BaseForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "BaseForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BaseForm_FormClosed);
            this.Shown += new System.EventHandler(this.BaseForm_Shown);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.BaseForm_HelpRequested);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BaseForm_MouseUp);
            this.Resize += new System.EventHandler(this.BaseForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuBase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StatusPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuLink)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuLinkAccount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuAccounts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
