/*
 * Two plain holders of settings with no logic: CreateParameters carries limits, account, rule
 * strings and a portfolio name; TestParameters carries three run flags.
 */
namespace MTS.Parameters
{
    public class CreateParameters
    {
        public int LongLimit { get; set; }
        public int ShortLimit { get; set; }
        public string Account { get; set; }
        public string StopRules { get; set; }
        public string TimeManagementRules { get; set; }
        /// <summary>
        /// Nullable, so an unset modifier is distinct from zero.
        /// </summary>
        public int? RrModifier { get; set; }
        public string PortfolioName { get; set; }
    }

    public class TestParameters
    {
        public bool ShowDialog { get; set; }
        public bool GuiTask { get; set; }
        public bool SaveTemplate { get; set; }

        /// <summary>
        /// Sets all three flags at once. The properties stay writable afterwards.
        /// </summary>
        public TestParameters(bool showDialog, bool guiTask, bool saveTemplate)
        {
            ShowDialog = showDialog;
            GuiTask = guiTask;
            SaveTemplate = saveTemplate;
        }
    }
}
