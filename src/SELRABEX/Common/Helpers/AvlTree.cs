/*
 * An ordered key-value map kept as a self-balancing binary search tree. Each node has parent links
 * and a balance factor equal to right height minus left height. Lookups walk down from Root
 * comparing keys. Inserts put the node in as a leaf with AddUnbalanced; Add then walks back up,
 * fixing balance factors and calling BalanceAt, which rotates with RotateLeft or RotateRight
 * wherever a factor reaches plus or minus two. Removal mirrors this: RemoveUnbalanced unlinks the
 * node and returns where rebalancing starts, and Remove walks up from there. Enumeration is an
 * in-order walk steered by parent links, so pairs come out in ascending key order.
 */
namespace SELRABEX.Common.Helpers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Keys are ordered by the non-generic IComparable.CompareTo, while Find and FindCeil test
    /// Equals before comparing, so a key type is expected to make the two agree.
    /// </summary>
    public class AvlTree<TKey, TValue> : IDictionary<TKey, TValue> where TKey : IComparable
    {
        /// <summary>
        /// A null Root means the tree is empty; Count is zero then.
        /// </summary>
        private AvlNode<TKey, TValue> Root { get; set; }

        /// <summary>
        /// Walks one root-to-leaf path: an equal key returns the node, a smaller key goes left,
        /// anything else goes right, and running off the tree returns null. Cost is proportional to
        /// tree height.
        /// </summary>
        private AvlNode<TKey, TValue> Find(TKey key)
        {
            AvlNode<TKey, TValue> node = Root;
            while (node != null)
            {
                if (node.Key.Equals(key))
                    return node;
                if (key.CompareTo(node.Key) < 0)
                    node = node.Left;
                else
                    node = node.Right;
            }
            return null;
        }

        /// <summary>
        /// Returns the node with the smallest key not below key. Each time the search turns left,
        /// the current node is larger than key and becomes the best candidate so far. Example: root
        /// 20 with children 10 and 30, key 25: go right at 20, then left at 30 recording 30, then
        /// fall off, so the result is 30. If every key is smaller, the result is null.
        /// </summary>
        private AvlNode<TKey, TValue> FindCeil(TKey key)
        {
            AvlNode<TKey, TValue> node = Root;
            AvlNode<TKey, TValue> min = null;
            while (node != null)
            {
                if (node.Key.Equals(key))
                    return node;
                if (key.CompareTo(node.Key) < 0)
                {
                    min = node;
                    node = node.Left;
                }
                else
                    node = node.Right;
            }
            return min;
        }

        /// <summary>
        /// The leftmost node holds the smallest key. Root is read without a null check, so the tree
        /// must not be empty; FirstOrDefault covers the empty case.
        /// </summary>
        private AvlNode<TKey, TValue> First()
        {
            AvlNode<TKey, TValue> node = Root;
            while (node.Left != null)
            {
                node = node.Left;
            }
            return node;
        }

        private AvlNode<TKey, TValue> FirstOrDefault()
        {
            if (Root != null)
                return First();
            return null;
        }

        /// <summary>
        /// A plain search-tree insert with no rotations. node.Parent is the walking cursor: it
        /// starts at Root unless the caller set it already, and it moves down until an empty child
        /// slot is found. When the loop ends it holds the real parent. Equal keys fall to the
        /// right, so a duplicate key is stored as a second node. Count is raised before the node is
        /// placed.
        /// </summary>
        private void AddUnbalanced(AvlNode<TKey, TValue> node)
        {
            node.Balance = 0;
            node.Tree = this;
            Count = Count + 1;
            if (Root == null)
            {
                Root = node;
                return;
            }
            if (node.Parent == null)
                node.Parent = Root;
            while (true)
            {
                if (node.Key.CompareTo(node.Parent.Key) < 0)
                {
                    if (node.Parent.Left == null)
                    {
                        node.Parent.Left = node;
                        break;
                    }
                    else
                        node.Parent = node.Parent.Left;
                }
                else
                {
                    if (node.Parent.Right == null)
                    {
                        node.Parent.Right = node;
                        break;
                    }
                    else
                        node.Parent = node.Parent.Right;
                }
            }
        }

        /// <summary>
        /// After the leaf insert, walks from the new node's parent up to the root. Each ancestor
        /// gains delta on the side the climb came from: minus from the left, plus from the right. A
        /// balance that lands on 0 means that subtree kept its height, so delta drops to 0 and
        /// higher ancestors are left as they were. Example: inserting 1, 2, 3 in order leaves node
        /// 2 at +1 and node 1 at +2; BalanceAt rotates left at 1, and 2 becomes the root with
        /// balance 0.
        /// </summary>
        private void Add(AvlNode<TKey, TValue> node)
        {
            AddUnbalanced(node);
            AvlNode<TKey, TValue> parent = node.Parent;
            AvlNode<TKey, TValue> child = node;
            int delta = 1;

            // update balance factors
            while (parent != null)
            {
                if (parent.Left == child)
                    parent.Balance -= delta;
                else
                    parent.Balance += delta;
                if (parent.Balance == 0)
                    delta = 0;
                else if (parent.Balance == -2 || parent.Balance == 2)
                {
                    // The rotation's new subtree root takes parent's place, so the climb goes on
                    // from it. A balance of 0 there means the subtree has its height from before
                    // the insert again.
                    parent = BalanceAt(parent, parent.Balance);
                    if (parent.Balance == 0)
                        delta = 0;
                }
                child = parent;
                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Unlinks node and returns the node where balance fixing must begin, or null when the
        /// removed node was the root and had fewer than two children. Count goes down by one on
        /// every branch, and node.Tree is cleared so the node is no longer seen as a member.
        /// </summary>
        private AvlNode<TKey, TValue> RemoveUnbalanced(AvlNode<TKey, TValue> node)
        {
            AvlNode<TKey, TValue> result = null;
            bool isRoot = node == Root;

            if (node.Left != null && node.Right != null)
            {
                AvlNode<TKey, TValue> replacement;
                // Takes the in-order predecessor when the left side is taller, and otherwise the
                // successor. Pulling from the taller side lowers the chance of a rotation.
                if (node.Balance < 0)
                {
                    replacement = node.Left;
                    while (replacement.Right != null)
                    {
                        replacement = replacement.Right;
                    }
                }
                else
                {
                    replacement = node.Right;
                    while (replacement.Left != null)
                    {
                        replacement = replacement.Left;
                    }
                }
                // The replacement is the extreme node in its direction, so it has at most one
                // child. That child, or null, takes its slot, and the old parent's balance is
                // reduced by what Replace returns.
                if (replacement.Left != null)
                {
                    replacement.Left.Parent = replacement.Parent;
                    replacement.Parent.Balance -= replacement.Parent.Replace(replacement, replacement.Left);
                }
                else if (replacement.Right != null)
                {
                    replacement.Right.Parent = replacement.Parent;
                    replacement.Parent.Balance -= replacement.Parent.Replace(replacement, replacement.Right);
                }
                else
                    replacement.Parent.Balance -= replacement.Parent.Replace(replacement, null);
                // If the replacement was node's direct child, the shrink was recorded on node, and
                // the replacement moves into node's position. So the walk starts at the
                // replacement; otherwise it starts at the replacement's old parent.
                if (replacement.Parent == node)
                    result = replacement;
                else
                    result = replacement.Parent;
                replacement.Parent = node.Parent;
                if (isRoot)
                    Root = replacement;
                else
                {
                    node.Parent.Replace(node, replacement);
                    node.Parent = null;
                }
                replacement.Left = node.Left;
                if (replacement.Left != null)
                    replacement.Left.Parent = replacement;
                replacement.Right = node.Right;
                if (replacement.Right != null)
                    replacement.Right.Parent = replacement;
                // Copying node's balance carries over the adjustment made on node when node was
                // the replacement's old parent.
                replacement.Balance = node.Balance;
                node.Left = null;
                node.Right = null;
                node.Tree = null;
                Count = Count - 1;
            }
            else
            {
                // With one child, that child is lifted into node's slot with its parent link
                // rewired, and the lifted child is returned as the starting point.
                if (node.Left != null && node.Right == null)
                {
                    node.Left.Parent = node.Parent;
                    if (isRoot)
                        Root = node.Left;
                    else
                    {
                        node.Parent.Replace(node, node.Left);
                        result = node.Left;
                        node.Parent = null;
                    }
                    node.Left = null;
                    node.Tree = null;
                    Count = Count - 1;
                }
                else if (node.Left == null && node.Right != null)
                {
                    node.Right.Parent = node.Parent;
                    if (isRoot)
                        Root = node.Right;
                    else
                    {
                        node.Parent.Replace(node, node.Right);
                        result = node.Right;
                        node.Parent = null;
                    }
                    node.Right = null;
                    node.Tree = null;
                    Count = Count - 1;
                }
                else
                {
                    // A leaf is dropped from its parent, whose balance is reduced by Replace's
                    // return value; that parent is where the walk begins.
                    if (isRoot)
                        Root = null;
                    else
                    {
                        node.Parent.Balance -= node.Parent.Replace(node, null);
                        result = node.Parent;
                        node.Parent = null;
                    }
                    node.Tree = null;
                    Count = Count - 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Rejects null and any node whose Tree is not this one. A node removed earlier has Tree
        /// cleared, so removing it twice returns false. The node RemoveUnbalanced returns already
        /// has its balance adjusted, so the first pass, with child null, only inspects it. A
        /// balance of plus or minus one means the subtree kept its height, and the walk stops. A
        /// balance of 0 means it shrank, so the walk continues and the next ancestor gains +1 from
        /// the left or -1 from the right.
        /// </summary>
        private bool Remove(AvlNode<TKey, TValue> node)
        {
            if (node == null || node.Tree != this)
                return false;
            AvlNode<TKey, TValue> parent = RemoveUnbalanced(node);
            AvlNode<TKey, TValue> child = null;
            int delta = 1;

            // update balance factors
            while (parent != null)
            {
                if (child != null)
                {
                    if (parent.Left == child)
                        parent.Balance += delta;
                    else
                        parent.Balance -= delta;
                }
                int balance = parent.Balance;
                if (balance == -1 || balance == 1)
                    break;
                if (balance == -2 || balance == 2)
                {
                    // After the rotation, a nonzero balance at the new subtree root means its
                    // height did not change, so delta becomes 0 for the ancestors above.
                    parent = BalanceAt(parent, balance);
                    if (parent.Balance != 0)
                        delta = 0;
                }
                child = parent;
                parent = parent.Parent;
            }
            return true;
        }

        /// <summary>
        /// At +2, a right child leaning left (-1) is first rotated right, making a double rotation,
        /// and then node is rotated left; -2 is the mirror. Returns the new subtree root, or null
        /// for any other balance.
        /// </summary>
        private AvlNode<TKey, TValue> BalanceAt(AvlNode<TKey, TValue> node, int balance)
        {
            if (balance == 2)
            {
                if (node.Right.Balance == -1)
                {
                    RotateRight(node.Right);
                }
                return RotateLeft(node);
            }
            else if (balance == -2)
            {
                if (node.Left.Balance == 1)
                {
                    RotateLeft(node.Left);
                }
                return RotateRight(node);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Recomputes the factor from real heights by walking the whole subtree. ToString uses it
        /// to check the stored Balance values.
        /// </summary>
        private int GetBalance(AvlNode<TKey, TValue> node)
        {
            if (node == null)
                return 0;
            return GetHeight(node.Right) - GetHeight(node.Left);
        }

        /// <summary>
        /// An empty subtree has height 0 and a leaf has height 1, taking the taller child at each
        /// level.
        /// </summary>
        private int GetHeight(AvlNode<TKey, TValue> node)
        {
            if (node == null)
                return 0;
            int leftHeight = GetHeight(node.Left);
            int rightHeight = GetHeight(node.Right);
            return leftHeight < rightHeight ? 1 + rightHeight : 1 + leftHeight;
        }

        /// <summary>
        /// node's right child becomes the subtree root, and that child's left subtree becomes
        /// node's right. The factors are then set from the old values. Example: node +2 with child
        /// +1 gives 0 and 0, so the height drops by one. Node +2 with child 0, which can happen on
        /// removal, gives node +1 and child -1, and the height is unchanged. The node +1 cases
        /// serve the first half of a double rotation. Returns null and changes nothing without a
        /// right child, and it throws for pairs not listed.
        /// </summary>
        private AvlNode<TKey, TValue> RotateLeft(AvlNode<TKey, TValue> node)
        {
            if (node == null || node.Right == null)
                return null;

            AvlNode<TKey, TValue> result = node.Right;
            AvlNode<TKey, TValue> parent = node.Parent;
            bool isRoot = node == Root;

            // The moved inner subtree must point at its new parent before node.Right is rewired.
            if (result.Left != null)
                result.Left.Parent = node;
            node.Right = result.Left;

            result.Left = node;
            node.Parent = result;
            result.Parent = parent;

            // update balance factors
            if (node.Balance == 2)
            {
                if (result.Balance == 2)
                {
                    node.Balance = -1;
                    result.Balance = 0;
                }
                else if (result.Balance == 1)
                {
                    node.Balance = 0;
                    result.Balance = 0;
                }
                else if (result.Balance == 0)
                {
                    node.Balance = 1;
                    result.Balance = -1;
                }
                else
                {
                    throw new Exception("2 " + result.Balance);
                }
            }
            else if (node.Balance == 1)
            {
                if (result.Balance == 1)
                {
                    node.Balance = -1;
                    result.Balance = -1;
                }
                else if (result.Balance == 0)
                {
                    node.Balance = 0;
                    result.Balance = -1;
                }
                else if (result.Balance == -1)
                {
                    node.Balance = 0;
                    result.Balance = -2;
                }
                else
                {
                    throw new Exception("1 " + result.Balance);
                }
            }

            // The new subtree root is hooked into the old parent, or into Root, so the rest of the
            // tree sees the rotation.
            if (isRoot)
                Root = result;
            else
                parent.Replace(node, result);

            return result;
        }

        /// <summary>
        /// Mirror of RotateLeft: the left child rises and its right subtree becomes node's left.
        /// Example: node -2 with child -1 gives 0 and 0, and node -2 with child 0 gives -1 and +1.
        /// </summary>
        private AvlNode<TKey, TValue> RotateRight(AvlNode<TKey, TValue> node)
        {
            if (node == null || node.Left == null)
                return null;

            AvlNode<TKey, TValue> result = node.Left;
            AvlNode<TKey, TValue> parent = node.Parent;
            bool isRoot = Root == node;

            if (result.Right != null)
                result.Right.Parent = node;
            node.Left = result.Right;

            result.Right = node;
            node.Parent = result;
            result.Parent = parent;

            // update balance factors
            if (node.Balance == -2)
            {
                if (result.Balance == -2)
                {
                    node.Balance = 1;
                    result.Balance = 0;
                }
                else if (result.Balance == -1)
                {
                    node.Balance = 0;
                    result.Balance = 0;
                }
                else if (result.Balance == 0)
                {
                    node.Balance = -1;
                    result.Balance = 1;
                }
                else
                {
                    throw new Exception("-2 " + result.Balance);
                }
            }
            else if (node.Balance == -1)
            {
                if (result.Balance == -1)
                {
                    node.Balance = 1;
                    result.Balance = 1;
                }
                else if (result.Balance == 0)
                {
                    node.Balance = 0;
                    result.Balance = 1;
                }
                else if (result.Balance == 1)
                {
                    node.Balance = 0;
                    result.Balance = 2;
                }
                else
                {
                    throw new Exception("-1 " + result.Balance);
                }
            }

            if (isRoot)
                Root = result;
            else
                parent.Replace(node, result);

            return result;
        }

        /// <summary>
        /// One tab per depth level, so deeper nodes are indented further.
        /// </summary>
        private string HeightToString(int height)
        {
            string result = "";
            for (int i = 0; i < height; i++)
            {
                result = result + "\t";
            }
            return result;
        }

        /// <summary>
        /// Prints in order, with the left subtree lines above the node and the right below,
        /// indented by depth, and a "null" line for each empty child. With check set, each stored
        /// Balance is compared against GetBalance, which does not change the text returned.
        /// </summary>
        private string ToString(AvlNode<TKey, TValue> node, int height, bool check)
        {
            if (node == null)
                return HeightToString(height) + "null\r\n";
            string left = ToString(node.Left, height + 1, check);
            string right = ToString(node.Right, height + 1, check);
            if (check)
            {
                // check balance factors
                int height1 = GetBalance(node);
                int height2 = node.Balance;
                if (height1 != height2)
                {
                    GetBalance(node);
                }
            }
            return left + HeightToString(height) + node + "\r\n" + right;
        }

        /// <summary>
        /// Dumps the whole tree with the balance check on, followed by a separator line.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(this.Root, 0, true) + 
                "------------------------------------------------------------------------\r\n";
        }

        /// <summary>
        /// Steps of the iterator's state machine: descend left, yield the current node, enter the
        /// right subtree, or climb to the parent.
        /// </summary>
        protected enum EnumeratorAction
        {
            Initial = 0,
            GoLeft = 1,
            Return = 2,
            GoRight = 3,
            GoParent = 4
        }

        /// <summary>
        /// Iterative in-order walk that uses parent links instead of a stack. Initial starts at the
        /// leftmost node and yields it. After a yield, GoRight enters the right subtree and GoLeft
        /// slides to its leftmost node. With no right child, GoParent climbs: arriving from a left
        /// child yields that parent next, while arriving from a right child keeps climbing. The
        /// walk ends when the next parent is nodeTo, which is null above the root when the whole
        /// tree is walked.
        /// </summary>
        protected virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator(AvlNode<TKey, TValue> nodeFrom,
            AvlNode<TKey, TValue> nodeTo, EnumeratorAction action)
        {
            AvlNode<TKey, TValue> node = nodeFrom;
            if (action == EnumeratorAction.Initial)
            {
                node = FirstOrDefault();
                action = EnumeratorAction.Return;
            }
            if (node == null)
                yield break;
            while (true)
            {
                switch (action)
                {
                    case EnumeratorAction.GoLeft:
                        if (node.Left == null)
                            action = EnumeratorAction.Return;
                        else
                            node = node.Left;
                        break;
                    case EnumeratorAction.Return:
                        action = EnumeratorAction.GoRight;
                        yield return node.KeyValue;
                        break;
                    case EnumeratorAction.GoRight:
                        if (node.Right == null)
                            action = EnumeratorAction.GoParent;
                        else
                        {
                            node = node.Right;
                            action = EnumeratorAction.GoLeft;
                        }
                        break;
                    case EnumeratorAction.GoParent:
                        if (node.Parent == nodeTo)
                            yield break;
                        if (node.Parent.Left == node)
                        {
                            node = node.Parent;
                            action = EnumeratorAction.Return;
                        }
                        else
                        {
                            node = node.Parent;
                            action = EnumeratorAction.GoParent;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// An array snapshot in ascending key order, sized from Count and filled by enumerating the
        /// tree.
        /// </summary>
        public virtual ICollection<TKey> Keys
        {
            get
            {
                TKey[] keys = new TKey[this.Count];
                int i = 0;
                foreach (KeyValuePair<TKey, TValue> keyValue in this)
                {
                    keys[i++] = keyValue.Key;
                }
                return keys;
            }
        }

        /// <summary>
        /// Values in the same ascending key order as Keys, so index i in both arrays belongs to one
        /// pair.
        /// </summary>
        public virtual ICollection<TValue> Values
        {
            get
            {
                TValue[] values = new TValue[this.Count];
                int i = 0;
                foreach (KeyValuePair<TKey, TValue> keyValue in this)
                {
                    values[i] = keyValue.Value;
                    i++;
                }
                return values;
            }
        }

        /// <summary>
        /// The setter only changes the value of a node found by key; it never inserts.
        /// </summary>
        public virtual TValue this[TKey key]
        {
            get { return Find(key).Value; }
            set { Find(key).Value = value; } 
        }

        /// <summary>
        /// No duplicate check is made; an equal key is inserted again as a separate node to the
        /// right.
        /// </summary>
        public virtual void Add(TKey key, TValue value)
        {
            this.Add(new AvlNode<TKey, TValue>(key, value));
        }

        public virtual bool ContainsKey(TKey key)
        {
            return this.Find(key) != null;
        }

        /// <summary>
        /// Find returns null for a missing key, and Remove(node) turns that into false.
        /// </summary>
        public virtual bool Remove(TKey key)
        {
            return this.Remove(Find(key));
        }

        public virtual bool TryGetValue(TKey key, out TValue value)
        {
            AvlNode<TKey, TValue> node = Find(key);
            if (node == null)
            {
                value = default(TValue);
                return false;
            }
            else
            {
                value = node.Value;
                return true;
            }
        }

        public virtual int Count { get; protected set; }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual void Add(KeyValuePair<TKey, TValue> keyValue)
        {
            Add(new AvlNode<TKey, TValue>(keyValue));
        }

        /// <summary>
        /// Removes the root over and over through the normal removal path, so balances stay
        /// consistent and every detached node has Tree cleared.
        /// </summary>
        public virtual void Clear()
        {
            while (Root != null)
            {
                Remove(Root);
            }
        }

        /// <summary>
        /// The pair matches only if the key is present and the stored value Equals the given one.
        /// </summary>
        public virtual bool Contains(KeyValuePair<TKey, TValue> keyValue)
        {
            AvlNode<TKey, TValue> node = Find(keyValue.Key);
            return node != null ? node.Value.Equals(keyValue.Value) : false;
        }

        /// <summary>
        /// Writes pairs in ascending key order, starting at startIndex.
        /// </summary>
        public virtual void CopyTo(KeyValuePair<TKey, TValue>[] array, int startIndex)
        {
            int i = startIndex;
            foreach (KeyValuePair<TKey, TValue> kv in this)
            {
                array[i] = kv;
                if (i >= array.Length)
                    break;
                i++;
            }
        }

        /// <summary>
        /// Only the key is used; the pair's value is not compared before removal.
        /// </summary>
        public virtual bool Remove(KeyValuePair<TKey, TValue> keyValue)
        {
            return this.Remove(Find(keyValue.Key));
        }

        /// <summary>
        /// Initial with no bounds walks the whole tree from its smallest key.
        /// </summary>
        public virtual IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return this.GetEnumerator(null, null, EnumeratorAction.Initial);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
