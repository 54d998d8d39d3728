using Core;
using Core.DataAggregation;

namespace GUI
{
    /// <summary>
    /// Индексы: the two-row quotes of the indexes among the window's instruments.
    /// </summary>
    public class QuotesControlExIndex : QuotesControlEx
    {
        public QuotesControlExIndex(BaseForm parent)
            : base(parent, FormType.IndexEx, DataAggregator.Instance)
        {
        }

        protected override bool Accepts(int idFi)
        {
            return base.Accepts(idFi) && DataStorageShared.IsIndex(idFi);
        }
    }
}
