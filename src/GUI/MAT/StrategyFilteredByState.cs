/*
 * Presents one working state as a checkable filter whose caption is the state's description plus a
 * count of table rows in that state; the checked flag itself is kept by the owning strategies
 * control.
 */
namespace GUI.MAT
{
    using System.Data;

    using Core.Extensions;
    using GUI.Controls;

    using TA.Script;
    
    public class StrategyFilteredByState : IFilterFlag
    {
        private readonly StrategiesControl Owner;
        private readonly WorkingStates State;
        private readonly DataTable Table;
        private string _caption = "";

        
        public StrategyFilteredByState(StrategiesControl owner, WorkingStates state, DataTable table)
        {
            Owner = owner;
            State = state;
            Table = table;
        }

        public string GetCaption(bool html)
        {
            // The description is looked up once and cached, while the row count is redone on each
            // call.
            if (_caption == "")
            {
                _caption = State.GetDescriptionAttribute().Description;
            }
            DataRow[] res;
            // State 0 also counts rows excluded from work, so 3 rows in state 0 and 2 excluded
            // rows give a count of 5.
            if(State == 0)
                res = Table.Select(string.Format("StateOfWork = {0} OR StateOfWork = {1}", (int)State, (int)WorkingStates.ExcludedFromWork));
            else
                res = Table.Select(string.Format("StateOfWork = {0}", (int)State));
            var cnt = res.Length;
            return !html
                    ? string.Format("{0} ({1})", _caption, cnt)
                    : string.Format("{0} <color=255, 0, 0><b>({1})</b></color>", _caption, cnt);
        }

        public void SetChecked(bool check)
        {
            Owner.SetFilter(State,check);    
        }

        public bool GetChecked()
        {
            return Owner.GetFilter(State);
        }
    }
}
