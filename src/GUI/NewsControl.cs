/*
 * Shows news items in a grid, with a detail panel below a splitter that displays the selected
 * item's body. NewsManager updates arrive as id/operation pairs and are applied to an
 * ObservableBindingList keyed by IdNews, which is the grid's data source. Each NewsRecord wraps a
 * NewsEntity and, once known, its news flow. A double-click or a delayed focus change calls
 * ShowNewsBody, which either renders a body already held or requests it and stores its id in
 * LastRequestId. Instance_OnNewsBodyUpdate then shows only the reply for that id: in the panel
 * while its height is above zero, otherwise in NewsPopupControl. Panel height 0 means collapsed,
 * and the splitter handlers keep RestoreHeight so the panel can be reopened at no less than 100.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

using DevExpress.Utils;

namespace GUI
{
	/// <summary>
	/// Represents X News control.
	/// </summary>
	public partial class NewsControl : ADControl                                  // STD_CONTROL
	{
		/// <summary>
		/// Keyed by IdNews through the selector given in the constructor, so IndexOf can be called
		/// with a news id as well as with a record.
		/// </summary>
		private ObservableBindingList<int, NewsRecord> newsList;
		/// <summary>
		/// Hosted in panelControlNewsDetail; UpdateNewsBody compares the id in its browser's Tag
		/// before rendering.
		/// </summary>
		private NewsDetailControl newsControl;
		/// <summary>
		/// Taken from the parent's VisibleEx on each change, and set to true when there is no
		/// parent.
		/// </summary>
		public bool VisibleEx;

		/// <summary>
		/// Panel height that a splitter double-click reopens to; kept in config and raised to at
		/// least 100 before use.
		/// </summary>
		[SaveInConfig]
		public int RestoreHeight;

		/// <summary>
		/// Grid-relative point of the last double-click; it is converted to screen coordinates to
		/// place the popup.
		/// </summary>
		private Point clickLocation;
		/// <summary>
		/// Stops ShowNewsBody from re-rendering the same item in the panel. Its start value of 0
		/// never matches, because ids of 0 or less are rejected first.
		/// </summary>
		private int lastShowedNewsBodyId;

		/// <summary>
		/// Persists the detail panel height; a value of 0 collapses the panel and switches body
		/// display to the popup.
		/// </summary>
		[SaveInConfig]
		public int NewsDeatailHeight
		{
			get { return this.panelControlNewsDetail.Height; }
			set { this.panelControlNewsDetail.Height = value; }
		}
		#region Preferences

		public override IEnumerable<PreferencesItem> GetPreferencesControls()
		{
			return new PreferencesItem[] { PreferencesItem.Main(new FocusedRowModule(),
								  new MainGridLinesModule(),
								  new MainBackgroundModule(true),
								  new MainFontModule(true, true)), PreferencesItem.Columns };
		}

		/// <summary>
		/// Uses a fixed 14px, while NewsControl_MainFontChanged scales the size from MainFontSize.
		/// </summary>
		protected override void OnSetMainFont()
		{
			this.newsControl.webBrowser.Document.Body.Style = string.Format("font-family:{0};font-size:14px",
																			  this.MainFont);
		}
		protected override void OnRowColorSet()
		{
			this.newsControl.webBrowser.Document.BackColor = this.RowColor;
		}

		#endregion

		/// <summary>
		/// The only action offered is handled in parent_FormCaptionButtonPressed.
		/// </summary>
		public override IEnumerable<ToolBarActionAndData> GetAllowedActions()
		{
			return new List<ToolBarActionAndData >(){
				new ToolBarActionAndData(ToolBarAction.BestFitColumns,null,AdSubMenus.asmUnused),
			};
		}

		/// <summary>
		/// LastRequestId holds the id whose body was last requested; -1 means no reply is awaited,
		/// so Instance_OnNewsBodyUpdate ignores every reply.
		/// </summary>
		private int clickedNewsId = -1;
		private int LastRequestId = -1;

		public NewsControl(BaseForm parent) : base( parent ) // STD_CONTROL
		{
			this.InitializeComponent();
			// InitializeComponent must run first, because the grid and panels it creates are used
			// by every later step.
			this.GridControl = this.gridControl;
			this.newsList = new ObservableBindingList<int, NewsRecord>(m => m.IdNews);
			this.gridControl.DataSource = this.newsList;
			
			if (parent != null)
			{
				// STD_CONTROL
				parent.VisibleExChanged += this.parent_VisibleExChanged;
				parent.FormCaptionButtonPressed += this.parent_FormCaptionButtonPressed;
			}
			else
			{
				// With no parent form, nothing will ever raise VisibleExChanged, so the control
				// counts as visible from the start.
				VisibleEx = true;
			}

			this.newsControl = new NewsDetailControl();
			this.panelControlNewsDetail.Controls.Add(this.newsControl);
			this.newsControl.groupControl.ShowCaption = false;


			// Both handlers are removed again in Dispose.
			Core.Managers.NewsManager.Instance.OnNewsBodyUpdate += this.Instance_OnNewsBodyUpdate;
			Core.ADCore.Instance.OnTableLoadedDelayed += this.Instance_OnTableLoadedDelayed;

			this.MainFontChanged += this.NewsControl_MainFontChanged;
			this.MainFontColorChanged += this.NewsControl_MainFontColorChanged;
			this.MainFontSizeChanged += this.NewsControl_MainFontChanged;

			this.VisibleActions = AllowedActions;

			this.gridControl.EnableFocusRowEx = true;

			UseGradient = false;

			Engine.Instance.SubscribeNews(this);

			LoadNewsData();
			
			
		}

		/// <summary>
		/// Cleans up control's resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> if managed resources are to be disposed; otherwise, <c>false</c>.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// While the main form is closing, this returns before any unsubscription and
				// before base.Dispose.
				if (MainForm.Instance.Closing)
					return;
				Engine.Instance.UnsubscribeNews(this);

				Core.Managers.NewsManager.Instance.OnNewsBodyUpdate -= this.Instance_OnNewsBodyUpdate;
				Core.ADCore.Instance.OnTableLoadedDelayed -= this.Instance_OnTableLoadedDelayed;
				if (this.BaseForm != null)
				{
					this.BaseForm.VisibleExChanged -= this.parent_VisibleExChanged;
					this.BaseForm.FormCaptionButtonPressed -= this.parent_FormCaptionButtonPressed;
				}

				this.MainFontChanged -= this.NewsControl_MainFontChanged;
				this.MainFontColorChanged -= this.NewsControl_MainFontColorChanged;
				this.MainFontSizeChanged -= this.NewsControl_MainFontChanged;

				this.splitterControl1.SplitterMoving -= this.splitterControl1_SplitterMoving;
				this.splitterControl1.SplitterMoved -= this.splitterControl1_SplitterMoved;
				this.splitterControl1.DoubleClick -= this.splitterControl1_DoubleClick;

				this.gridView.RowClick -= this.gridView_RowClick;
				this.gridView.FocusedRowChanged -= this.gridView_FocusedRowChanged;

				this.Load -= this.NewsControl_Load;

				// Detaching the data source first means the grid no longer observes the list while
				// it is cleared.
				this.gridControl.DataSource = null;

				if (this.newsList != null)
				{
					this.newsList.Clear();
					this.newsList = null;
				}

				this.gridControl = null;
				this.gridView = null;

				if(this.newsControl != null)
				{
					this.newsControl.Dispose();
					this.newsControl = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs after a table load, but acts only on the news flow table. It then fills in the flow
		/// on records that were added before their flow was known.
		/// </summary>
		private void Instance_OnTableLoadedDelayed(EntityType entityType)
		{
			if (entityType != EntityType.NewsFlow)
				return;
			MainForm.ExecWithInvoke((() =>
			{
				this.gridView.BeginUpdate();
				try
				{
					// The loop writes back into newsList through its indexer, so it walks a copy
					// instead of the live list.
					foreach (NewsRecord record in new List<NewsRecord>(this.newsList))
					{
						if (record.DescNewsFlow != null)
							continue;
						// A flow that is still missing leaves the record unchanged until a later
						// NewsFlow load.
						NewsFlowEntity newsFlow = Core.DataStorageShared.NewsFlows[record.IdNewsFlow];
						if (newsFlow != null)
						{
							record.Apply(newsFlow);
							// Reassigning the same record at its own index lets the list report a
							// change, so the grid redraws the Source cell.
							this.newsList[this.newsList.IndexOf(record)] = record;
						}
					}
				}
				finally
				{
					this.gridView.EndUpdate();
				}
			}));
		}

		public void LoadNewsData()
		{
			// Clears first and then replays every update NewsManager returns, so the list is fully
			// rebuilt.
			newsList.Clear();
			UpdateNewsTable(Core.Managers.NewsManager.Instance.GetNewsUpdates());
		}

		/// <summary>
		/// A null batch is ignored. An exception is logged and not rethrown, so items applied
		/// before the failure stay in the list.
		/// </summary>
		public void UpdateNewsData(IEnumerable<KeyValuePair<int, Operation>> newsUpdates)
		{
			if (newsUpdates == null)
			{
				return;
			}
			try
			{
				UpdateNewsTable(newsUpdates);

			}
			catch (Exception e)
			{
				LogFileManager.AddError("UpdateNewsData error.", e, "error");
			}
		}

		public void UpdateNewsTable(IEnumerable<KeyValuePair<int, Operation>> list)
		{
			if (list == null)
			{
				return;
			}
			// Paired with EndUpdate in the finally block, so the grid resumes drawing even if an
			// item throws.
			gridControl.BeginUpdate();
			try
			{
				foreach (var kvp in list)
				{
					// Operations other than these four are ignored.
					switch (kvp.Value)
					{
						case Operation.Insert:
						case Operation.Replace:
						case Operation.Update:
						case Operation.Delete:
							// A Delete, or an Insert/Replace/Update (as NewsManager passes on the
							// items' operations) whose entity is no longer held by the manager,
							// both fall through to removal; a missing id is ignored.
							NewsEntity newsEntity = kvp.Value != Operation.Delete
														? Core.Managers.NewsManager.Instance[kvp.Key]
														: null;
							if (newsEntity != null)
							{
								// The implicit conversion wraps the entity in a new NewsRecord.
								// The flow lookup may give null, which leaves the Source column
								// empty until Instance_OnTableLoadedDelayed fills it.
								NewsRecord record = newsEntity;
								record.Apply(Core.DataStorageShared.NewsFlows[newsEntity.IdNewsFlow]);
								// Inserts and updates use this same assignment, so adding an id
								// not yet listed depends on how ObservableBindingList's setter
								// treats the index IndexOf returns for an absent key.
								newsList[newsList.IndexOf(kvp.Key)] = record;
								break;
							}
							var index = newsList.IndexOf(kvp.Key);
							if (index >= 0)
							{
								newsList.RemoveAt(index);
							}
							break;
					}
				}
			}
			finally
			{
				gridControl.EndUpdate();
			}
			if (this.ADAutoScroll)
			{
				this.AutoScroll();
			}
		}

		/// <summary>
		/// When data-source row 0 is also shown at visible index 0, the list is taken as displayed
		/// in its own order and Descending is used; otherwise Ascending is used.
		/// </summary>
		public void AutoScroll()
		{
			this.AutoScroll(gridView.GetDataSourceRowIndex(0) == gridView.GetVisibleIndex(0) ? ADAutoScrollDirection.Descending : ADAutoScrollDirection.Ascending);
			this.gridView.FoucusedRowChangedOutside();
		}


		private void parent_FormCaptionButtonPressed(ADCaptionButton button)
		{
			ToolBarAction action = button.Action.Action;
			switch (action)
			{
				case ToolBarAction.BestFitColumns:
					this.gridView.BestFitColumns();
					break;
			}
		}

		private void NewsControl_MainFontColorChanged(Object sender, EventArgs e)
		{
			this.newsControl.webBrowser.Document.ForeColor = this.MainFontColor;
		}

		/// <summary>
		/// The pixel size is MainFontSize times 1.4, so a size of 10 asks for about 14px. The
		/// invariant culture keeps a decimal point, as in 12.6, whatever the UI culture.
		/// </summary>
		private void NewsControl_MainFontChanged(Object sender, EventArgs e)
		{
			this.newsControl.webBrowser.Document.Body.Style = string.Format("font-family:{0};font-size:{1}px", MainFont, ((float)MainFontSize * 1.4).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Bodies for ids other than the pending LastRequestId are dropped. The panel height chosen
		/// at arrival time decides between panel and popup, and exceptions from the invoke are
		/// swallowed.
		/// </summary>
		private void Instance_OnNewsBodyUpdate(NewsEntity update)
		{if (this.IsDisposed || this.Disposing)
			return;

		if (update.IdNews != LastRequestId)
			return;

		if (this.panelControlNewsDetail.Height > 0)
		{
			try
			{
				MainForm.ExecWithInvoke((() => this.UpdateNewsBody(update)));
			}
			catch
			{
			}
		}
		else
		{
			try
			{
				MainForm.ExecWithInvoke((() => NewsPopupControl.Instance.UpdateBody(gridControl.PointToScreen(clickLocation), update)));
			}
			catch
			{
			}
		}}

		private void parent_VisibleExChanged(object sender, EventArgs e)
		{
			if (this.BaseForm != null)
			{
				// The assignment inside the condition stores the parent's state, and the list is
				// reloaded each time the parent becomes visible.
				if (VisibleEx = this.BaseForm.VisibleEx)
				{
					LoadNewsData();
				}
			}
		}

		private void NewsControl_Load(object sender, EventArgs e)
		{
			Engine.Instance.SubscribeNews(this);
		}

		private void gridView_RowClick(object sender, DevExpress.XtraGrid.Views.Grid.RowClickEventArgs e)
		{
			// Only a left double-click opens a body; single clicks are left to the grid.
			if (e.Button == MouseButtons.Left && e.Clicks > 1)
			{
				var entity = (NewsRecord)this.gridView.GetRow(e.RowHandle);
				// Stored before ShowNewsBody, because the popup branch positions itself from this
				// point.
				this.clickLocation = e.Location;
				clickedNewsId = entity.IdNews;
				ShowNewsBody(entity);

				e.Handled = true;
			}
		}

		private void ShowNewsBody(NewsRecord news)
		{
			// This also rejects EmptyRecord, whose id is -1, when no row is focused.
			if (news.IdNews <= 0)
				return;
			if (this.panelControlNewsDetail.Height > 0)
			{
				if (lastShowedNewsBodyId == news.IdNews)
					return;
				lastShowedNewsBodyId = news.IdNews;
				if (news.BodyNews == null)
				{
					// Clearing first keeps the previous body from staying on screen while the new
					// one is fetched.
					ClearNewsBody();
					RequestNewsBody(news.IdNews);
				}
				else
				{
					// Cancels any pending request, so a late reply for an earlier item cannot
					// overwrite this body.
					LastRequestId = -1;
					UpdateNewsBody(news);
				}
			}
			else
			{
				if (news.BodyNews == null)
				{
					RequestNewsBody(news.IdNews);
				}
				else
				{
					NewsPopupControl.Instance.UpdateBody(gridControl.PointToScreen(clickLocation), news);
				}

			}
		}

		/// <summary>
		/// Renders only when the browser's Tag does not already hold this news id.
		/// </summary>
		private void UpdateNewsBody(NewsRecord news)
		{
			// if newsControl already shows the body of another news
			if ((int)this.newsControl.webBrowser.Tag != news.IdNews)
				this.newsControl.UpdateBody(news);
		}

		private void ClearNewsBody()
		{
			if (this.newsControl.webBrowser.Document.Body != null)
				this.newsControl.UpdateBody(null);
		}

		private void RequestNewsBody(int IdNews)
		{
			// Set before the request so that a reply arriving at once can still be matched.
			LastRequestId = IdNews;
			Core.Managers.NewsManager.Instance.RequestNewsBody(IdNews);
		}

		private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			if (this.panelControlNewsDetail.Height <= 0)
				return;
			// если новости отображаются в окне
			// нужно задержать отображение новой новости
			// чтобы избежать подвисания
			// сама новость подгрузится позже
			// после фокуса строки
			var news = (NewsRecord)this.gridView.GetRow(e.FocusedRowHandle);
			if (news == null)
				return;
			// Each focus change starts its own delayed task. If the focus moves over five rows
			// within half a second, five tasks run, but only the last row still passes the focus
			// check.
			System.Threading.Tasks.Task.Factory.StartNew(() =>
															 {
																 System.Threading.Thread.Sleep(500);
																 MainForm.ExecWithInvoke((() =>
																 {
																	 /// если не нарушено последовательное появление
																	 /// не спим полсекунды
																	 /// то показываем
																	 /// если за полсекунды появилась другая строчка
																	 /// то не показываем вовсе
																	 if (this.panelControlNewsDetail.Height > 0
																		 && FocusedRowNewsId() == news.IdNews)
																		 ShowNewsBody(news);
																 }));
															 });
		}

		private int FocusedRowNewsId()
		{
			return FocusedRecord().IdNews;
		}

		/// <summary>
		/// Shared sentinel with id -1, returned when there is no focused row or no view, so callers
		/// need no null checks.
		/// </summary>
		private static NewsRecord EmptyRecord = new NewsRecord(new NewsEntity() { IdNews = -1 });

		private NewsRecord FocusedRecord()
		{
			return this.gridView == null || this.gridView.FocusedRowHandle < 0
					   ? EmptyRecord
					   : (NewsRecord)this.gridView.GetRow(this.gridView.FocusedRowHandle);
		}

		private void ShowFocusedRowNewsBody()
		{
				ShowNewsBody(FocusedRecord());
		}

		/// <summary>
		/// Toggles the panel. Collapsing remembers its height; reopening restores it, lifting 60 to
		/// 100 for example. Reopening then shows the focused row, because focus changes made while
		/// collapsed were not shown.
		/// </summary>
		private void splitterControl1_DoubleClick(object sender, EventArgs e)
		{
			if (this.panelControlNewsDetail.Height != 0)
			{
				this.RestoreHeight = this.panelControlNewsDetail.Height;
				this.panelControlNewsDetail.Height = 0;
			}
			else
			{
				if (this.RestoreHeight <= 100)
					this.RestoreHeight = 100;

				this.panelControlNewsDetail.Height = this.RestoreHeight;
			
					this.ShowFocusedRowNewsBody();
			}
		}

		/// <summary>
		/// Panel height captured when a splitter drag starts, so SplitterMoved can tell whether the
		/// panel was open before the drag.
		/// </summary>
		private int PreMoovingHeight = 0;

		private void splitterControl1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			// Heights below 100 do not stay. A panel open at 145 and dragged to 40 collapses and
			// remembers 145. A collapsed panel dragged open to 30 snaps to 100 and shows the
			// focused body.
			if (this.panelControlNewsDetail.Height < 100)
			{
				if (PreMoovingHeight > 0)
				{
					this.RestoreHeight = PreMoovingHeight;
					this.panelControlNewsDetail.Height = 0;
				}
				else
				{
					this.panelControlNewsDetail.Height = 100;
					this.ShowFocusedRowNewsBody();
				}
			}
		}

		private void splitterControl1_SplitterMoving(object sender, SplitterEventArgs e)
		{
			PreMoovingHeight = this.panelControlNewsDetail.Height;
		}

		#region Inherited methods

		/// <summary>
		/// Re-applies the hidden band header, auto column width and no gradient before the base
		/// refresh.
		/// </summary>
		public override void RefreshControl()
		{
			this.gridBand1.Visible = true;
			if (this.gridView != null)
			{
				this.gridView.OptionsView.ShowBands = false;
				this.gridView.OptionsView.ColumnAutoWidth = true;
			}
			UseGradient = false;
			base.RefreshControl();
		}
		#endregion

		/// <summary>
		/// Grid row: a news item together with its news flow.
		/// </summary>
		internal class NewsRecord
		{
			private NewsEntity newsEntity;
			/// <summary>
			/// Null until Apply is called with a flow; the flow-based properties then return null,
			/// -1 or false.
			/// </summary>
			private NewsFlowEntity newsFlowEntity;

			public NewsRecord(NewsEntity newsEntity)
			{
				this.newsEntity = newsEntity;
			}

			public void Apply(NewsFlowEntity newsFlowEntity)
			{
				this.newsFlowEntity = newsFlowEntity;
			}

			public int IdNews
			{
				get { return this.newsEntity.IdNews; }
			}

			public int IdNewsFlow
			{
				get { return this.newsEntity.IdNewsFlow; }
			}

			public DateTime DtNews
			{
				get { return this.newsEntity.DtNews; }
			}

			public string SubjectNews
			{
				get { return this.newsEntity.SubjectNews; }
			}

			public string BodyNews
			{
				get { return this.newsEntity.BodyNews; }
			}

			public int IdNewsProvider
			{
				get { return this.newsFlowEntity != null ? this.newsFlowEntity.IdNewsProvider : -1; }
			}

			public string NameNewsFlow
			{
				get { return this.newsFlowEntity != null ? this.newsFlowEntity.NameNewsFlow : null; }
			}

			public string DescNewsFlow
			{
				get { return this.newsFlowEntity != null ? this.newsFlowEntity.DescNewsFlow : null; }
			}

			public bool IsCommercial
			{
				get { return this.newsFlowEntity != null && this.newsFlowEntity.IsCommercial; }
			}

			/// <summary>
			/// Turning an entity into a record gives a new wrapper with no flow. Turning a record
			/// back into a NewsFlowEntity may give null.
			/// </summary>
			public static implicit operator NewsRecord(NewsEntity n)
			{
				return new NewsRecord(n);
			}

			public static implicit operator NewsEntity(NewsRecord r)
			{
				return r.newsEntity;
			}

			public static implicit operator NewsFlowEntity(NewsRecord r)
			{
				return r.newsFlowEntity;
			}
		}
	}
}
