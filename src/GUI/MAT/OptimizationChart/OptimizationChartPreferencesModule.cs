/*
 * Edits the heat-map colours and the per-measure max/middle/min thresholds of an
 * MtsOptimizationReportControl. LoadSettings takes the control from the form and rebuilds a
 * collapsible list: the colour section comes first, then one section per measure kind. The colour
 * panel stays in its section. The single range panel is moved into whichever measure section
 * expands, and the expand callback refills its spins from the control. StoreSettings writes back
 * only the section that is currently expanded, so LoadSettings must run before it to set _control
 * and _expandedItem.
 */
#region Using

using System.Windows.Forms;
using Core.Extensions;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Controls;
using TA;

#endregion

namespace GUI.MAT.OptimizationChart
{
	public partial class OptimizationChartPreferencesModule : UserControl, IPreferencesModule
	{
		#region Fields
		/// <summary>
		/// Set by LoadSettings. Until then it is null, so the expand callback and StoreSettings
		/// depend on LoadSettings having run.
		/// </summary>
		MtsOptimizationReportControl _control;
		TorlafenListItem _colorSchemeItem;
		/// <summary>
		/// The section that was expanded last. It decides what StoreSettings writes back, and it
		/// starts as the colour section.
		/// </summary>
		TorlafenListItem _expandedItem;
		#endregion

		#region Construction / Destruction

		public OptimizationChartPreferencesModule()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementation of IPreferencesModule

		public void LoadSettings(BaseForm form)
		{
			// The cast throws if form.control is any other type.
			_control = (MtsOptimizationReportControl)form.control;
			// Clearing first means a repeated LoadSettings rebuilds the sections instead of adding
			// duplicates.
			_itemsList.Clear();
			_colorSchemeItem = AddAllItem();

			bool firstItem = true;
			foreach (OptimizationResult.Kind kind in new[] { OptimizationResult.Kind.YieldPercent, OptimizationResult.Kind.ProfitFactor, OptimizationResult.Kind.RecoveryFactor, OptimizationResult.Kind.MaxDrawDownPercent, OptimizationResult.Kind.ProfitablePartPercent, OptimizationResult.Kind.AverageDealPercent, OptimizationResult.Kind.DealsCount })
			{
				// Each measure section is sized as the range panel plus 25 for its header, the
				// same rule AddAllItem uses for the colour panel.
				int height = _rangeSettings.Height;
				TorlafenListItem item = _itemsList.AddItem(Core.Extensions.EnumExtentions.GetDescriptionAttribute(kind).Description, height + 25, TorlafenListItemExpand, null, null, true, true);
				item.checkEdit.Visible = false;
				item.RemoveAllowed = false;
				item.caption.Left = 25;
				// The kind stored here is what the expand callback and StoreSettings switch on.
				item.Tag = kind;

				// Only one range panel exists. It starts in the first measure section and moves
				// whenever another measure section expands.
				if (firstItem)
				{
					_rangeSettings.Parent = item.ContainerPanel;
					firstItem = false;
				}
			}
			// Expanding raises the callback, which records the item; _expandedItem is also set here.
			_colorSchemeItem.Expanded = true;
			_expandedItem = _colorSchemeItem;

			// Only the colours are loaded here. The spins stay at their designer value of 100
			// until a measure section expands.
			_colorUpperZero.Color = _control.ColorUpperZero;
			_colorUpperEnd.Color = _control.ColorUpperEnd;
			_colorLowerZero.Color = _control.ColorLowerZero;
			_colorLowerEnd.Color = _control.ColorLowerEnd;
		}

		/// <summary>
		/// Adds the colour-scheme section first, so it heads the list. Its expand callback stops
		/// at its null Tag, before the Kind casts below.
		/// </summary>
		TorlafenListItem AddAllItem()
		{
			TorlafenListItem item = _itemsList.AddItem("<Тепловая карта>", 25 + _colorSchemaSettings.Height, TorlafenListItemExpand, null, null, false, true);
			item.checkEdit.Visible = false;
			item.ShowExpandButton = true;
			item.ShowAddButton = false;
			item.RemoveAllowed = false;
			_colorSchemaSettings.Parent = item.ContainerPanel;
			_colorSchemaSettings.Visible = true;
			return item;
		}

		/// <summary>
		/// For measure items Tag holds a Kind; the colour item has a null Tag. Collapsing does
		/// nothing, and the spins keep their values until another item expands.
		/// </summary>
		void TorlafenListItemExpand(TorlafenListItem item, bool expand)
		{
			if (!expand)
				return;
			_expandedItem = item;
			if (item.Tag == null)
				return;
			// Moves the shared range panel into the section being opened.
			_rangeSettings.Parent = item.ContainerPanel;
			PreferencesBase preferences = (PreferencesBase)Parent;
			// The parent must be a PreferencesBase or this cast throws. Its FillingParams flag is
			// raised only while the spins are set from the control, and it is lowered after the
			// switch.
			preferences.FillingParams = true;
			switch ((OptimizationResult.Kind)item.Tag)
			{
				case OptimizationResult.Kind.YieldPercent:
					// Double-to-decimal conversion throws OverflowException for NaN, infinity or
					// values outside the decimal range.
					_maxValueSpin.Value = (decimal)_control.YieldPercentMax;
					_middleValueSpin.Value = (decimal)_control.YieldPercentMiddle;
					_minValueSpin.Value = (decimal)_control.YieldPercentMin;
					break;
				case OptimizationResult.Kind.ProfitFactor:
					_maxValueSpin.Value = (decimal)_control.ProfitFactorMax;
					_middleValueSpin.Value = (decimal)_control.ProfitFactorMiddle;
					_minValueSpin.Value = (decimal)_control.ProfitFactorMin;
					break;
				case OptimizationResult.Kind.RecoveryFactor:
					_maxValueSpin.Value = (decimal)_control.RecoveryFactorMax;
					_middleValueSpin.Value = (decimal)_control.RecoveryFactorMiddle;
					_minValueSpin.Value = (decimal)_control.RecoveryFactorMin;
					break;

				case OptimizationResult.Kind.MaxDrawDownPercent:
					_maxValueSpin.Value = (decimal)_control.MaxDrawDownPercentMax;
					_middleValueSpin.Value = (decimal)_control.MaxDrawDownPercentMiddle;
					_minValueSpin.Value = (decimal)_control.MaxDrawDownPercentMin;
					break;
				case OptimizationResult.Kind.ProfitablePartPercent:
					_maxValueSpin.Value = (decimal)_control.ProfitablePartPercentMax;
					_middleValueSpin.Value = (decimal)_control.ProfitablePartPercentMiddle;
					_minValueSpin.Value = (decimal)_control.ProfitablePartPercentMin;
					break;
				case OptimizationResult.Kind.AverageDealPercent:
					_maxValueSpin.Value = (decimal)_control.AverageDealPercentMax;
					_middleValueSpin.Value = (decimal)_control.AverageDealPercentMiddle;
					_minValueSpin.Value = (decimal)_control.AverageDealPercentMin;
					break;
				case OptimizationResult.Kind.DealsCount:
					_maxValueSpin.Value = (decimal)_control.DealsCountMax;
					_middleValueSpin.Value = (decimal)_control.DealsCountMiddle;
					_minValueSpin.Value = (decimal)_control.DealsCountMin;
					break;
			}
			preferences.FillingParams = false;
		}

		public void StoreSettings(BaseForm form)
		{
			// When the colour section is open, only the four colours are written, and the spin
			// values are ignored.
			if (_expandedItem == _colorSchemeItem)
			{
				_control.ColorUpperZero = _colorUpperZero.Color;
				_control.ColorUpperEnd = _colorUpperEnd.Color;
				_control.ColorLowerZero = _colorLowerZero.Color;
				_control.ColorLowerEnd = _colorLowerEnd.Color;
				return;
			}
			// Only the expanded measure's three thresholds reach the control. Edits made in a
			// measure section are lost once another section expands, because the callback refills
			// the spins from the control.
			switch ((OptimizationResult.Kind)_expandedItem.Tag)
			{
				case OptimizationResult.Kind.YieldPercent:
					// A decimal converts to double exactly for ordinary inputs; for example, 12.5
					// is stored as 12.5.
					_control.YieldPercentMax = (double)_maxValueSpin.Value;
					_control.YieldPercentMiddle = (double)_middleValueSpin.Value;
					_control.YieldPercentMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.ProfitFactor:
					_control.ProfitFactorMax = (double)_maxValueSpin.Value;
					_control.ProfitFactorMiddle = (double)_middleValueSpin.Value;
					_control.ProfitFactorMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.RecoveryFactor:
					_control.RecoveryFactorMax = (double)_maxValueSpin.Value;
					_control.RecoveryFactorMiddle = (double)_middleValueSpin.Value;
					_control.RecoveryFactorMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.MaxDrawDownPercent:
					_control.MaxDrawDownPercentMax = (double)_maxValueSpin.Value;
					_control.MaxDrawDownPercentMiddle = (double)_middleValueSpin.Value;
					_control.MaxDrawDownPercentMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.ProfitablePartPercent:
					_control.ProfitablePartPercentMax = (double)_maxValueSpin.Value;
					_control.ProfitablePartPercentMiddle = (double)_middleValueSpin.Value;
					_control.ProfitablePartPercentMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.AverageDealPercent:
					_control.AverageDealPercentMax = (double)_maxValueSpin.Value;
					_control.AverageDealPercentMiddle = (double)_middleValueSpin.Value;
					_control.AverageDealPercentMin = (double)_minValueSpin.Value;
					break;
				case OptimizationResult.Kind.DealsCount:
					_control.DealsCountMax = (double)_maxValueSpin.Value;
					_control.DealsCountMiddle = (double)_middleValueSpin.Value;
					_control.DealsCountMin = (double)_minValueSpin.Value;
					break;
			}
		}

		public Control GetControl()
		{
			// The module hosts itself, so the panel that is returned is this same user control.
			return this;
		}

		#endregion
	}
}
