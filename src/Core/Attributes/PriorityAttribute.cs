/*
 * Attribute that carries an integer priority set at construction.
 */
using System;

namespace Core.Attributes
{
    public class PriorityAttribute : Attribute
    {
        public PriorityAttribute(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; }
    }
}
