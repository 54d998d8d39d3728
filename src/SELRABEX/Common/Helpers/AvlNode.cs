/*
 * Holds one node of a binary tree keyed by TKey: a key fixed at construction, a mutable value,
 * links to the left and right children, the parent and the owning AvlTree, and an integer balance.
 * Code in the same assembly rewires the links directly through the internal fields. Replace swaps
 * one child link and reports which side changed.
 */
using System;
using System.Collections.Generic;

namespace SELRABEX.Common.Helpers
{
    public sealed class AvlNode<TKey, TValue> where TKey : IComparable
    {
        #region Class variables

        internal AvlNode<TKey, TValue> Left;
        internal AvlNode<TKey, TValue> Right;
        internal AvlNode<TKey, TValue> Parent;
        internal AvlTree<TKey, TValue> Tree;

      
        /// <summary>
        /// Set to 0 by both constructors; inside this class it is only read, by ToString.
        /// </summary>
        internal int Balance;

        #endregion

        #region Class properties

        public TKey Key { get; private set; }
        public TValue Value { get; set; }
        public KeyValuePair<TKey, TValue> KeyValue
        {
            get
            {
                return new KeyValuePair<TKey, TValue>(Key, Value);
            }
        }

        #endregion

        public override string ToString()
        {
            string result = string.Format("v:{0} b:{1}"
                , Value
                , Balance);

            if (Parent == null)
            {
                result = string.Format("{0} p:null"
                    , result);
            }
            else
            {
                result = string.Format("{0} p:{1}"
                    , result
                    , Parent.Value);
            } 
           
            return result;
        }

        #region Class methods, constructor, destructor
        
        /// <summary>
        /// Compares by reference. If child is the current Left, Left becomes value and -1 is
        /// returned. For any other child, Right becomes value and 1 is returned, so the sign tells
        /// the caller which side was rewritten.
        /// </summary>
        internal int Replace(AvlNode<TKey, TValue> child, AvlNode<TKey, TValue> value)
        {
            if (Left == child)
            {
                Left = value;
                return -1;               
            }
            else
            {
                Right = value;
                return 1;
            }
          
        }

        public AvlNode(KeyValuePair<TKey, TValue> keyValue)
        {
            Key = keyValue.Key;
            Value = keyValue.Value;

            Balance = 0;
        }

        public AvlNode(TKey key, TValue value)
        {
            Key = key;
            Value = value;

            Balance = 0;
        }

        #endregion
    }
}
