/*
 * Saves and restores the user's workspace as an XML file in the user config folder: tab pages,
 * forms with their grid layouts and templates, main window bounds, appearance settings, symbol
 * lists and the colour palette. LoadConfig applies the root's children in file order, so TabPages
 * and InitialSettings must come before any Form element, and SaveAs writes them in that order. The
 * shared XmlConfig document is rebuilt on each save, keeping only its Templates child, and is
 * reset to an empty UserConfig root after each successful load. The static IsLoading flag marks a
 * load in progress. The ConfigVersion read from the file decides which saved grid layouts are
 * skipped and which saved templates CorrectConfig drops.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SELRABEX.Common.Helpers;
using Core;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using GUI.Charting;

namespace GUI
{
	/// <summary>
	/// Класс, управляющий загрузкой/сохранением конфигурации программы.
	/// Конфигурационный файл имеет формат XML.
	/// </summary>
	public class Config
	{
		/// <summary>Current version for config file</summary>
		public static readonly int CurrentConfigVersion = 62;
		/// <summary>
		/// Lazy singleton access. The first read builds a Config, whose constructor stores itself
		/// in the static field, so later reads return that same object.
		/// </summary>
		public static Config Instance {get { return GetInstance(); }}

		public const double MaximumFontSize = 40;
		public const double MinimumFontSize = 5;

		private static Config instance = null;
		public Templates Templates;
		public InstrumentsProperties Instruments = new InstrumentsProperties();
		/// <summary>Структура XML документа, в которой хранится конфигурация</summary>
		public XmlConfig document = new XmlConfig();
		/// <summary>Constructor</summary>
		public Config()
		{
			// Registers this object as the singleton before Templates is built, so GetInstance
			// returns it from now on, even while construction is still running.
			instance = this;
			// Templates is bound to this same document object, so template reads and writes share
			// the XML tree that SaveAs rebuilds.
			Templates = new Templates(document);
		}
		private static Config GetInstance()
		{
			// No separate assignment is needed here because the constructor itself sets instance.
			if (instance == null) return new Config();

			return instance;
		}

		private string _skinName;
		public bool IsNewConfig;
		public string SkinName
		{
			get
			{
				// An unset or empty skin name falls back to "Darkroom", so SaveAs writes
				// "Darkroom" even when no skin was ever chosen.
				if (!string.IsNullOrEmpty(_skinName))
					return _skinName;
				else
					return "Darkroom";
			}
			set
			{
				_skinName = value;
			}
		}
		/// <summary>Очистка конфигурации</summary>
		public void ClearConfig()
		{
			try
			{
				// A failure while clearing pages is logged and swallowed, so NewConfig and
				// LoadConfig go on with whatever pages are left.
				PageControl.Instance.Pages.Clear();
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("ClearConfig exception", ex);
			}
		}
		/// <summary>Новая конфигурация</summary>
		public void NewConfig()
		{
			ClearConfig();
			// A fresh configuration has exactly one page, selected at index 0, and is flagged as
			// new until the next load or save clears IsNewConfig.
			PageControl.Instance.Pages.AddPage(ProjectResources.NewTabPage);
			PageControl.Instance.SelectedPageIndex = 0;
			IsNewConfig = true;
		}

		public static void LoadGridConfigForTemplate(XmlElement node, ADControl control, bool LoadGridColumns)
		{
			// Forwards unchanged; template loading uses the same path as configuration loading.
			LoadGridConfig(node, control, LoadGridColumns);
		}

		/// <summary>Загрузка конфигурации отображения грида</summary>
		public static void LoadGridConfig(XmlElement node, ADControl control, bool LoadGridColumns)
		{
			if (control == null) return;
			// Passes the control's own LoadOptions, which decide below whether existing band
			// columns are cleared before the layout is restored.
			LoadGridConfig(node, control.GridControl, LoadGridColumns, control.LoadOptions);
            var queue = control as QueueControl;
            // Queue controls re-run their subscription checks once the restored layout is in
            // place.
            if (queue != null)
            {
                queue.CheckArchiveSubscribtion();
                queue.CheckPtPointSubscribtion();
            }
		}


		/// <summary>Загрузка конфигурации отображения грида</summary>
		public static void LoadGridConfig(XmlElement node, ADGridControl control, bool LoadGridColumns,
			DevExpress.Utils.OptionsLayoutGrid options = null)
		{
			if (control == null) return;

			// The main view is cast directly, so a control whose MainView is not an ADGridView
			// throws here.
			var gridView = (ADGridView)control.MainView;

			// Загружаем конфигурацию таблицы
			if (LoadGridColumns)
			{
				// Returns null when the node has no GridLayout entry, and in that case the current
				// column layout is left as it is.
				Stream layout = XmlConfig.ReadValue(node, "GridLayout");
				if (layout != null)
				{					
					// Columns are removed from every non-toolbar band only for a full replace: no
					// options given, or options that both add new and remove old columns.
					// Otherwise the saved layout is merged into the existing columns.
					if (options == null || (options.Columns.AddNewColumns && options.Columns.RemoveOldColumns))
					{
						foreach (var band in gridView.Bands.OfType<GridBand>().Where(b => !b.IsToolbar()))
						{
							band.Columns.Clear();
						}
					}
					// With no options, DevExpress FullLayout is used, which matches the options
					// AppendGridInfo saves with.
					gridView.RestoreLayoutFromStream(layout, options ?? DevExpress.Utils.OptionsLayoutBase.FullLayout);
				}
			}

			// Appearance is applied even when LoadGridColumns is false or no layout was stored.
			LoadExtendedGridConfig(node, gridView);
		}

		private static void LoadExtendedGridConfig(XmlElement node, ADGridView gridView)
		{
			// These values are read with the current appearance as the default, so a missing key
			// leaves it unchanged. AppendGridInfo writes them unconditionally.
			gridView.Appearance.Row.Font = XmlConfig.ReadValue(node, "gridView.Appearance.Row.Font", gridView.Appearance.Row.Font);
			gridView.Appearance.Row.ForeColor = XmlConfig.ReadValue(node, "gridView.Appearance.Row.ForeColor", gridView.Appearance.Row.ForeColor);
			// Row back colours are read only when the view already uses its own back colour,
			// mirroring AppendGridInfo, which writes them only under the same flag.
			if (gridView.Appearance.Row.Options.UseBackColor)
			{
				gridView.Appearance.Row.BackColor = XmlConfig.ReadValue(node, "gridView.Appearance.Row.BackColor", gridView.Appearance.Row.BackColor);
				gridView.Appearance.Row.BackColor2 = XmlConfig.ReadValue(node, "gridView.Appearance.Row.BackColor2", gridView.Appearance.Row.BackColor2);
			}
			gridView.Appearance.HeaderPanel.Font = XmlConfig.ReadValue(node, "gridView.Appearance.HeaderPanel.Font", gridView.Appearance.HeaderPanel.Font);

			Color color = new Color();
			// The out-parameter overloads report whether the key was present. AppendGridInfo
			// writes these keys only when the matching Use flag is set, so an absent key keeps the
			// view's current appearance.
			if (XmlConfig.ReadValue(node, "VertLineBackColor", out color) == true)
				gridView.Appearance.VertLine.BackColor = color;
			if (XmlConfig.ReadValue(node, "HorzLineBackColor", out color) == true)
				gridView.Appearance.HorzLine.BackColor = color;

			if (XmlConfig.ReadValue(node, "BandPanelForeColor", out color) == true)
				gridView.Appearance.BandPanel.ForeColor = color;

			Font font;
			if (XmlConfig.ReadValue(node, "BandPanelFont", out font) == true)
				gridView.Appearance.BandPanel.Font = font;

			if (XmlConfig.ReadValue(node, "HeaderPanelForeColor", out color) == true)
				gridView.Appearance.HeaderPanel.ForeColor = color;
			if (XmlConfig.ReadValue(node, "HeaderPanelFont", out font) == true)
				gridView.Appearance.HeaderPanel.Font = font;
			if (XmlConfig.ReadValue(node, "GroupRowForeColor", out color) == true)
				gridView.Appearance.GroupRow.ForeColor = color;
			if (XmlConfig.ReadValue(node, "GroupRowBackColor", out color) == true)
				gridView.Appearance.GroupRow.BackColor = color;
			if (XmlConfig.ReadValue(node, "GroupRowFont", out font) == true)
				gridView.Appearance.GroupRow.Font = font;

			// The row separator takes over the horizontal-line colour flag when it has none of its
			// own, and then copies the horizontal-line colour, which may have been loaded just
			// above.
			if (!gridView.Appearance.RowSeparator.Options.UseBackColor)
				gridView.Appearance.RowSeparator.Options.UseBackColor = gridView.Appearance.HorzLine.Options.UseBackColor;

			if (gridView.Appearance.RowSeparator.Options.UseBackColor)
				gridView.Appearance.RowSeparator.BackColor = gridView.Appearance.HorzLine.BackColor;

			// Per-column cell font and fore colour are stored under keys built from the column
			// name, such as "colPrice.Font" for a column named colPrice. Columns that are renamed
			// or new find no key and keep their appearance.
			foreach (BandedGridColumn col in gridView.Columns)
			{
				if (XmlConfig.ReadValue(node, col.Name + ".Font", out font) == true)
					col.AppearanceCell.Font = font;
				if (XmlConfig.ReadValue(node, col.Name + ".ForeColor", out color) == true)
					col.AppearanceCell.ForeColor = color;
			}
		}
		/// <summary>Загрузка конфигурации</summary>
		public bool LoadConfig(string fileName)
		{
			// The file name is expanded to a path under the user config folder with a ".cfg"
			// extension. SaveAs builds the same path, so a name saved there loads back here.
			string FullPath = ApplicationPaths.UserConfig + fileName + ".cfg";
			return LoadConfig(fileName, FullPath);
		}

		/// <summary>
		/// Shared across the process. It is true from the start of LoadConfig until the forms are
		/// built and the version corrections are done, and it is reset on the missing-file and
		/// unreadable-file paths.
		/// </summary>
		public static bool IsLoading = false;

		/// <summary>Загрузка конфигурации</summary>
		public bool LoadConfig(string fileName, string fullPath)
		{
            IsNewConfig = false;
            IsLoading = true;
		    // A missing file is not an error. It produces a one-page new configuration, notifies
		    // the chart manager as after a normal load, and returns false.
		    if (!File.Exists(fullPath))
		    {
		        NewConfig();
                IsLoading = false;
		        try
		        {
		            ChartManager.Instance.UserConfigLoaded();
		        }
		        catch (Exception ex)
		        {
		            LogFileManager.AddError("ChartManager.Instance.UserConfigLoaded exception", ex);
		        }
		        return false;
		    }

			try
			{
				// An unreadable or malformed file is handled the same way as a missing one: a new
				// configuration is made and false is returned.
				document.Load(fullPath);
			}
			catch (Exception)
			{
				NewConfig();
                IsLoading = false;
				try
				{
					ChartManager.Instance.UserConfigLoaded();
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("ChartManager.Instance.UserConfigLoaded exception", ex);
				}
				return false;
			}
			// Existing pages are cleared only once the file has parsed, so a failed load never
			// runs this step. In that case NewConfig has already done its own clear.
			ClearConfig();

			// The root element is the document element, after any declaration or comment. Child
			// elements are applied in file order.
			XmlNode node = document.DocumentElement;
			BaseForm lastActivatedForm = null;
			int ConfigVersion = 0;
			// Set first to the loaded file name. An InitialSettings ConfigName entry overrides it,
			// which is how an autosave file restores the name of the configuration it was taken
			// from.
			Core.AppConfig.Common.LastConfig = fileName;

			foreach (XmlElement ch in node.ChildNodes)
			{
				switch (ch.Name)
				{
					case "TabPages":
					{
						foreach (XmlElement xmlElement in ch.ChildNodes)
						{                            
							// Pages are added in file order, and Form elements later pick their
							// page by this index through PageNumber.
							PageControl.Instance.Pages.AddPage(xmlElement.InnerText);
						}
						break;
					}
					case "SymbolLists":
					{
						SubscriptionManager.Instance.SymbolLists.Deserialize(ch.InnerXml);
						break;
					}
					case "ColorPalette":
					{
						Engine.Instance.ColorPalette.Deserialize(ch.InnerXml);
						break;
					}
					case "SymbolLinkingGroupColor":
						{
							// The colour is stored as the signed ARGB integer that SaveAs writes
							// with ToArgb.
							MainForm.Instance.SymbolLinkingGroupColor = Color.FromArgb(int.Parse(ch.InnerXml));
							break;
						}
					case "MostRecentUsedSymbols":
					{
						SubscriptionManager.Instance.MostRecentUsedSymbols.Deserialize(ch.InnerXml);
						break;
					}
					case "InitialSettings":
					{
						Core.AppConfig.Common.LastConfig = XmlConfig.ReadValue(ch, "ConfigName", Core.AppConfig.Common.LastConfig);
						// ConfigVersion stays 0 when InitialSettings or its key is missing. Every
						// version check below then treats the file as the oldest format: grid
						// layouts for the listed forms are skipped and every correction runs.
						ConfigVersion  = XmlConfig.ReadValue(ch, "ConfigVersion", ConfigVersion);
						SkinName = XmlConfig.ReadValue(ch, "SkinName", SkinName);
						int mainX = XmlConfig.ReadValue(ch, "MainFormX", MainForm.Instance.Location.X);
						int mainY = XmlConfig.ReadValue(ch, "MainFormY", MainForm.Instance.Location.Y);
						int mainW = XmlConfig.ReadValue(ch, "MainFormWidth", MainForm.Instance.Width);
						int mainH = XmlConfig.ReadValue(ch, "MainFormHeight", MainForm.Instance.Height);
						// An empty string is passed when the file holds no instrument data.
						Instruments.Deserialize(XmlConfig.ReadValue(ch, "Instruments", ""));
						MainForm.Instance.labelTime.Visible = XmlConfig.ReadValue(ch, "MainForm.TimeVisible", true);
						MainForm.Instance.labelLogin.Visible = XmlConfig.ReadValue(ch, "MainForm.LogingVisible", true);
						MainForm.Instance.labelVersion.Visible = XmlConfig.ReadValue(ch, "MainForm.VersionVisible", true);

						// The saved window rectangle is clamped to the first screen whose working
						// area it overlaps. Example with a working area of 0,0,1920,1040 and a
						// saved rectangle of X 1500, width 800: the right edge is 2300, so the
						// width becomes 800 − 380 = 420. A rectangle at X −50 is moved to X 0 with
						// its width kept.
						Rectangle r = new Rectangle(mainX, mainY, mainW, mainH);
						bool intersect = false;
						foreach (var screen in Screen.AllScreens)
						{
							if (screen.WorkingArea.IntersectsWith(r))
							{
								intersect = true;

								if (r.X < screen.WorkingArea.X)
									r.X = screen.WorkingArea.X;

								// The top check adds the main form's SnapYOffsetTop to Y before
								// comparing it with the top of the working area, but a clamp
								// resets Y to the working-area top itself.
								if (r.Y + MainForm.Instance.SnapYOffsetTop < screen.WorkingArea.Y)
									r.Y = screen.WorkingArea.Y;

								if (r.Right > screen.WorkingArea.Right)
									r.Width -= r.Right - screen.WorkingArea.Right;

								if (r.Bottom > screen.WorkingArea.Bottom)
									r.Height -= r.Bottom - screen.WorkingArea.Bottom;

								// Only the first overlapping screen is used, even if the window
								// spans several.
								break;
							}
						}

						// A window that falls on no current screen, for example one saved on a
						// monitor that has since been removed, is placed at 0,0 with its
						// clamped-free saved size.
						if (!intersect)
						{
							r.X = 0;
							r.Y = 0;
						}

						// Searches all descendants, not only direct children, and uses the first
						// match. SaveAs nests this element inside InitialSettings.
						XmlNodeList chartSecTemplates = ch.GetElementsByTagName("ChartSecurityTemplates");
						if (chartSecTemplates != null && chartSecTemplates.Count > 0)
						{
							ChartManager.Instance.LoadSecurityTemplatesFromConfig(chartSecTemplates[0]);
						}

						// Passes null when no defaults were stored.
						QueueControl.SetInstrumetDefaults(XmlConfig.ReadValue(ch, "QueueChartDefaults", (string)null));

						// Bounds are applied only after the clamp, so the form never lands on a
						// spot outside every working area.
						MainForm.Instance.Bounds = r;

						Core.AppConfig.Appearance.NewsDetailPopupOpacity = XmlConfig.ReadValue(
						ch, "NewsDetailPopupOpacity", Core.AppConfig.Appearance.NewsDetailPopupOpacity);

						Core.AppConfig.Appearance.UseBrowseSettings = XmlConfig.ReadValue(
							ch, "UseBrowseSettings", Core.AppConfig.Appearance.UseBrowseSettings);

						Core.AppConfig.Appearance.BrowseBackColor = XmlConfig.ReadValue(
						ch, "BrowseBackColor", Core.AppConfig.Appearance.BrowseBackColor);

						Core.AppConfig.Appearance.BrowseForeColor = XmlConfig.ReadValue(
						ch, "BrowseForeColor", Core.AppConfig.Appearance.BrowseForeColor);

						Core.AppConfig.Appearance.BrowseFont = XmlConfig.ReadValue(
						ch, "BrowseFont", Core.AppConfig.Appearance.BrowseFont);

						TA.Script.ScriptAnalyzer.LoadedIndicators = XmlConfig.ReadValue(ch, "CompiledIndicators", 
							TA.Script.ScriptAnalyzer.LoadedIndicators);

						break;
					}
					case "GlobalSettings":
					{
						// Only the page index to show is recorded here, defaulting to the
						// currently selected page. The main form applies it.
						MainForm.Instance.PageIndexToShow = XmlConfig.ReadValue(ch, "SelectedPageIndex", PageControl.Instance.SelectedPageIndex);
						break;
					}
					case "Form":
					{
						try
						{
							// PageNumber indexes the pages built from TabPages. A missing page
							// makes the indexer throw, and the catch below logs it and skips the
							// form.
							int pageNumber = XmlConfig.ReadValue(ch, "PageNumber", 0);
							String formName = XmlConfig.ReadValue(ch, "Type", "");
							// An unknown or empty type name makes Enum.Parse throw, which is also
							// caught below, so that form is skipped.
							FormType formType = (FormType) Enum.Parse(typeof (FormType), formName);

							BaseForm bf;
							// If the form cannot be built, the break leaves the switch and the
							// form is skipped without logging.
							if (!BaseForm.TryBuild(formType, PageControl.Instance.Pages[pageNumber], out bf))
								break;

							bf.HideFormCaption = XmlConfig.ReadValue(ch, "HideFormCaption", bf.HideFormCaption);
							bf.Text = XmlConfig.ReadValue(ch, "Text", bf.Text);
							bf.Location = XmlConfig.ReadValue(ch, "Location", bf.Location);
							bf.Width = XmlConfig.ReadValue(ch, "Width", bf.Width);
							bf.Height = XmlConfig.ReadValue(ch, "Height", bf.Height);
							// The window state is stored as its integer value, the way AddFormInfo
							// writes it.
							bf.WindowState = (FormWindowState)XmlConfig.ReadValue(ch, "WindowState", (int) bf.WindowState);
							bf.StatusPanelVisible = XmlConfig.ReadValue(ch, "StatusPanelVisible", true);
							bf.StatusPanelFont = XmlConfig.ReadValue(ch, "StatusPanel.Font", bf.StatusPanelFont);

							bf.LinkGroup = (BaseForm.LinkGroupEnum)XmlConfig.ReadValue(ch, "LinkGroup", (int)bf.LinkGroup);

							// An empty saved account code keeps the code the form was built with.
							string subAccount = XmlConfig.ReadValue(ch, "codeSubAccount", bf.codeSubAccount);
							if (!string.IsNullOrEmpty(subAccount))
								bf.codeSubAccount = subAccount;

							string subAccountOrigin = XmlConfig.ReadValue(ch, "codeSubAccountOrigin", bf.codeSubAccountOrigin);
							if (!string.IsNullOrEmpty(subAccountOrigin))
								bf.codeSubAccountOrigin = subAccountOrigin;

                            // Nested settings are applied only when the form has a control. A
                            // continue inside this switch moves on to the next child element.
                            foreach (XmlElement chile in ch.ChildNodes)
						    {
						        if (bf.control != null)
						        {
						            switch (chile.Name)
						            {
                                        case "QuotesGridSettings":
                                            // Option-desk quote layouts saved before format 44 are
                                            // ignored, and the quotes control keeps its defaults.
                                            if (ConfigVersion < 44) continue;
						                    LoadGridConfig(chile, ((OptionDeskControl) bf.control).quotesControl, true);
                                            break;
                                        case "QuotesSettings":
                                            if (ConfigVersion < 44) continue;
                                            Templates.LoadTemplate(((OptionDeskControl)bf.control).quotesControl, document, 
                                                chile, typeof(QuotesControl), true);
                                            break;
                                        default:
                                            // The trailing number selects the control:
                                            // "GridSettings2" gives index 2, while a bare
                                            // "GridSettings" or a non-numeric remainder gives 0.
                                            // QuotesGridSettings was matched by its own case
                                            // before reaching here.
                                            if (chile.Name.Contains("GridSettings"))
                                            {
                                                var strTemp = chile.Name.Replace("GridSettings", "");
                                                int tempIndex;
                                                int controlIndex = 0;
                                                if ((strTemp.Length > 0) && (int.TryParse(strTemp, out tempIndex)))
                                                    controlIndex = tempIndex;

                                                // For these form types, grid layouts saved before
                                                // the given format version are dropped so the
                                                // controls keep their built-in columns. Example: an
                                                // Operations form from a version-61 file is skipped,
                                                // because Operations needs 62.
                                                if (((formType == FormType.Chat) && ConfigVersion < 61) ||
                                                    ((formType == FormType.Queue) && ConfigVersion < 61) ||
                                                    ((formType == FormType.TimeAndSales) && ConfigVersion < 18) ||
                                                    ((formType == FormType.MarketTrades) && ConfigVersion < 18) ||
                                                    ((formType == FormType.DetailedQuote) && ConfigVersion < 58) ||
                                                    ((formType == FormType.Balance) && ConfigVersion < 61) ||
                                                    ((formType == FormType.Positions) && ConfigVersion < 61) ||
                                                    ((formType == FormType.Orders) && ConfigVersion < 61) ||
                                                    ((formType == FormType.News) && ConfigVersion < 61) ||
                                                    ((formType == FormType.Operations) && ConfigVersion < 62) ||
                                                    ((formType == FormType.Messages) && ConfigVersion < 61) ||
                                                    ((formType == FormType.FinInfo) && ConfigVersion < 61) ||
                                                    ((formType == FormType.FinInfoEx) && ConfigVersion < 61))
                                                    continue;

                                                // Every form type loads the grid the same way.
                                                // Positions and Chat then run their own post-load
                                                // step on the form's main control. This index is not
                                                // range-checked, so an out-of-range value throws
                                                // into the catch below and the rest of this form's
                                                // setup is skipped.
                                                if (formType == FormType.Positions)
                                                {
                                                    LoadGridConfig(chile, bf.ControlsCollection[controlIndex], true);
                                                    var positions = (PositionsControl) bf.control;
                                                    positions.CorrectConfigLoading();
                                                }
                                                else
                                                if (formType != FormType.Chat)
                                                {
                                                    LoadGridConfig(chile, bf.ControlsCollection[controlIndex], true);
                                                }
                                                else
                                                {
                                                    LoadGridConfig(chile, bf.ControlsCollection[controlIndex], true);
                                                    var cont = (ChatControl) bf.control;
                                                    cont.ApplyGridControlConfig();
                                                }                                                
                                            }
                                            else if (chile.Name.Contains("Settings"))
                                            {
                                                // "Settings1" selects control 1. Unlike the grid
                                                // branch, an index beyond the control collection is
                                                // skipped silently here.
                                                var strTemp = chile.Name.Replace("Settings", "");
                                                int tempIndex;
                                                int controlIndex = 0;
                                                if ((strTemp.Length > 0) && (int.TryParse(strTemp, out tempIndex)))
                                                    controlIndex = tempIndex;

                                                if (bf.ControlsCollection.Count > controlIndex)
                                                    Templates.LoadTemplate(bf.ControlsCollection[controlIndex], document, chile,
                                                        bf.control.GetType(), true);
                                            }
                                            break;
						            }						            
						        }						        
						    }

						    // An empty or missing filter leaves the form's current filter in
						    // place.
						    string filter = XmlConfig.ReadValue(ch, "Filter", "");
							if (filter != "")
								bf.Filter = new Filter(filter);
						    
						    var quotes = bf.control as QuotesControl;
						    if (quotes != null)
						    {
						        quotes.FilterEx = XmlConfig.ReadValue(ch, "FilterEx", quotes.FilterEx);
                                quotes.Indicators = XmlConfig.ReadValue(ch, "Indicators", quotes.Indicators);
						    }
						    
						    // Any selection that came back with the restored state is cleared on
						    // multi-select grids.
						    if ((bf.control != null) && (bf.control.gridView != null) &&
						        (bf.control.gridView.OptionsSelection.MultiSelect))
						        bf.control.gridView.ClearSelection();

						    if (bf.control != null)
						    {
						        // Refreshing runs after every child setting is applied, so the
						        // refreshed control reflects the whole restored state.
						        bf.control.RefreshControlAfterConfig();
						        bf.control.RefreshControl();
						    }
						    
						    // The last form built in file order is remembered and receives focus
						    // after the loop.
						    lastActivatedForm = bf;
						}
						catch (Exception ex)
						{
							LogFileManager.AddError("Create form exception", ex);
						}
						break;
					}
				}
			}
			// The active control is cleared before the focus handler runs, so focus is recomputed
			// from the last restored form.
			MainForm.Instance.activeControl = null;
			if (lastActivatedForm != null)
				lastActivatedForm.BaseForm_GotFocus(null, null);

			//Более старые версии требуют дополнительной коррекции конфигурации
			if (ConfigVersion < 9)
				CorrectConfig((FormType.Orders));

			if (ConfigVersion < 10)
				CorrectConfig(FormType.Operations);

			if (ConfigVersion < 29)
			{
				CorrectConfig((FormType.Positions));
				CorrectConfig((FormType.Balance));
			}

			if (ConfigVersion < 15)
				CorrectConfig((FormType.Chat));

			if (ConfigVersion < 18)
			{
				CorrectConfig((FormType.Messages));
				CorrectConfig((FormType.TimeAndSales));
				CorrectConfig((FormType.MarketTrades));
			}

			if (ConfigVersion < 20)
				CorrectConfig((FormType.DetailedQuote));

            IsLoading = false;
			// Skin changes are applied only after IsLoading is cleared.
			FormMenuController.Instance.ApplySkinChanges();

			try
			{
				ADCore.Instance.ConfigLoaded();
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("ADCore.Instance.ConfigLoaded exception", ex);
			}

			// After a load the document is emptied to a bare UserConfig root. The next SaveAs
			// therefore starts from that root rather than from the loaded file.
			document.LoadXml("<UserConfig></UserConfig>");
			return true;
		}
		/// <summary>Коррекция конфигурации при добавлении новых колонок</summary>
		private void CorrectConfig(FormType formType)
		{
			// The template tree is walked three levels deep. In each second-level node, only the
			// first child whose name equals the form type's enum name is removed, so duplicate
			// entries under one node would survive a single call.
			var elsUsertemplates = Templates.Config.ChildNodes;

			foreach (var el in elsUsertemplates)
			{
				var elRoot = (XmlNode)el;

				foreach (var el2 in elRoot.ChildNodes)
				{
					var elGrid = (XmlNode)el2;

					foreach (var el3 in elGrid.ChildNodes)
					{
						var node = (XmlNode)el3;

						if (node.Name == formType.ToString())
						{
							elGrid.RemoveChild(node);
							break;
						}
					}
				}
			}			
		}
		/// <summary>
		/// Volatile because AutoSave sets it around SaveAs, which reads it to choose the stored
		/// ConfigName and whether old autosaves are pruned.
		/// </summary>
		private volatile bool autoSave;
		/// <summary>Сохранение автоматической конфигурации</summary>
		public void AutoSave()
		{
			autoSave = true;
			// The timestamp pattern gives each autosave a name that sorts by time and uses no
			// characters that are invalid in file names. The flag is reset on return, but a throw
			// from SaveAs would leave it set.
			SaveAs("AutoSave " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
            autoSave = false;
		}
		/// <summary>Сохранение конфигурации</summary>
		public void Save()
		{
			// Overwrites the file of the last loaded or manually saved configuration.
			SaveAs(Core.AppConfig.Common.LastConfig);
		}
		/// <summary>Сохранение конфигурации под именем</summary>
		public bool SaveAs(string fileName)
		{
			string fullPath = ApplicationPaths.UserConfig + fileName + ".cfg";

			return SaveAs(fileName, fullPath);
		}

		public event EventHandler BeforeSave;
		public event EventHandler AfterSave;
		/// <summary>Сохранение конфигурации под именем</summary>
		public bool SaveAs(string fileName, string FullPath)
		{            
			try
			{
			    IsNewConfig = false;
				if (BeforeSave != null)
					BeforeSave(this, null);

				XmlElement el;
				// Everything under the root except the Templates child is removed before
				// rewriting, so stale forms and settings do not build up across saves. RemoveAll
				// also drops the root's attributes.
				XmlElement mainNode = document.GetOrCreateRootNode("UserConfig");

				//очищаем всё, кроме Templates, чтобы не накапливать мусор
				XmlElement templatesNode = document.GetOrCreateNode(mainNode, "Templates");
				mainNode.RemoveAll();
				mainNode.AppendChild(templatesNode);

				//InitialSettings
				el = document.CreateElement("InitialSettings");
				// Autosaves store the current configuration name, not their own file name, so
				// loading an autosave later restores that name as LastConfig.
				document.AppendNode(el, "ConfigName", autoSave ? Core.AppConfig.Common.LastConfig : fileName);
				// Stamping the current version means a file saved now skips every version-based
				// skip and correction when it is loaded again.
				document.AppendNode(el, "ConfigVersion", CurrentConfigVersion);
				document.AppendNode(el, "SkinName", SkinName);
				document.AppendNode(el, "NewsDetailPopupOpacity", Core.AppConfig.Appearance.NewsDetailPopupOpacity);
				document.AppendNode(el, "UseBrowseSettings", Core.AppConfig.Appearance.UseBrowseSettings);
				document.AppendNode(el, "BrowseBackColor", Core.AppConfig.Appearance.BrowseBackColor);
				document.AppendNode(el, "BrowseForeColor", Core.AppConfig.Appearance.BrowseForeColor);
				document.AppendNode(el, "BrowseFont", Core.AppConfig.Appearance.BrowseFont);

				document.AppendNode(el, "MainForm.TimeVisible", MainForm.Instance.labelTime.Visible);
				document.AppendNode(el, "MainForm.LogingVisible", MainForm.Instance.labelLogin.Visible);
				document.AppendNode(el, "MainForm.VersionVisible", MainForm.Instance.labelVersion.Visible);
				document.AppendNode(el, "MainFormX", MainForm.Instance.Location.X);
				document.AppendNode(el, "MainFormY", MainForm.Instance.Location.Y);
				document.AppendNode(el, "MainFormWidth", MainForm.Instance.Width);
				document.AppendNode(el, "MainFormHeight", MainForm.Instance.Height);
				document.AppendNode(el, "QueueChartDefaults", QueueControl.GetInstrumetDefaults());
				
				document.AppendNode(el, "Instruments", Instruments.Serialize());

				// Chart security templates are nested inside InitialSettings, where LoadConfig
				// finds them with a descendant search.
				XmlElement secTemplatesEl = document.CreateElement("ChartSecurityTemplates");
				ChartManager.Instance.SaveSecurityTemplatesToConfig(document, secTemplatesEl);
				el.AppendChild(secTemplatesEl);

				mainNode.AppendChild(el);

				//SymbolLists
				el = document.CreateElement("SymbolLists");
				el.InnerXml = SubscriptionManager.Instance.SymbolLists.Serialize();
				mainNode.AppendChild(el);

				//TabPages
				el = document.CreateElement("TabPages");
				// Page order here defines the indexes that each form's PageNumber refers to on
				// load.
				for (int i = 0; i < PageControl.Instance.Pages.Count; i++)
				{
					PageInfo pi = PageControl.Instance.Pages[i];
					document.AppendNode(el, "Page", pi.Name);
				}
				mainNode.AppendChild(el);
				
				//Forms
				try
				{
					// Each form is saved inside its own try, so one failing form is logged and
					// left out while the rest are still written. Only a failure while walking the
					// page collections aborts the save.
					for (int i = 0; i < PageControl.Instance.Pages.Count; i++)
					{
						PageInfo pi = PageControl.Instance.Pages[i];
						foreach (BaseForm f in pi.Forms)
						{
							try
							{
								AddFormInfo(document, mainNode, f);
							}
							catch (Exception ex)
							{
								LogFileManager.AddError("Error saving forms params", ex);
							}
						}	
					}

					// Floating forms are saved through the same path. Their PageNumber is whatever
					// the page list's IndexOf returns for their parent page.
					foreach (BaseForm f in PageControl.Instance.FloatingPage.Forms)
					{
						try
						{
							AddFormInfo(document, mainNode, f);
						}
						catch (Exception ex)
						{
							LogFileManager.AddError("Error saving forms params", ex);
						}
					}
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("Error saving forms params", ex);
					return false;
				}

				//GlobalSettings
				el = document.CreateElement("GlobalSettings");
				document.AppendNode(el, "SelectedPageIndex", PageControl.Instance.SelectedPageIndex);
				mainNode.AppendChild(el);

				//ColorPalette
				el = document.CreateElement("ColorPalette");
				el.InnerXml = Engine.Instance.ColorPalette.Serialize();
				mainNode.AppendChild(el);

				//MostRecentUsedSymbols
				el = document.CreateElement("MostRecentUsedSymbols");
				el.InnerXml = SubscriptionManager.Instance.MostRecentUsedSymbols.Serialize();
				mainNode.AppendChild(el);

				//SymbolLinkingGroupColor
				el = document.CreateElement("SymbolLinkingGroupColor");
				el.InnerText = MainForm.Instance.SymbolLinkingGroupColor.ToArgb().ToString();
				mainNode.AppendChild(el);

				document.AppendChild(mainNode);

				// If the target directory check fails, the method returns false without writing
				// the file and without raising AfterSave.
				if (!ADUtils.CheckDirectory(FullPath))
					return false;
				document.Save(FullPath);
			    // Only a manual save changes the remembered configuration name. Autosaves leave it
			    // pointing at the user's own configuration.
			    if (!autoSave)
			    {
			        Core.AppConfig.Common.LastConfig = fileName;
			    }
			    else
			    {
                    // Pruning keeps the ten newest autosaves by creation time. With 13 matching
                    // files, the loop deletes the three oldest, never the file just written. The
                    // SortedList indexer overwrites equal keys, so files that share a creation
                    // time count as one and only the last of them can be deleted.
                    var dirInfo = new DirectoryInfo(ApplicationPaths.UserConfig);
                    var files = dirInfo.GetFiles();
                    var sorted = new SortedList<DateTime, FileInfo>();
                    foreach (var file in files)
                    {
                        if (file.Name.Contains("AutoSave "))
                            sorted[file.CreationTime] = file;
                    }

                    for (int i = 0; i < sorted.Count - 10; i++)
                    {
                        if (sorted.Values[i].Name != fileName + ".cfg")
                            File.Delete(sorted.Values[i].FullName);
                    }

                    // The new autosave name is remembered separately from LastConfig.
                    Core.AppConfig.Common.LastAutoSave = fileName;
                }					

                ADCore.Instance.ConfigSaved();
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("ConfigSave exception", ex);
				return false;
			}

			// AfterSave is raised only on success. Every failure path returns before reaching it.
			if (AfterSave != null)
				AfterSave(this, null);

			return true;
		}
		/// <summary>Сохранение конфигурации Grid</summary>
		public static void AppendGridInfo(ADControl control, XmlElement node, XmlConfig document)
		{
			AppendGridInfo(control.GridControl, node, document);
		}

		/// <summary>Сохранение конфигурации Grid</summary>
		public static void AppendGridInfo(ADGridControl control, XmlElement node, XmlConfig document)
		{
			// A null grid control writes nothing, and the caller still appends the empty element.
			if (control == null) return;

			Stream layout = new MemoryStream();
			var gridView = (ADGridView)control.MainView;

			// The layout is saved with DevExpress FullLayout and stored as a stream entry that
			// LoadGridConfig reads back under the same GridLayout key.
			gridView.SaveLayoutToStream(layout, DevExpress.Utils.OptionsLayoutBase.FullLayout);
			document.AppendNode(node, "GridLayoutVersion", CurrentConfigVersion);
			document.AppendNode(node, "GridLayout", layout);
			
			// Row and header fonts and the row fore colour are always written. The other
			// appearance values are written only when their Use flag is set, matching the presence
			// checks in LoadExtendedGridConfig.
			document.AppendNode(node, "gridView.Appearance.Row.Font", gridView.Appearance.Row.Font);
			document.AppendNode(node, "gridView.Appearance.Row.ForeColor", gridView.Appearance.Row.ForeColor);
			
			document.AppendNode(node, "gridView.Appearance.HeaderPanel.Font", gridView.Appearance.HeaderPanel.Font);

			if (gridView.Appearance.Row.Options.UseBackColor)
			{
				document.AppendNode(node, "gridView.Appearance.Row.BackColor", gridView.Appearance.Row.BackColor);
				document.AppendNode(node, "gridView.Appearance.Row.BackColor2", gridView.Appearance.Row.BackColor2);
			}
			if (gridView.Appearance.VertLine.Options.UseBackColor)
				document.AppendNode(node, "VertLineBackColor", gridView.Appearance.VertLine.BackColor);
			    
			if (gridView.Appearance.HorzLine.Options.UseBackColor)
				document.AppendNode(node, "HorzLineBackColor", gridView.Appearance.HorzLine.BackColor);
			    
			if (gridView.Appearance.BandPanel.Options.UseForeColor)
				document.AppendNode(node, "BandPanelForeColor", gridView.Appearance.BandPanel.ForeColor);
			    
			if (gridView.Appearance.BandPanel.Options.UseFont)
				document.AppendNode(node, "BandPanelFont", gridView.Appearance.BandPanel.Font);
			    
			if (gridView.Appearance.HeaderPanel.Options.UseForeColor)
				document.AppendNode(node, "HeaderPanelForeColor", gridView.Appearance.HeaderPanel.ForeColor);
			    
			if (gridView.Appearance.HeaderPanel.Options.UseFont)
				document.AppendNode(node, "HeaderPanelFont", gridView.Appearance.HeaderPanel.Font);
			    
			if (gridView.Appearance.GroupRow.Options.UseForeColor)
				document.AppendNode(node, "GroupRowForeColor", gridView.Appearance.GroupRow.ForeColor);
			    
			if (gridView.Appearance.GroupRow.Options.UseBackColor)
				document.AppendNode(node, "GroupRowBackColor", gridView.Appearance.GroupRow.BackColor);
			    
			if (gridView.Appearance.GroupRow.Options.UseFont)
				document.AppendNode(node, "GroupRowFont", gridView.Appearance.GroupRow.Font);

			// Per-column keys are built as the column name plus ".ForeColor" or ".Font", the same
			// keys LoadExtendedGridConfig looks up.
			foreach (BandedGridColumn col in gridView.Columns)
			{
				if (col.AppearanceCell.Options.UseForeColor)
					document.AppendNode(node, col.Name + ".ForeColor", col.AppearanceCell.ForeColor);
				if (col.AppearanceCell.Options.UseFont)
					document.AppendNode(node, col.Name + ".Font", col.AppearanceCell.Font);
			}
		}
		/// <summary>Добавляет информацию о форме в XML-документ</summary>
		private static void AddFormInfo(XmlConfig document, XmlElement DocumentNode, BaseForm form)
		{
			// Instruments forms are never written, so they are never rebuilt from a configuration
			// file.
			if (form.Type == FormType.Instruments)
				return;

			if (form.NeedToSaveToConfig())
			{
				var formNode = document.CreateElement("Form");
				document.AppendNode(formNode, "Type", form.Type.ToString());
				document.AppendNode(formNode, "Text", form.Text);
				// The value comes from GetWindowState rather than the WindowState property, and is
				// stored as an integer that LoadConfig casts back.
				document.AppendNode(formNode, "WindowState", (int)form.GetWindowState());
				document.AppendNode(formNode, "Location", form.Location);
				document.AppendNode(formNode, "PageNumber", PageControl.Instance.Pages.IndexOf(form.ParentPage));
				document.AppendNode(formNode, "Width", form.Width);
				document.AppendNode(formNode, "Height", form.Height);
				document.AppendNode(formNode, "StatusPanelVisible", form.StatusPanelVisible);
				document.AppendNode(formNode, "StatusPanel.Font", form.StatusPanelFont);
				document.AppendNode(formNode, "LinkGroup", (int)form.LinkGroup);

				if (form.codeSubAccount != null)
				{
					document.AppendNode(formNode, "codeSubAccount", form.codeSubAccount);
				}

				if (form.codeSubAccountOrigin != null)
				{
					document.AppendNode(formNode, "codeSubAccountOrigin", form.codeSubAccountOrigin);
				}

				// The caption flag is written only when true. On load, a missing entry keeps the
				// form's current setting.
				if (form.FormBorderStyle == FormBorderStyle.None)
					document.AppendNode(formNode, "HideFormCaption", true);

				// For each control at index i, the pair GridSettings{i} and Settings{i} is
				// written. LoadConfig parses the number back out of the element name to find the
				// same control.
				for (int i = 0; i < form.ControlsCollection.Count; i++)
				{
					XmlElement el = document.CreateElement("GridSettings" + i.ToString());
					AppendGridInfo(form.ControlsCollection[i], el, document);
					formNode.AppendChild(el);

					XmlElement elTemplate = document.CreateElement("Settings" + i.ToString());
					Templates.FillTemplate(form.ControlsCollection[i], document, elTemplate, true);
					formNode.AppendChild(elTemplate);
				}

				switch (form.Type)
				{
					// Option desks also store their embedded quotes grid and template under fixed
					// names, which LoadConfig loads only from format version 44 onward.
					case FormType.OptionDesk:
						OptionDeskControl o = (OptionDeskControl)form.control;
						var elOptionDeskQuote = document.CreateElement("QuotesGridSettings");
						AppendGridInfo(o.quotesControl, elOptionDeskQuote, document);
						formNode.AppendChild(elOptionDeskQuote);

                        var elOptionDeskQuoteTemplate = document.CreateElement("QuotesSettings");
                        Templates.FillTemplate(o.quotesControl, document, elOptionDeskQuoteTemplate, true);
                        formNode.AppendChild(elOptionDeskQuoteTemplate);
						break;
				}
				if (form.Filter != null)
					document.AppendNode(formNode, "Filter", form.Filter.Serialize());
			    
			    // Quote controls also keep their extended filter and indicators, which LoadConfig
			    // restores with the current values as defaults.
			    if (form.control is QuotesControl)
				{
				    document.AppendNode(formNode, "FilterEx", (form.control as QuotesControl).FilterEx);
				    document.AppendNode(formNode, "Indicators", (form.control as QuotesControl).Indicators);
				}
									

				// The form element is attached only after it is fully built, so a throw above
				// leaves no partial Form element in the document.
				DocumentNode.AppendChild(formNode);
			}
		}
	}
}
