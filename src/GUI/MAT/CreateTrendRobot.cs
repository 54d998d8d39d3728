/*
 * Shows a chart snapshot and builds a trading-script robot from rules tied to the lines drawn on
 * it. The user picks a line from the tree lookup popup (or by clicking it on the picture), which
 * previews it in the next pen color, and "Создать правило" turns it into a rule card whose
 * condition, action and optional stop are edited in the card view. Every change redraws the
 * picture from the untouched original plus one line per rule. Creating validates the rules, fills
 * a script template in GenerateCode and sets RobotName, RobotSource and DialogResult.OK before
 * closing. The editor path compiles the generated script first and adds a drop-down item that
 * creates the robot from the edited strategy instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using GUI.Charting;
using GUI.MAT.Helper;
using MTS;
using TA.Script;

namespace GUI.MAT
{
	/// <summary>
	/// Форма для создания робота, реагирующего на пересечение цеовй линией, уровнем и тд
	/// </summary>
	public partial class CreateTrendRobot : ADForm
	{
		/// <summary>
		/// Последняя выбранная стратегия в выпадающем меню
		/// </summary>
		public MTSItem LastChangedStrategy { get; private set; }

		/// <summary>
		/// Имя созданного робота
		/// </summary>
		public string RobotName { get; private set; }

		/// <summary>
		/// Код созданного робота
		/// </summary>
		public string RobotSource { get; private set; }

		/// <summary>
		/// The snapshot as received; it is never drawn on, so each redraw can start again from a
		/// clean copy.
		/// </summary>
		private readonly Bitmap originalBitmap;
		/// <summary>
		/// Working copy that DrawLine repaints from originalBitmap and then draws the rule lines
		/// and the preview line onto.
		/// </summary>
		private Bitmap withLinesBitmap;

		/// <summary>
		/// One pen per color slot: slot i colors rule i on the picture and on its card swatch, and
		/// the slot after the last rule colors the preview line.
		/// </summary>
		private List<Pen> linePens;

		/// <summary>
		/// Flat list fed to the tree lookup; the tree nests its items through the Id and ParentId
		/// key fields set in the designer.
		/// </summary>
		private List<IParentChild> wholeList;

		/// <summary>
		/// Данные с правилами торговли, отображаемые на карточках
		/// </summary>
		private List<TrendRobotRule> rulesDataSource = new List<TrendRobotRule>();

		/// <summary>
		/// Доступные действия при закрытии бара
		/// </summary>
		private List<TrendRobotAction> closeActions = new List<TrendRobotAction>();

		/// <summary>
		/// Список условий для правила в момент закрытия бара
		/// </summary>
		private readonly List<CrossType> closeCrossTypes = new List<CrossType>();

		/// <summary>
		/// Список условий для правила внутри бара
		/// </summary>
		private readonly List<CrossType> inBarCrossTypes = new List<CrossType>();

		/// <summary>
		/// Created lazily from the first node font seen and released in Dispose.
		/// </summary>
		private Font boldFont = null;

		/// <summary>
		/// Set by the popup's own buttons just before they close it; QueryCloseUp refuses any other
		/// way of closing while it is false.
		/// </summary>
		private bool buttonClicked = false;
		/// <summary>
		/// Stays false until the first failed validation, then stays true so missing fields are
		/// outlined in red from then on.
		/// </summary>
		private bool showErrors;

		/// <summary>
		/// Created on the first successful editor run; it holds outside references, so Dispose
		/// unhooks it.
		/// </summary>
		private PopupMenuDescendant popupMenu;

		/// <summary>
		/// Создание экземпляра
		/// </summary>
		public CreateTrendRobot()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Создание экземпляра
		/// </summary>
		public CreateTrendRobot(CreateTrendRobotData createTrendRobotData)
		{
			// Three pens cover at most two rules plus one preview line, the limit the popup's
			// select button enforces.
			this.linePens = new List<Pen>()
			                {
				                new Pen(Color.Red, 2),
				                new Pen(Color.Blue, 2),
				                new Pen(Color.Green, 2)
			                };

			// Every close-time action wraps one of the SignalPoint slippage actions; the same list
			// also serves in-bar checking.
			foreach (AvailableActions action in SignalPoint.SlippageActions)
			{
				TrendRobotAction robotAction = new TrendRobotAction(action);
				this.closeActions.Add(robotAction);
			}

			this.closeCrossTypes.AddRange(new[]
			                              {
				                              CrossType.CloseAbove, CrossType.CloseBelow,
				                              CrossType.LowAbove, CrossType.HighBelow,
				                              CrossType.CrossAbove, CrossType.CrossBelow,
				                              CrossType.HighAboveCloseBelow, CrossType.LowBelowCloseAbove
			                              });
			// In-bar checking offers only the two close-based conditions; rbClose_CheckedChanged
			// clears any rule condition outside the active list.
			this.inBarCrossTypes.AddRange(new[]
			                              {
				                              CrossType.CloseAbove, CrossType.CloseBelow
			                              });

			// Must run before any control below is touched, because it creates them.
			this.InitializeComponent();

			//Запретить менюшку пикчер эдит
			this.pictureEdit1.Properties.ContextMenuStrip = new ContextMenuStrip();

			this.originalBitmap = createTrendRobotData.Bitmap;
			// A separate copy so that drawing lines never alters originalBitmap.
			this.withLinesBitmap = new Bitmap(this.originalBitmap);
			this.pictureEdit1.Image = this.originalBitmap;

			// Scrolls horizontally by the image-space gap between the point under the mouse and
			// the viewport center; for example, if the mouse maps to image X 900 and the center to
			// 400, the scroll moves right by 500.
			Point screenMouse = this.pictureEdit1.PointToClient(Control.MousePosition);
			Point imgCenter = this.pictureEdit1.ViewportToImage(new Point(this.pictureEdit1.Width / 2, this.pictureEdit1.Height / 2));
			Point imgMouse = this.pictureEdit1.ViewportToImage(screenMouse);
			int diff = imgMouse.X - imgCenter.X;
			this.pictureEdit1.HorizontalScrollPosition += diff;
			this.pictureEdit1.Refresh();

			// Plain lines first, then trends, then each Fibonacci group followed directly by its
			// own sub-lines.
			this.wholeList = new List<IParentChild>(createTrendRobotData.Lines);
			this.wholeList.AddRange(createTrendRobotData.Trends);
			foreach (MultiLinesPrimitive multi in createTrendRobotData.Fibos)
			{
				this.wholeList.Add(multi);
				foreach (TrendRobotLine sub in multi.Lines)
				{
					this.wholeList.Add(sub);
				}
			}

			// A null edit value with null input allowed keeps "[Выберите линию]" shown, since
			// CloseUp never accepts a picked value.
			this.treeListLookUpEditLines.EditValue = null;
			this.treeListLookUpEditLines.Properties.AllowNullInput = DefaultBoolean.True;
			this.treeListLookUpEditLines.Properties.DataSource = this.wholeList;
			this.treeListLookUpEditLines.Properties.TreeList.NodeCellStyle += this.TreeList_NodeCellStyle;
			this.treeListLookUpEditLines.Properties.TreeList.FocusedNodeChanged += this.TreeList_FocusedNodeChanged;
			this.treeListLookUpEditLines.Properties.TreeList.BeforeFocusNode += this.TreeList_BeforeFocusNode;

			this.repositoryItemLookUpEdit1.DisplayMember = "Name";
			this.repositoryItemLookUpEdit1.NullText = "[не задано]";
			this.repositoryItemLookUpEdit3.NullText = "[не задано]";
			this.repositoryItemButtonEdit1.NullText = "[без стопа]";

			// Default stop choice; GetStopConditions reads these radio buttons when the code is
			// generated.
			this.rbAfterClose.Checked = true;

			this.gridControl1.DataSource = this.rulesDataSource;

			// Adding or removing cards changes the row count, which re-evaluates whether the
			// create and editor buttons are usable.
			this.cardView1.RowCountChanged += (sender, e) => 
			{
				this.CheckCreateButtonEnabled();
			};

			this.CheckCreateButtonEnabled();

			// Placed last because it raises rbClose_CheckedChanged, which gives both lookup
			// editors their data sources and needs the grid already bound.
			this.rbClose.Checked = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The pens, bitmaps and bold font are owned by this form, so they are released
				// here rather than left to the components container.
				this.boldFont?.Dispose();
				foreach (Pen pen in this.linePens)
				{
					pen.Dispose();
				}

				this.linePens.Clear();

				this.pictureEdit1.Image = null;
				this.pictureEdit1.Dispose();
				this.originalBitmap.Dispose();
				this.withLinesBitmap.Dispose();

				// PopupMenuDescendant содержит ссылки на объекты TradingRobotEditor, TradingRobotDispatcher (MainForm),
				// Charting,  которые держат ссылки на активные диалоги.
				// В связи с этим объекты остаются в памяти навсегда. Решение - отключить обработчики событий и обнулить ссылки.

				if (this.popupMenu != null)
				{
					this.popupMenu.DropDownButton = null;

					if (this.popupMenu.ItemLinks.Count > 0)
					{
						// InitPopupMenu adds exactly one item, so the handler attached there sits
						// on the first link.
						this.popupMenu.ItemLinks[0].Item.ItemClick -= this.barButtonItemCreate_ItemClick;
					}

					this.dropDownButtonCreate.DropDownControl = null;
					this.popupMenu = null;
				}
			}

			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Both create paths need at least one rule, so both buttons follow the rule count
		/// together.
		/// </summary>
		private void CheckCreateButtonEnabled()
		{
			if (this.rulesDataSource.Count == 0)
			{
				this.dropDownButtonCreate.Enabled = false;
				this.sbOpenEditor.Enabled = false;
			}
			else
			{
				this.dropDownButtonCreate.Enabled = true;
				this.sbOpenEditor.Enabled = true;
			}
		}

		/// <summary>
		/// Moving focus in the tree previews the focused line in the next free pen color; a node
		/// that is not a TrendRobotLine just redraws the existing rules.
		/// </summary>
		private void TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			TreeList tree = sender as TreeList;
			TrendRobotLine dataObject = tree.GetDataRecordByNode(e.Node) as TrendRobotLine;
			if (dataObject!=null)
			{
				this.DrawLine(dataObject);
			}
			else
			{
				this.DrawLine();
			}
		}

		/// <summary>
		/// Lines already used by a rule are shown in bold so the user can see which lines are
		/// taken.
		/// </summary>
		private void TreeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			if (this.boldFont == null)
			{
				this.boldFont = new Font(e.Appearance.Font, FontStyle.Bold);
			}

			TreeList tree = sender as TreeList;
			TrendRobotLine dataObject = tree.GetDataRecordByNode(e.Node) as TrendRobotLine;
			if (dataObject != null && this.rulesDataSource.Exists(i => i.Line == dataObject))
			{
				e.Appearance.Font = this.boldFont;
			}
		}

		/// <summary>
		/// Reads the tree's non-public hot-track flag by reflection and blocks focus changes while
		/// it is set, so hovering over nodes does not move focus or redraw the preview; it depends
		/// on that internal field name.
		/// </summary>
		private void TreeList_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
		{
			TreeList tree = sender as TreeList;
			var field = tree.GetType().GetField("isHotTrackMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			e.CanFocus = !(bool)field.GetValue(tree);
		}

		/// <summary>
		/// Leaving AcceptValue false keeps the editor value null on every close; picked lines
		/// become rules only through BtnSelect_Click.
		/// </summary>
		private void TreeListLookUpEditLines_CloseUp(object sender, CloseUpEventArgs e)
		{
			if (e.CloseMode == PopupCloseMode.Cancel)
			{
				this.DrawLine();
			}

			// A cancelled close removes the preview line, while a close through "Создать правило"
			// keeps the new rule's line drawn.
			e.AcceptValue = false;
		}

		private void TreeListLookUpEditLines_QueryCloseUp(object sender, CancelEventArgs e)
		{
			e.Cancel = !this.buttonClicked;
		}

		/// <summary>
		/// Rebuilds the popup each time it opens: it removes the built-in close button and unnamed
		/// buttons, shrinks the tree, and adds the named select and cancel buttons once, finding
		/// them by name on later openings.
		/// </summary>
		private void TreeListLookUpEditLines_Popup(object sender, EventArgs e)
		{
			// Resets the guard so only the buttons added below can close this opening of the
			// popup.
			this.buttonClicked = false;
			const int margin = 3;
			TreeListLookUpEditPopupForm popup = (sender as IPopupControl).PopupWindow as TreeListLookUpEditPopupForm;

			List<Control> controls = new List<Control>();
			foreach (var control in popup.Controls)
			{
				controls.Add(control as Control);
			}

			foreach (var ctrl in controls)
			{
				if (ctrl is CloseButton)
				{
					popup.Controls.Remove(ctrl);
				}

				if (ctrl is SimpleButton && String.IsNullOrWhiteSpace(ctrl.Name))
				{
					popup.Controls.Remove(ctrl);
				}
			}

			var tree = controls.FirstOrDefault(c => c is TreeList);

			if (tree != null)
			{
				// The first height is kept in Tag so that repeated openings do not shrink the tree
				// again; with 200 at first, every opening sets 192 rather than 192, then 184.
				if (tree.Tag == null)
				{
					tree.Tag = tree.Height;
				}

				int treeHeight = (int) tree.Tag - 8;
				tree.Height = treeHeight;
			}

			// With no lines at all the tree is swapped for an explanatory label, and the select
			// button below stays disabled.
			if (wholeList.Count == 0 && tree != null)
			{
				LabelControl label = new LabelControl();
				label.AutoSizeMode = LabelAutoSizeMode.None;
				label.Size = new System.Drawing.Size(tree.Size.Width - 10, tree.Size.Height);
				label.Location = new Point(tree.Location.X + 5, tree.Location.Y);
				label.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
				label.Appearance.TextOptions.VAlignment = VertAlignment.Center;
				label.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
				label.Font = new Font(label.Font.FontFamily, 12);
				label.Text = "На исходном графике не было ни одной линии, относительно которой можно создать правило. Закройте окно создания робота и в режиме рисования добавьте на график Уровень, Луч, Уровни Фибоначчи. Заново откройте окно создания робота.";
				label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				popup.Controls.Remove(tree);
				popup.Controls.Add(label);
			}

			SimpleButton btnSelect = null;

			if (!controls.Any(c => c.Name == "btnSelect"))
			{
				btnSelect = new SimpleButton
							{
								Name = "btnSelect",
								Text = "Создать правило",
								Width = 120
							};
				popup.Controls.Add(btnSelect);
				btnSelect.Location = new Point(10, popup.Height - btnSelect.Height - margin);
				btnSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				btnSelect.Click += this.BtnSelect_Click;
			}
			else
			{
				btnSelect = controls.First(c => c.Name == "btnSelect") as SimpleButton;
			}

			// Allows at most two rules: with Count 2, a preview would need pen slot 2 and a third
			// rule would need slot 3, which does not exist.
			btnSelect.Enabled = wholeList.Count > 0 && this.rulesDataSource.Count < 2;

			if (!controls.Any(c => c.Name == "btnCancel"))
			{
				SimpleButton btnCancel = new SimpleButton
										 {
											 Name = "btnCancel",
											 Text = "Отмена",
											 Width = 80
										 };
				popup.Controls.Add(btnCancel);
				btnCancel.Location = new Point(popup.Width - btnCancel.Width - margin - 10, popup.Height - btnCancel.Height - margin);
				btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
				btnCancel.Click += this.BtnCancel_Click;
			}
		}

		/// <summary>
		/// A focused node that is not a TrendRobotLine (for example a group row) adds nothing and
		/// leaves the popup open.
		/// </summary>
		private void BtnSelect_Click(object sender, EventArgs e)
		{
			TreeList tree = this.treeListLookUpEditLines.Properties.TreeList;
			if (tree.FocusedNode != null)
			{
				TrendRobotLine dataObject = tree.GetDataRecordByNode(tree.FocusedNode) as TrendRobotLine;
				if (dataObject == null)
				{
					return;
				}

				this.rulesDataSource.Add(new TrendRobotRule(dataObject));
				this.gridControl1.RefreshDataSource();
				// Must be set before ClosePopup, otherwise QueryCloseUp cancels the close.
				this.buttonClicked = true;
				this.treeListLookUpEditLines.ClosePopup();
			}
		}

		private void BtnCancel_Click(object sender, EventArgs e)
		{
			// Redraws without a preview so only lines that belong to rules stay visible.
			this.DrawLine();
			this.buttonClicked = true;
			this.treeListLookUpEditLines.ClosePopup();
		}

		/// <summary>
		/// Copies the condition from the active editor straight into the focused rule, so the card
		/// and GenerateCode see it at once.
		/// </summary>
		private void repositoryItemLookUpEdit1_EditValueChanged(object sender, EventArgs e)
		{
			TrendRobotRule editingRule = this.cardView1.GetFocusedRow() as TrendRobotRule;
			editingRule.CrossType = this.cardView1.ActiveEditor.EditValue as CrossType;
			this.cardView1.RefreshData();
		}

		private void repositoryItemLookUpEdit3_EditValueChanged(object sender, EventArgs e)
		{
			TrendRobotRule editingRule = this.cardView1.GetFocusedRow() as TrendRobotRule;
			editingRule.Action = this.cardView1.ActiveEditor.EditValue as TrendRobotAction;
			// An action that cannot carry a stop drops any stop chosen earlier, keeping rules
			// consistent with what cardView1_ShowingEditor allows.
			if (!editingRule.Action.CanAddStop)
			{
				editingRule.StopCommand = null;
			}

			this.cardView1.RefreshData();
		}

		/// <summary>
		/// Repaints withLinesBitmap from the original, then draws rule i with pen i and, if given,
		/// the preview line with the pen after the last rule.
		/// </summary>
		private void DrawLine(TrendRobotLine additional = null)
		{
			// Zoom and scroll are captured first and restored in finally, so the view stays where
			// it was after Image is reassigned.
			double scale = this.pictureEdit1.Properties.ZoomPercent;
			float vertical = this.pictureEdit1.VerticalScrollPosition;
			float horizontal = this.pictureEdit1.HorizontalScrollPosition;
			try
			{
				this.pictureEdit1.Properties.BeginUpdate();
				this.pictureEdit1.VScrollBar.BeginUpdate();
				this.pictureEdit1.HScrollBar.BeginUpdate();
				using (Graphics gr = Graphics.FromImage(this.withLinesBitmap))
				{
					gr.SmoothingMode = SmoothingMode.AntiAlias;
					gr.DrawImage(this.originalBitmap, new PointF(0, 0));
					for (int i = 0; i < this.rulesDataSource.Count; i++)
					{
						gr.DrawLine(this.linePens[i], this.rulesDataSource[i].Line.From, this.rulesDataSource[i].Line.To);
					}

					if (additional != null)
					{
						gr.DrawLine(this.linePens[this.rulesDataSource.Count], additional.From, additional.To);
					}
				}

				this.pictureEdit1.Image = this.withLinesBitmap;
			}
			finally
			{
				this.pictureEdit1.Properties.ZoomPercent = scale;
				this.pictureEdit1.VerticalScrollPosition = vertical;
				this.pictureEdit1.HorizontalScrollPosition = horizontal;
				this.pictureEdit1.Properties.EndUpdate();
				this.pictureEdit1.VScrollBar.EndUpdate();
				this.pictureEdit1.HScrollBar.EndUpdate();
			}
		}

		private void cardView1_CustomCardCaptionImage(object sender, CardCaptionImageEventArgs e)
		{
			e.Image = ProjectResources.Remove;
		}

		/// <summary>
		/// A click in the left 22 pixels of a card caption, where the Remove image is shown,
		/// deletes that rule.
		/// </summary>
		private void cardView1_MouseDown(object sender, MouseEventArgs e)
		{
			var hi = this.cardView1.CalcHitInfo(new Point(e.X, e.Y));
			
			if (hi.InCard && hi.InCardCaption)
			{
				if (hi.HitPoint.X < 22)
				{
					int rowHandle = hi.RowHandle;
					
					// Converts the view row handle to the list index, because rules are stored in
					// rulesDataSource order.
					int index = this.cardView1.GetDataSourceRowIndex(rowHandle);
					this.rulesDataSource.RemoveAt(index);
					this.gridControl1.RefreshDataSource();
					// Later rules move up one pen slot, so their lines and card swatches change
					// color together.
					this.DrawLine();
				}
			}
		}

		private void sbCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void repositoryItemButtonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			if (e.Button.Kind == ButtonPredefines.Delete)
			{
				TrendRobotRule editingRule = this.cardView1.GetFocusedRow() as TrendRobotRule;

				if (editingRule != null)
				{
					editingRule.StopCommand = null;
				}

				this.cardView1.RefreshData();
			}
		}

		/// <summary>
		/// Opens the stop editor for clicks left of the rightmost 16 pixels of the editor; a click
		/// in that strip is left to ButtonClick.
		/// </summary>
		private void repositoryItemButtonEdit1_Click(object sender, EventArgs e)
		{
			MouseEventArgs me = e as MouseEventArgs;
			if (me == null)
			{
				return;
			}

			ButtonEdit butEdit = sender as ButtonEdit;
			if (butEdit == null)
			{
				return;
			}

			int stopEditorWidth = butEdit.Width - 16;
			if (me.X < stopEditorWidth)
			{
				this.ShowStopEditor();
			}
		}

		/// <summary>
		/// Does nothing unless the focused rule has an action that can carry a stop; the builder
		/// starts from the current stop and only an OK result replaces it.
		/// </summary>
		private void ShowStopEditor()
		{
			TrendRobotRule editingRule = this.cardView1.GetFocusedRow() as TrendRobotRule;
			if (editingRule != null && editingRule.Action != null && editingRule.Action.CanAddStop)
			{
				using (ActionBuilder form = new ActionBuilder(false))
				{
					form.StartPosition = FormStartPosition.CenterParent;
					DialogResult dr = form.Run(editingRule.StopCommand, SignalPoint.StopActions, this);
					if (dr == DialogResult.OK)
					{
						editingRule.StopCommand = form.Action;
					}

					this.cardView1.RefreshData();
				}
			}
		}

		private void cardView1_ShowingEditor(object sender, CancelEventArgs e)
		{
			// блокируем редактор стопа, если нельзя добавить СТОП

			if (this.cardView1.FocusedColumn == this.gcStop)
			{
				TrendRobotRule editingRule = this.cardView1.GetFocusedRow() as TrendRobotRule;

				if (editingRule == null || editingRule.Action == null || !editingRule.Action.CanAddStop)
				{
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Card fields are mapped to rules through the data source index, the same index that picks
		/// the pen in DrawLine.
		/// </summary>
		private void cardView1_CustomDrawCardField(object sender, RowCellCustomDrawEventArgs e)
		{
			int index = this.cardView1.GetDataSourceRowIndex(e.RowHandle);
			TrendRobotRule card = this.rulesDataSource[index];

			if (this.showErrors)
			{
				if (e.Column == this.gcCrossType && card.CrossType == null)
				{
					e.Graphics.DrawRectangle(Pens.Red, e.Bounds);
				}

				if (e.Column == this.gcCommand && card.Action == null)
				{
					e.Graphics.DrawRectangle(Pens.Red, e.Bounds);
				}
			}

			// Рисуем цвет линии
			if (e.Column == this.gcTrendLine)
			{
				Pen pen = this.linePens[index];
				// Centers a thin frame vertically: with a field 20 high and a pen 2 wide the inset
				// is 20/2 - 2 + 1 = 9, so the frame is 2 pixels tall and 25 wide at the right
				// edge.
				int inset = e.Bounds.Height / 2 - (int) pen.Width + 1;
				e.Graphics.DrawRectangle(pen, new Rectangle(e.Bounds.Right - 26, e.Bounds.Y + inset, 25, e.Bounds.Height - 2 * inset));
			}
		}

		/// <summary>
		/// The caption comes from the rule itself rather than the designer's fixed "Правило"
		/// format.
		/// </summary>
		private void cardView1_CustomDrawCardCaption(object sender, CardCaptionCustomDrawEventArgs e)
		{
			int index = this.cardView1.GetDataSourceRowIndex(e.RowHandle);
			TrendRobotRule card = this.rulesDataSource[index];

			e.CardCaption = card.RuleName;
		}

		/// <summary>
		/// Fills a script template whose markers are replaced by the header comment, one chart
		/// indicator and variable block per distinct line, one if-and-action block per rule, and
		/// the stop conditions.
		/// </summary>
		private string GenerateCode(string robotName)
		{
			// The 16 spaces of verbatim indentation are stripped first, so the script starts at
			// column zero before the other markers are replaced.
			string template = @"////Comment
                function Initialize()
                {
                    StrategyName = ""////RobotName"";
                    AddInput(""Input1"", Inputs.Candle, 1, true, """");
                    AddGlobalVariable(""prevPos"", Types.Double);
                    LongLimit = 0;
                    ShortLimit = 0;
                    UseClosedBar = ////useClosedBar;
                ////AddChartIndicator
                }
                function OnUpdate()
                {
                ////StopConditions

                ////Variables
                
                ////Actions

                    prevPos = CurrentPosition();
                }".Replace("                ", "")
				  .Replace("////RobotName", robotName)
				  .Replace("////useClosedBar", this.rbClose.Checked ? "true" : "false");

			StringBuilder comment = new StringBuilder();
			comment.AppendLine("/**");
			comment.AppendLine($"Проверка условий {(this.rbClose.Checked ? "на закрытии бара." : "внутри бара.")}");

			StringBuilder indicators = new StringBuilder();
			StringBuilder variables = new StringBuilder();
			StringBuilder actions = new StringBuilder();

			HashSet<int> indicatorIds = new HashSet<int>();

			foreach (TrendRobotRule rule in this.rulesDataSource)
			{
				// Two rules on the same line share one indicator and one variable block, keyed by
				// line Id.
				if (!indicatorIds.Contains(rule.Line.Id))
				{
					indicators.Append("    ");
					indicators.AppendLine(rule.Line.ChartIndicator);

					string ruleLine = rule.Line.Code;
					string[] variableLines = ruleLine.Split('\n');
					foreach (string variableLine in variableLines)
					{
						variables.Append("    ");
						variables.AppendLine(variableLine);
					}

					indicatorIds.Add(rule.Line.Id);
				}

				string ruleAction = rule.GetIfAndAction();
				actions.Append("    ");
				// Indents every line of a multi-line action block, not just the first, so the body
				// stays aligned inside OnUpdate.
				actions.AppendLine(ruleAction.Replace("\n", "\n    "));

				comment.AppendLine(rule.GetComment());
			}

			comment.AppendLine($"Остановка робота: {this.GetStopConditionText()}");
			comment.AppendLine($"Algorithm = А ТРЕНД;");
			comment.AppendLine("**/");

			template = template.Replace("////Comment", comment.ToString());
			template = template.Replace("////AddChartIndicator", indicators.ToString());
			template = template.Replace("////Variables", variables.ToString());
			template = template.Replace("////Actions", actions.ToString());
			template = template.Replace("////StopConditions", this.GetStopConditions());

			return template;
		}

		/// <summary>
		/// Returns the caption of the first checked stop radio button, or an empty string if none
		/// is checked.
		/// </summary>
		private string GetStopConditionText()
		{
			foreach (var control in this.panelStopTypes.Controls)
			{
				var radioButton = control as RadioButton;
				if (radioButton != null && radioButton.Checked)
				{
					return radioButton.Text;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Stop checks go at the top of OnUpdate so Stop() and return run before any rule action;
		/// "Не останавливать" yields an empty string and the marker simply disappears.
		/// </summary>
		private string GetStopConditions()
		{
			StringBuilder result = new StringBuilder();

			if (this.rbAfterClose.Checked)
			{
				// prevPos holds the position from the end of the previous OnUpdate, so this fires
				// only on a change from an open position to flat.
				result.AppendLine("    if(prevPos != 0 && CurrentPosition() == 0)");
				result.AppendLine("    {");
				result.AppendLine("        Stop();");
				result.AppendLine("        return;");
				result.AppendLine("    }");
				return result.ToString();
			}

			if (this.rbAfterOpen.Checked)
			{
				result.AppendLine("    if(CurrentPosition() != 0)");
				result.AppendLine("    {");
				result.AppendLine("        Stop();");
				result.AppendLine("        return;");
				result.AppendLine("    }");
				return result.ToString();
			}

			if (this.rbAfterOpenAndStop.Checked)
			{
				result.AppendLine("    if(CurrentPosition() != 0)");
				result.AppendLine("    {");
				// Stops only once a position exists and a stop order is active, using
				// StopLeaveStops so that order remains.
				result.AppendLine("        if(GetActiveOrders(true).Exists(ao => ao.IsStop))");
				result.AppendLine("        {");
				result.AppendLine("            StopLeaveStops();");
				result.AppendLine("            return;");
				result.AppendLine("        }");
				result.AppendLine("    }");
			}

			return result.ToString();
		}

		private void CreateTrendRobot_FormClosing(object sender, FormClosingEventArgs e)
		{
			// При закрытии по крестику окна вернется результат Отмена.

			if (this.DialogResult != DialogResult.OK)
			{
				// Робот не создается. Проверка не нужна.
				return;
			}

			if (this.CheckAndReportErrors())
			{
				// ошибки выявлены, не закрываем диалог
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Validates, opens the generated script in the strategy editor, and only when that editor
		/// returns OK with compiled output keeps the result for the drop-down create item.
		/// </summary>
		private void sbOpenEditor_Click(object sender, EventArgs e)
		{
			if (this.CheckAndReportErrors())
			{
				return;
			}

			// The default name comes from a static property of CreateTrendRobotData, not from this
			// form's state.
			string name = CreateTrendRobotData.RobotName;
			string code = this.GenerateCode(name);
			var script = ScriptsManager.Instance.ObtainNewStrategy(name, code, null);
			if (ChartManager.Instance.StrategyEditor.Run(null, script, false) == DialogResult.OK)
			{
				MTSItem scriptItem = ChartManager.Instance.StrategyEditor.ActiveItem;
				if (scriptItem.Binary != null)
				{
					this.LastChangedStrategy = scriptItem;
					this.dropDownButtonCreate.DropDownArrowStyle = DropDownArrowStyle.Show;
					this.InitPopupMenu($"Создать робот по {scriptItem.StrategyName}");
				}
			}
		}

		/// <summary>
		/// The menu and its single item are created once; later calls only rename the item to the
		/// latest edited strategy.
		/// </summary>
		private void InitPopupMenu(string caption)
		{
			if (this.popupMenu == null)
			{
				this.popupMenu = new PopupMenuDescendant(this.barManager1);
				BarButtonItem deseign = new BarButtonItem();
				deseign.ItemClick += this.barButtonItemCreate_ItemClick;
				this.popupMenu.AddItem(deseign);

				this.popupMenu.DropDownButton = this.dropDownButtonCreate;
				this.dropDownButtonCreate.DropDownControl = this.popupMenu;
			}

			this.popupMenu.ItemLinks[0].Caption = caption;
		}

		/// <summary>
		/// Prefers the strategy edited in the editor, keeping its name and source; without one it
		/// falls back to freshly generated code.
		/// </summary>
		private void barButtonItemCreate_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (this.CheckAndReportErrors())
			{
				return;
			}

			if (this.LastChangedStrategy != null)
			{
				this.RobotName = this.LastChangedStrategy.StrategyName;
				this.RobotSource = this.LastChangedStrategy.Source;
			}
			else
			{
				this.RobotName = CreateTrendRobotData.RobotName;
				this.RobotSource = this.GenerateCode(this.RobotName);
			}
			
			// Closing with OK passes through CreateTrendRobot_FormClosing, which validates again.
			this.DialogResult = DialogResult.OK; //Для закрытия по крестику нужно тоже ставить DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Always uses generated code, even after the editor has produced a strategy; that strategy
		/// is used only through the drop-down item.
		/// </summary>
		private void dropDownButtonCreate_Click(object sender, EventArgs e)
		{
			if (this.CheckAndReportErrors())
			{
				return;
			}

			this.RobotName = CreateTrendRobotData.RobotName;
			this.RobotSource = this.GenerateCode(this.RobotName);
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Returns true when there are no cards or any rule lacks a condition or action, and
		/// switches on the red outlines drawn by cardView1_CustomDrawCardField.
		/// </summary>
		private bool CheckAndReportErrors()
		{
			bool hasErrors = this.cardView1.RowCount == 0 || this.rulesDataSource.Any(rule => rule.CrossType == null || rule.Action == null);
			if (hasErrors)
			{
				this.showErrors = true;
				this.cardView1.RefreshData();
			}

			return hasErrors;
		}

		/// <summary>
		/// Hit-tests the clicked image point against lines in tree order; focusing the first match
		/// raises FocusedNodeChanged, which previews it, and opens the popup if it is closed.
		/// </summary>
		private void pictureEdit1_MouseClick(object sender, MouseEventArgs e)
		{
			Point imagePoint = this.pictureEdit1.ViewportToImage(new Point(e.X, e.Y));
			TreeList tree = this.treeListLookUpEditLines.Properties.TreeList;
			foreach (TreeListNode node in tree.GetNodeList())
			{
				var dataObject = tree.GetDataRecordByNode(node) as TrendRobotLine;
				if (dataObject != null && dataObject.ClickContains(imagePoint.X, imagePoint.Y))
				{
					if (!this.treeListLookUpEditLines.IsEditorActive)
					{
						this.treeListLookUpEditLines.ShowPopup();
					}

					tree.FocusedNode = node;
					return;
				}
			}
		}

		/// <summary>
		/// Runs when rbClose is checked or unchecked, so both timing choices pass through here and
		/// swap the condition list.
		/// </summary>
		private void rbClose_CheckedChanged(object sender, EventArgs e)
		{
			List<CrossType> crossTypeList = this.rbClose.Checked ? this.closeCrossTypes : this.inBarCrossTypes;
			this.repositoryItemLookUpEdit1.DataSource = crossTypeList;
			this.repositoryItemLookUpEdit3.DataSource = this.closeActions;

			// Удаляем неподходящие условия, т.к. они могли быть выбраны ранее отуда, откуда сейчас нельзя.
			foreach (TrendRobotRule rule in this.rulesDataSource)
			{
				// For example, a rule set to LowAbove loses its condition when switching to in-bar
				// checking, which then fails validation until a new one is chosen.
				if (!crossTypeList.Contains(rule.CrossType))
				{
					rule.CrossType = null;
				}
			}
			
			this.cardView1.RefreshData();
		}
	}
}
