/*
 * Backs an editable grid of optimization parameters and tracks which cells are invalid. Init
 * rebuilds the rows from the function's parameters and merges previously saved values by name.
 * Edits arrive through SetRowChecked and SetValue, which update one row and then revalidate the
 * whole list. Invalid cells are stored as row-index sets per column field name, which IsError
 * queries per cell. CheckErrors is false after Init and becomes true only once StartNotifyErrors
 * has run the first validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using DevExpress.XtraGrid.Columns;
using TA.Script;

namespace GUI.MAT.Helper
{
    public class GridOptimParamsErrorChecker
    {
        private DevExpress.XtraGrid.GridControl gridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
        /// <summary>
        /// A row's position in DataSource serves as its grid row handle in IsError, SetRowChecked
        /// and SetValue.
        /// </summary>
        public readonly List<SelectOptimizatonParameters> DataSource = new List<SelectOptimizatonParameters>();

        public GridOptimParamsErrorChecker(DevExpress.XtraGrid.GridControl gridControl, DevExpress.XtraGrid.Views.Grid.GridView gridView)
        {
            this.gridControl = gridControl;
            this.gridView = gridView;
            // The keys match the grid column field names; IsError returns false for any column
            // without a key.
            errorCells.Add("Selected", new HashSet<int>());
            errorCells.Add("Minimum", new HashSet<int>());
            errorCells.Add("Maximum", new HashSet<int>());
            errorCells.Add("Step", new HashSet<int>());
            errorCells.Add("Value", new HashSet<int>());
        }
        #region init


        public void Init(FuncParametersCollection parameters, List<TA.OptimizatonParameters> parametersValues)
        {
            DataSource.Clear();
            ClearErrors();
            CheckErrors = false;

            foreach (var param in parameters)
            {
                var row = new SelectOptimizatonParameters()
                {
                    Name = param.parName,
                    Value = param.parValue,
                    Description = param.Description,
                    Increment = ADUtils.GetIncrement(param.parValue)
                };

                if (parametersValues != null)
                {
                    // Saved values are matched by parameter name, and parameters without a saved
                    // entry keep their defaults. A selected row takes Minimum, Maximum and Step
                    // and drops Value; an unselected row keeps only Value.
                    var p = parametersValues.FirstOrDefault(pv => pv.Name == param.parName);
                    if (p != null)
                    {
                        row.Selected = p.Selected;
                        row.Minimum = row.Selected ? p.Minimum : default(double?);
                        row.Maximum = row.Selected ? p.Maximum : default(double?);
                        row.Step = row.Selected ? p.Step : default(double?);
                        row.Value = row.Selected ? default(double?) : p.Value;
                    }
                }

                DataSource.Add(row);
            }

            gridControl.Refresh();

            gridControl.RefreshDataSource();

            // Focus moves to the first row and column only when they exist, so an empty grid does
            // not throw here.
            if (DataSource.Count > 0)
                gridView.FocusedRowHandle = 0;
            if (gridView.Columns.Count > 0)
                gridView.FocusedColumn = gridView.Columns[0];

        }
        #endregion

        #region errors

        public bool CheckErrors { get; private set; }

        private Dictionary<string, HashSet<int>> errorCells = new Dictionary<string, HashSet<int>>();
        public bool IsError(GridColumn column, int rowHandle)
        {
            if (!errorCells.ContainsKey(column.FieldName))
                return false;

            return errorCells[column.FieldName].Contains(rowHandle);
        }

        public bool HasErrors
        {
            get
            {
                return errorCells.SelectMany(kvp => kvp.Value).Any();
            }
        }

        public void StartNotifyErrors()
        {
            CheckValues();
            CheckErrors = true;
        }


        public void ClearErrors()
        {
            foreach (var key in errorCells.Keys)
            {
                errorCells[key].Clear();
            }
        }
        #endregion

        private void CheckValues()
        {
            ClearErrors();


            // Between one and two parameters must be selected. Zero, or more than two, marks the
            // Selected cell of every row and skips all per-field checks.
            if (!DataSource.Any(item => item.Selected))
            {
                errorCells["Selected"] = new HashSet<int>(Enumerable.Range(0, DataSource.Count));
                gridControl.Refresh();
                return;
            }
            else if (DataSource.Count(item => item.Selected) > 2)
            {
                errorCells["Selected"] = new HashSet<int>(Enumerable.Range(0, DataSource.Count));
                gridControl.Refresh();
                return;
            }


            // Example: with row 0 selected (Minimum 10, Maximum 5, Step 1) and row 2 unselected
            // with no Value, index 0 lands in both Minimum and Maximum, and index 2 lands in
            // Value.
            foreach (var param in DataSource)
            {
                if (!param.Selected)
                {
                    if (!param.Value.HasValue)
                        errorCells["Value"].Add(DataSource.IndexOf(param));
                    else
                        errorCells["Value"].Remove(DataSource.IndexOf(param));
                }
                if (param.Selected)
                {
                    if (!param.Minimum.HasValue)
                        errorCells["Minimum"].Add(DataSource.IndexOf(param));
                    else
                        errorCells["Minimum"].Remove(DataSource.IndexOf(param));

                    if (!param.Maximum.HasValue)
                        errorCells["Maximum"].Add(DataSource.IndexOf(param));
                    else
                        errorCells["Maximum"].Remove(DataSource.IndexOf(param));

                    // Step must be present and strictly positive; 0 or a negative step is flagged.
                    if (!param.Step.HasValue || param.Step <= 0)
                        errorCells["Step"].Add(DataSource.IndexOf(param));
                    else
                        errorCells["Step"].Remove(DataSource.IndexOf(param));

                    // Maximum must strictly exceed Minimum; equal values flag both cells.
                    if (param.Minimum != null && param.Maximum != null)
                    {
                        if (param.Maximum <= param.Minimum)
                        {
                            errorCells["Minimum"].Add(DataSource.IndexOf(param));
                            errorCells["Maximum"].Add(DataSource.IndexOf(param));
                        }
                        else
                        {
                            errorCells["Minimum"].Remove(DataSource.IndexOf(param));
                            errorCells["Maximum"].Remove(DataSource.IndexOf(param));
                        }
                    }
                }
                else
                {
                    errorCells["Minimum"].Remove(DataSource.IndexOf(param));
                    errorCells["Maximum"].Remove(DataSource.IndexOf(param));
                    errorCells["Step"].Remove(DataSource.IndexOf(param));
                }


            }
            gridControl.Refresh();
        }


        /// <summary>
        /// Toggles one row and revalidates. rowHandle must be a valid DataSource index, otherwise
        /// the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetRowChecked(int rowHandle, bool state)
        {
            if (state)
            {
                errorCells["Selected"].Clear();
            }
            DataSource[rowHandle].Selected = state;
            CheckValues();
        }


        /// <summary>
        /// Field names other than the four numeric columns are ignored by
        /// SelectOptimizatonParameters.SetValue, but validation still reruns.
        /// </summary>
        public void SetValue(int rowHandle, double? val, string field)
        {
            DataSource[rowHandle].SetValue(field, val);
            CheckValues();
        }


    }
}
