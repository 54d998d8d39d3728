/*
 * Holds state for keeping a DataTable updated by integer key, and for a popup message that
 * measures its own age.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SELRABEX.Common.Helpers;
using System.Diagnostics;

namespace GUI
{
    public class UniversalTableUpdeter
    {
        public DataTable dataTable;
        /// <summary>
        /// SortedList keeps these row keys ascending and unique.
        /// </summary>
        public SortedList<int, DataRow> Keys = new SortedList<int, DataRow>();
        public bool InsertToEnd;
        public Func<EntityType, bool> IsUpdateRequired;
        public Func<EntityBase, bool> IsUpdateAccepted;
        public Func<EntityBase, int> GetKey;

        /// <summary>
        /// Only the table and key function are required; InsertToEnd defaults to true and both
        /// filter delegates to null.
        /// </summary>
        public UniversalTableUpdeter(DataTable dt, Func<EntityBase, int> getKey, bool insertToEnd = true, Func<EntityType, bool> isUpdateRequired = null, Func<EntityBase, bool> isUpdateAccepted = null)
        {
            this.dataTable = dt;
            GetKey = getKey;
            InsertToEnd = insertToEnd;
            IsUpdateRequired = isUpdateRequired;
            IsUpdateAccepted = isUpdateAccepted;
        }
    }


    public class PopupMessageText
    {
        public string Message;
        public bool MarkedToRemove;
        public Stopwatch timer = new Stopwatch();

        public PopupMessageText(string message)
        {
            Message = message;

            // Starting the stopwatch here makes its elapsed time the message's age since creation.
            timer.Start();
        }
    }

}
