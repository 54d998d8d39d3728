/*
 * Stores one if-then block of an ADS script: conditions that are all required and the actions to
 * run when they hold. Both live in single-column DataTables holding AdsIF and AdsAction objects.
 * The Add methods append an item only when its text differs from every stored one, the index
 * methods read, replace or remove rows, and ToString prints the block with conditions joined by &&
 * and one action per line.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace TA.Script
{
    public class AdsIfThenAction
    {
        public DataTable Conditions;
        public DataTable Actions;
        public string Comment;
        public string AllActionsAsIs;

        public AdsIfThenAction()
        {
            Conditions = new DataTable();
            Conditions.Columns.Add("Condition", typeof(AdsIF));
            Actions = new DataTable();
            Actions.Columns.Add("Action", typeof(AdsAction));
        }

        /// <summary>
        /// Compares the new condition's ToString with every stored one and appends only when none
        /// matches; returns true if added, false for a duplicate.
        /// </summary>
        public bool AddCondition(AdsIF cond)
        {
            bool bAlreadyAdded = false;
            foreach (DataRow contition in Conditions.Rows)
            {
                if (contition["Condition"].ToString() == cond.ToString())
                {
                    bAlreadyAdded = true;
                    break;
                }
            }
            if (!bAlreadyAdded)
            {
                DataRow row = Conditions.NewRow();
                row["Condition"] = cond;
                Conditions.Rows.Add(row);
            }
            return !bAlreadyAdded;
        }

        /// <summary>
        /// An index at or beyond the row count gives null instead of throwing; RemoveCondition and
        /// SetCondition skip such indices the same way.
        /// </summary>
        public AdsIF GetCondition(int index)
        {
            if (Conditions.Rows.Count > index) return Conditions.Rows[index]["Condition"] as AdsIF;
            return null;
        }

        public void RemoveCondition(int index)
        {
            if (Conditions.Rows.Count > index) Conditions.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Replaces in place without the duplicate check AddCondition applies, so two equal
        /// conditions can end up stored.
        /// </summary>
        public void SetCondition(int index, AdsIF cond)
        {
            if (Conditions.Rows.Count > index) Conditions.Rows[index]["Condition"] = cond;
        }

        /// <summary>
        /// Same duplicate rule as AddCondition, applied to the actions' ToString text.
        /// </summary>
        public bool AddAction(AdsAction act)
        {
            bool bAlreadyAdded = false;
            foreach (DataRow contition in Actions.Rows)
            {
                if (contition["Action"].ToString() == act.ToString())
                {
                    bAlreadyAdded = true;
                    break;
                }
            }
            if (!bAlreadyAdded)
            {
                DataRow row = Actions.NewRow();
                row["Action"] = act;
                Actions.Rows.Add(row);
            }
            return !bAlreadyAdded;
        }

        public void RemoveAction(int index)
        {
            if (Actions.Rows.Count > index) Actions.Rows.RemoveAt(index);
        }

        public AdsAction GetAction(int index)
        {
            if (Actions.Rows.Count > index) return Actions.Rows[index]["Action"] as AdsAction;
            return null;
        }

        public void SetAction(int index, AdsAction act)
        {
            if (Actions.Rows.Count > index) Actions.Rows[index]["Action"] = act;
        }

        /// <summary>
        /// Concatenates each condition's indicators in row order; an indicator used by several
        /// conditions appears once per use.
        /// </summary>
        public List<AdsIndicatorDefinition> GetIndicators()
        {
            List<AdsIndicatorDefinition> strings = new List<AdsIndicatorDefinition>();
            foreach (DataRow contition in Conditions.Rows)
            {
                AdsIF IF = contition["Condition"] as AdsIF;
                strings.AddRange(IF.GetIndicators());
            }

            return strings;
        }

        public bool HasConditions
        {
            get { return Conditions.Rows.Count > 0; }
        }

        public bool HasActions
        {
            get { return Actions.Rows.Count > 0; }
        }

        /// <summary>
        /// Produces a tab-indented block: conditions "a &gt; b" and "c &lt; d" with one action
        /// "X()" give "\tif ( (a &gt; b) &amp;&amp; (c &lt; d) )", then "\t{", "\t\tX();" and
        /// "\t}", each on its own line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append("\tif ( ");

            int cnt = 0;

            foreach (DataRow contition in Conditions.Rows)
            {
                AdsIF IF = contition["Condition"] as AdsIF;
                // The format arguments are swapped: {1} is the separator, empty before the first
                // condition and " && " before each later one, followed by the condition in
                // parentheses.
                str.AppendFormat("{1}({0})", IF, cnt > 0 ? " && " : "");
                ++cnt;
            }
            str.Append(" )\n");
            str.AppendLine("\t{");

            foreach (DataRow row in Actions.Rows)
            {
                AdsAction action = row["Action"] as AdsAction;
                str.AppendFormat("\t\t{0};\n", action);
            }
            str.AppendLine("\t}");

            return str.ToString();
        }
    }
}
