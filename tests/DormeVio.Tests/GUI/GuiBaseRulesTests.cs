using System.Data;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// Rules of the GUI bases that the layout and the grids rest on.
    /// </summary>
    public class GuiBaseRulesTests
    {
        private class Quote
        {
            public int IdFI { get; set; }
            public string Code;
            public double Last { get; set; }
        }

        // A window's instruments are saved in the layout as text (Config) and read back on load.
        [Theory]
        [InlineData("12;7", new[] { 12, 7 }, 12)]
        [InlineData("12;x;7;12", new[] { 12, 7 }, 12)]
        [InlineData("", new int[0], 0)]
        public void Filter_saved_text_gives_back_the_instruments(string saved, int[] expected, int main)
        {
            var filter = new global::GUI.Filter(saved);
            var reloaded = new global::GUI.Filter(filter.Serialize());

            Assert.Equal(expected, reloaded.PapersList);
            Assert.Equal(main, reloaded.SecurityID);
        }

        // Grid rows are filled from entities by column name; columns the entity lacks keep their value.
        [Fact]
        public void Entity_fills_the_row_columns_of_the_same_name()
        {
            var table = new DataTable();
            table.Columns.Add("IdFI", typeof(int));
            table.Columns.Add("Code", typeof(string));
            table.Columns.Add("Last", typeof(decimal));
            table.Columns.Add("Other", typeof(string));
            DataRow row = table.NewRow();
            row["Other"] = "kept";

            global::GUI.ControlTableUpdater.ApplyUpdates(typeof(GuiBaseRulesTests), row, new[] { new Quote { IdFI = 5, Code = "SBER", Last = 1.5 } });

            Assert.Equal(5, row["IdFI"]);
            Assert.Equal("SBER", row["Code"]);
            Assert.Equal(1.5m, row["Last"]);
            Assert.Equal("kept", row["Other"]);
        }

        // The toolbar settings find a window's shown actions among freshly built ones.
        [Fact]
        public void Toolbar_actions_with_same_action_and_data_are_the_same_command()
        {
            var shown = new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.BestFitColumns);
            var offered = new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.BestFitColumns, null, global::GUI.AdSubMenus.asmUnused);
            var other = new global::GUI.ToolBarActionAndData(global::GUI.ToolBarAction.Update, null, global::GUI.AdSubMenus.asmUnused);

            Assert.Contains(offered, new[] { shown });
            Assert.DoesNotContain(other, new[] { shown });
        }
    }
}
