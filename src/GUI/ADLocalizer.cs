/*
 * Overrides the DevExpress editors localizer so that message box Yes, No, Cancel and OK buttons
 * get Russian captions, with every other string id left to the base localizer.
 */
using DevExpress.XtraEditors.Controls;
using System.Collections.Generic;

namespace GUI
{
    class ADLocalizer : Localizer
    {
        private readonly Dictionary<StringId, string> _localizedStrings = new Dictionary<StringId, string>
        {
            {StringId.XtraMessageBoxYesButtonText, "Да"},
            {StringId.XtraMessageBoxNoButtonText, "Нет"},
            {StringId.XtraMessageBoxCancelButtonText, "Отмена"},
            {StringId.XtraMessageBoxOkButtonText, "Применить"}
    };

        public override string Language { get { return "Русский"; } }

        public override string GetLocalizedString(StringId id)
        {
            string str;
            // Only the four ids in the dictionary are overridden; any other id falls through to
            // the base implementation.
            return _localizedStrings.TryGetValue(id, out str) ? str : base.GetLocalizedString(id);
        }
    }
}
