/*
 * Keeps one shared DataTable of objects keyed by IdObject and serves it as the lookup source for
 * grid columns. AssignLookupsToObjects makes sure the table exists and adds a column for each
 * ObjectEntity property that a grid column asks for. It attaches a lookup editor to those grid
 * columns. When a column was added, it asks FillObjects to reload the rows. FillObjects runs its
 * reload on the main form's UI thread, and a DomainUser table-loaded event triggers the same
 * reload.
 */
using SELRABEX.Common.Helpers;
using Core;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Reflection;
using System.Windows.Forms;

namespace GUI
{
    
    public class DataTableCreator<Tkey, TValue> where TValue : EntityBase
    {
        public static void CreateDataTable(DataTable dataTable, ADGridView grid, ConcurrentDictionaryEx<Tkey, TValue> dict)
        {
        }
    }
    public class Tables
    {
        /// <summary>
        /// Created when the type is first used. Every static method reads and writes the table
        /// through this single instance.
        /// </summary>
        private static Tables instance = new Tables();
        private DataTable Objects;

        protected Tables()
        {
            Objects = new DataTable();
            Objects.Columns.Add(new DataColumn("IdObject", typeof(int)));
        }

        /// <summary>
        /// Only DomainUser causes a reload. DataSourceDescription and any other entity type leave
        /// the table unchanged.
        /// </summary>
        private void Dictionaries_OnTableLoaded(EntityType entityType)
        {
            switch (entityType)
            {
                case EntityType.DomainUser:
                {
                    FillObjects();
                    break;
                }
                case EntityType.DataSourceDescription:
                {
                    break;
                }
            }
        }

        private static void FillObjects()
        {
            if (instance.Objects == null)
                return;
            // BeginInvoke queues the reload on the UI thread that owns the bound grids and returns
            // at once. A caller such as AssignLookupsToObjects can therefore get the table back
            // before its rows are refreshed.
            MainForm.Instance.BeginInvoke(new MethodInvoker(() =>
            {
                // BeginLoadData suspends notifications and constraints while the table is cleared
                // and rebuilt, and EndLoadData turns them back on.
                instance.Objects.BeginLoadData();
                instance.Objects.Clear();
                foreach (IADSerializable ent in DataStorageShared.GetObjects<IADSerializable>())
                {
                    DataRow row = instance.Objects.NewRow();
                    ControlTableUpdater.ApplyUpdates(typeof(Table), row, ent);
                    instance.Objects.Rows.Add(row);
                }
                instance.Objects.EndLoadData();
            }));
        }

        public static DataTable AssignLookupsToObjects(DevExpress.XtraGrid.Columns.GridColumn[] ColumnNames)
        {
            // The table is created with only the IdObject key column; display columns are
            // added later by CheckColumns.
            if (instance.Objects == null)
            {
                instance.Objects = new DataTable();
                instance.Objects.Columns.Add(new DataColumn("IdObject", typeof(int)));
            }
            // A reload happens only when a column was just added, because existing rows have no
            // values for it. For example, a first call with a column tagged "Name" adds Name and
            // reloads, while a repeat call with the same columns skips the reload.
            if (!CheckColumns(instance.Objects, ColumnNames, typeof(SELRABEX.Common.DataStructures.ObjectEntity), "IdObject"))
            {
                FillObjects();
            }
            return instance.Objects;
        }

        /// <summary>
        /// Each grid column must have a non-null Tag, since Tag.Equals is called on every column.
        /// Returns false if any property column had to be added.
        /// </summary>
        private static bool CheckColumns(DataTable dataTable, DevExpress.XtraGrid.Columns.GridColumn[] Columns, Type entityType, string ValueMember)
        {
            bool lookupUpToDate = true;
            PropertyInfo[] pis = entityType.GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                foreach (DevExpress.XtraGrid.Columns.GridColumn Column in Columns)
                {
                    if (Column.Tag.Equals(pi.Name))
                    {
                        if (!dataTable.Columns.Contains(pi.Name))
                        {
                            dataTable.Columns.Add(new DataColumn(pi.Name, pi.PropertyType));
                            lookupUpToDate = false;
                        }

                        DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit lkp = new DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit();
                        lkp.ValueMember = ValueMember;
                        lkp.DisplayMember = pi.Name;
                        lkp.DataSource = dataTable;
                        Column.ColumnEdit = lkp;
                        // Only the first column whose Tag matches gets the editor. A new editor is
                        // attached on every call, even when the table is already up to date.
                        break;
                    }
                }
            }
            return lookupUpToDate;
        }

        /// <summary>
        /// Looks only at properties that the base type does not also declare, matching grid column
        /// names without regard to case. The grid must be a BandedGridView, or the cast throws.
        /// This overload adds missing columns but attaches no editors.
        /// </summary>
        private static bool CheckColumns(DataTable dataTable, ADGridView grid, Type entityType)
        {
            PropertyInfo[] pis = entityType.GetProperties();

            bool lookupUpToDate = true;

            foreach (PropertyInfo pi in pis)
            {
                if (entityType.BaseType.GetProperty(pi.Name) == null)
                {
                    foreach (DevExpress.XtraGrid.Columns.GridColumn column in ((DevExpress.XtraGrid.Views.BandedGrid.BandedGridView)grid).Columns)
                    {
                        if (string.Compare(column.Name, pi.Name, true) == 0)
                        {
                            if (!dataTable.Columns.Contains(pi.Name))
                            {
                                dataTable.Columns.Add(new DataColumn(pi.Name, pi.PropertyType));
                                lookupUpToDate = false;
                            }
                            break;
                        }
                    }
                }
            }

            return lookupUpToDate;
        }
    }
}
