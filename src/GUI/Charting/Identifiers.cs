/*
 * Declares two enumerations whose members take implicit values from zero in declaration order.
 */
namespace GUI.Charting
{
    public enum ActionToDoWithChart
    {
        atdNewChart,
        atdNewArea,
        atdReplace,
        atdNone
    }

    public enum WhatToDo
    {
        Select,
        Create,
        Delete,
        Edit,
        Save
    }
}
