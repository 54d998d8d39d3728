/*
 * Helpers for DevExpress controls: trimming a rich-edit popup menu to chosen commands, replacing a
 * grid's data while keeping its group expansion, focused row and focused master-row expansion, and
 * exporting a grid to a file whose type is picked from the chosen extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraRichEdit.Commands;

namespace GUI
{
    static class Utils
    {
        public static void RemoveOtherMenuItems(DXPopupMenu menu, params RichEditCommandId[] itemIdsToPreserve)
        {
            // Ids that match no menu item are dropped, so they need not exist in the menu.
            var itemsToPreserve = itemIdsToPreserve
                 .Select(id => CommandPopupMenu<RichEditCommandId>.GetDXMenuItemById(menu, id, true))
                 .Where(i => i != null)
                 .ToSet();
            var items = menu.Items;
            // The items are copied into an array first, because removing from the collection while
            // enumerating it would break the enumeration.
            var itemsToRemove = items.Cast<DXMenuItem>()
                                   .Select(i => i)
                                   .Where(i => !itemsToPreserve.Contains(i))
                                   .ToArray();
            foreach (DXMenuItem item in itemsToRemove)
            {
                items.Remove(item);
            }
        }
        public static void UpdateGridDataSourceKeepFocusedRowsAndExpand(Func<object> updateAction, GridView view, GridColumn column)
        {
            // Do not change editors during the update operation! This may cause errors.
            var expandedRowHandles = new List<int>();
            // Group rows have negative handles counting down from -1; the loop stops at the first
            // handle that is not valid.
            for (int handle = -1; view.IsValidRowHandle(handle); handle--)
                if (view.GetRowExpanded(handle))
                    expandedRowHandles.Add(handle);
            // The focused row is remembered by its value in the given column, since row handles
            // can change after the data update.
            object focusedRowValue = view.GetRowCellValue(view.FocusedRowHandle, column);
            bool isMasterRowExpanded = view.IsMasterRow(view.FocusedRowHandle) && view.GetMasterRowExpanded(view.FocusedRowHandle);

            object newRowValue = null;
            try
            {
                view.BeginDataUpdate();
                // The action may return the value of the row to focus afterwards; a null result
                // keeps the previously focused value.
                newRowValue = updateAction();
            }
            finally
            {
                view.EndDataUpdate();
            }

            // The update could change the expanded group positions, so we restore it manually.
            try
            {
                view.BeginUpdate();
                // Groups are matched by handle, so expansion is restored by position; if the
                // update reorders groups, a different group at the same handle gets the old state.
                for (int handle = -1; view.IsValidRowHandle(handle); handle--)
                {
                    if (expandedRowHandles.Contains(handle))
                        view.ExpandGroupRow(handle);
                    else
                        view.CollapseGroupRow(handle);
                }
            }
            finally
            {
                view.EndUpdate();
            }


            // Searches from the first data row for the first row whose column holds the value;
            // when none matches, the focus stays where the update left it.
            int newFocusedRowHandle = view.LocateByValue(0, column, newRowValue ?? focusedRowValue);
            if (view.IsValidRowHandle(newFocusedRowHandle))
            {
                view.FocusedRowHandle = newFocusedRowHandle;
                view.MakeRowVisible(view.FocusedRowHandle, false);
            }
            // The master row is expanded at whatever row is focused now, which is the old position
            // when the value was not found.
            if (isMasterRowExpanded)
            {
                view.ExpandMasterRow(view.FocusedRowHandle);
            }
        }
        
        public static void ExportGridView(XtraForm parentForm, ADGridView gridView)
        {
            using (var exportFileDialog = new SaveFileDialog())
            {
                exportFileDialog.Filter = "Excel files (*.xlsx)|*.xlsx|Text files (*.txt)|*.txt|Csv files (*.csv)|*.csv";
                if (exportFileDialog.ShowDialog() != DialogResult.OK)
                    return;

                try
                {
                    // Lower-casing lets an extension such as .XLSX match; any other extension
                    // writes no file and shows no error.
                    string fileExt = Path.GetExtension(exportFileDialog.FileName).ToLower();
                    switch (fileExt)
                    {
                        case ".xlsx":
                            gridView.ExportToXlsx(exportFileDialog.FileName);
                            break;

                        case ".txt":
                            gridView.ExportToText(exportFileDialog.FileName);
                            break;

                        case ".csv":
                            gridView.ExportToCsv(exportFileDialog.FileName);
                            break;
                    }
                }
                catch (Exception exception)
                {
                    // Export failures are shown in a message box owned by the parent form instead
                    // of being thrown to the caller.
                    XtraMessageBox.Show(parentForm, 
                        exception.Message, 
                        "Ошибка сохранения", 
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Asterisk);
                }
            }
        }
    }
}
