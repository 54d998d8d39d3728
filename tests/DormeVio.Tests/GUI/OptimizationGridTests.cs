/*
 * Drives the optimization parameter grid of the strategy properties wizard by reflection, as a
 * user would, and checks the range that RunOptimize returns. RunOptimize shows the dialog modally.
 * The Shown handler therefore does all the input and sets DialogResult to OK, which closes the
 * dialog so the out list can be read. The collection attribute keeps this test from running
 * alongside other tests that wire ScriptsManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MTS;
using TA;
using TA.Script;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The optimization wizard's parameter grid (Оптимизировать > parameters page) takes a typed range.
    /// </summary>
    [Collection("ScriptsManager wiring")]
    public class OptimizationGridTests
    {
        /// <summary>
        /// Finds only non-public instance methods; an overloaded name would throw
        /// AmbiguousMatchException.
        /// </summary>
        private static void Call(object target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        // The user ticks the parameter (a click on its name), then types 5, 25 and 5 into Мин., Макс. and Шаг.
        [Fact]
        public void Typed_range_is_the_optimization_range()
        {
            // Reads the singleton only to create it before the script objects are built.
            var unused = global::GUI.Charting.ChartManager.Instance;
            ScriptsManager.Instance.Initialize(null, null, null, new AdDataStorageAccess());
            var item = new MTSItem(new global::GUI.TorlafenScriptStrategy("Typed", global::GUI.ScriptLibrary.GenerateMTS(out _), null), null, null, ScriptsManager.Instance);
            // A single Double parameter with a default of 10, so the range list must hold exactly
            // one entry.
            item.AddParameter(new AdsFuncParameter("P1", enumAllowedTypes.Double, 10d));
            var properties = new global::GUI.MAT.StrategyProperties(new StartPositionCounter(new PositionDataAccess()));
            properties.Shown += (s, e) =>
            {
                var wizard = (DevExpress.XtraWizard.WizardControl)Field(properties, "_wizardControl");
                wizard.SelectedPage = (DevExpress.XtraWizard.BaseWizardPage)Field(properties, "_optimizationParametersWizardPage");
                // DoEvents lets the page switch build the grid's child controls before they are
                // searched.
                Application.DoEvents();
                var grid = (DevExpress.XtraGrid.GridControl)Field(properties, "_parameterOptimizationGridControl");
                // The cells are a WinForms DataGridView inside the DevExpress GridControl; Single
                // throws if there is not exactly one.
                var cells = grid.Controls.OfType<DataGridView>().Single();
                Func<string, int> column = name => cells.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == name).Index;
                // A click on the Имя cell of row 0 ticks the parameter; an unticked parameter
                // would be left out of the range.
                Call(cells, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(column("Имя"), 0, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
                foreach (var typed in new[] { Tuple.Create("Мин.", "5"), Tuple.Create("Макс.", "25"), Tuple.Create("Шаг", "5") })
                {
                    // Making the cell current and then clicking it starts an edit, so
                    // EditingControl exists; EndEdit commits the typed text.
                    cells.CurrentCell = cells[column(typed.Item1), 0];
                    Call(cells, "OnCellMouseClick", new DataGridViewCellMouseEventArgs(column(typed.Item1), 0, 1, 1, new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
                    cells.EditingControl.Text = typed.Item2;
                    cells.EndEdit();
                }
                properties.DialogResult = DialogResult.OK;
            };

            // Blocks until the Shown handler sets OK.
            properties.RunOptimize(null, new MTSWorkerTesting(Guid.NewGuid(), item), out List<OptimizatonParameters> range);

            var p1 = Assert.Single(range);
            // Minimum 5, Maximum 25 and Step 5, exactly as typed.
            Assert.Equal(new[] { 5d, 25d, 5d }, new[] { p1.Minimum, p1.Maximum, p1.Step });
        }
    }
}
