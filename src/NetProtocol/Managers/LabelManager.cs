/*
 * Builds expression-tree fragments that replace nested recursion over an entity graph with one
 * loop driven by explicit stacks. Each Add* method registers a resume label and emits code that
 * pushes the outer level's label number, entity, index and start onto stacks. It then points
 * _mainEntity at the nested value and jumps to LabelTop. When the nested pass ends, the switch
 * from GetSwitch jumps back to the label whose number is in LabelState, and the saved values are
 * restored and popped. GetVariables and GetTop declare and create the stacks. HasArray and
 * HasStart must be set before any of these calls, because every method reads them while building
 * its code.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
    /// <summary>
    /// T is the static type of EntityState and the element type of EntityStack, so every entity
    /// saved across a jump must be assignable to T; after resuming it is converted back to its own
    /// type.
    /// </summary>
    sealed class LabelManager<T>:ILabelManager
    {
        /// <summary>
        /// When set, GetVariables declares and GetTop creates the index stack; AddItemLabel and
        /// AddItemLabelForRead push and pop IndexStack without checking this flag, so it must be
        /// set before they are used.
        /// </summary>
        public bool HasArray=false;
        /// <summary>
        /// When set, every Add* method also saves and restores StartState through StartStack, and
        /// GetVariables and GetTop declare and create them; each method reads the flag when called,
        /// so it must keep one value across all calls.
        /// </summary>
        public bool HasStart=false;
        /// <summary>
        /// The value the loop body works on; each Add* method points it at the nested value before
        /// jumping to LabelTop, and the read variants take the nested result out of it after
        /// resuming.
        /// </summary>
        readonly ParameterExpression _mainEntity;

        /// <summary>
        /// True until the first Add* call registers a label.
        /// </summary>
        internal bool IsEmpty
        {
            get { return _labels.Count==0; }
        }

        public ParameterExpression GetLabelState()
        {
            return LabelState;
        }

        internal LabelManager(ParameterExpression mainEntity)
        {
            _mainEntity = mainEntity;
        }

        /// <summary>
        /// Used only by AddItemLabelForRead to look up collection constructors; GetTop takes its
        /// builder as an argument instead.
        /// </summary>
        readonly IBaseBuilder _baseBuilder = BaseBuilder.Instance;
        /// <summary>
        /// Resume labels in registration order; a label's position plus one is its number in
        /// LabelState, and 0 means no resume is pending.
        /// </summary>
        readonly IList<LabelTarget> _labels = new List<LabelTarget>();
        /// <summary>
        /// Every Add* method jumps here to process the nested value; GetTop emits it as its last
        /// expression.
        /// </summary>
        public readonly LabelTarget LabelTop = Expression.Label("Top");
        public readonly LabelTarget LabelBottom = Expression.Label("Bottom");
        /// <summary>
        /// Number of the label to resume once the current nested pass ends, or 0 when none is
        /// pending.
        /// </summary>
        public readonly ParameterExpression LabelState = Expression.Parameter(typeof(int), "LabelState");
        /// <summary>
        /// Label numbers of outer levels waiting to resume; when its Count is 0 at a resume point,
        /// that label was the outermost one pending.
        /// </summary>
        public readonly ParameterExpression LabelStack = Expression.Parameter(typeof(Stack<int>), "LabelStack");
        public readonly ParameterExpression EntityState = Expression.Parameter(typeof(T), "EntityState");
        public readonly ParameterExpression EntityStack = Expression.Parameter(typeof(Stack<T>), "EntityStack");
        public readonly ParameterExpression IndexState = Expression.Parameter(typeof(int), "IndexState");
        public readonly ParameterExpression IndexStack = Expression.Parameter(typeof(Stack<int>), "IndexStack");
        public readonly ParameterExpression StartState = Expression.Parameter(typeof(int), "StartState");
        public readonly ParameterExpression StartStack = Expression.Parameter(typeof(Stack<int>), "StartStack");

        /// <summary>
        /// Declares the state parameters for the enclosing block; the index and start pairs are
        /// added only when their flags are set, so the flags must hold the same values used while
        /// building the labels.
        /// </summary>
        public IList<ParameterExpression> GetVariables()
        {
            var vars = new List<ParameterExpression> {LabelState, LabelStack, EntityState, EntityStack};
            if (HasArray)
            {
                vars.Add(IndexState);
                vars.Add(IndexStack);
            }
            if (HasStart)
            {
                vars.Add(StartState);
                vars.Add(StartStack);
            }
            return vars;
        }

        /// <summary>
        /// Creates the stacks once through the builder's parameterless constructors and ends with
        /// LabelTop, so code placed after these expressions runs again on every jump back to the
        /// top, while the allocations do not.
        /// </summary>
        public IList<Expression> GetTop(IBaseBuilder baseBuilder)
        {
            var expressions = new List<Expression>
                                  {
                                      Expression.Assign(LabelStack, Expression.New(baseBuilder.GetConstructor<Stack<int>>())),
                                      Expression.Assign(EntityStack, Expression.New(baseBuilder.GetConstructor<Stack<T>>())),
                                  };
            if (HasArray)
            {
                expressions.Add(Expression.Assign(IndexStack, Expression.New(baseBuilder.GetConstructor<Stack<int>>())));
            }
            if (HasStart)
            {
                expressions.Add(Expression.Assign(StartStack, Expression.New(baseBuilder.GetConstructor<Stack<int>>())));
            }
            expressions.Add(Expression.Label(LabelTop));
            return expressions;
        }

        /// <summary>
        /// Maps LabelState to the matching resume label, one case per label; call it only after the
        /// last Add*, since labels registered later get no case.
        /// </summary>
        public Expression GetSwitch()
        {
            var cases = new SwitchCase[_labels.Count];
            int i = 0;
            foreach (var labelTarget in _labels)
            {
                // The target index i++ is evaluated before the case value, so Constant(i) already
                // sees the incremented i: the first label gets case 1 and the second case 2,
                // matching the _labels.Count each Add* stored in LabelState; a LabelState of 0
                // matches no case.
                cases[i++] = Expression.SwitchCase(Expression.Goto(labelTarget), Expression.Constant(i));
            }
            return Expression.Switch(LabelState, cases);
        }

        /// <summary>
        /// Write-side save, jump and resume for one nested member. The outer state is pushed only
        /// when LabelState is above 0, that is, when another label is already pending, so the
        /// outermost level pushes nothing.
        /// </summary>
        public IList<Expression> AddLabel(string labelName, Expression currentEntity, Expression member, Expression start)
        {
            var label = Expression.Label(labelName);
            _labels.Add(label);
            // Push and Pop are resolved by method name on Stack<int> and Stack<T> when the tree is
            // built.
            var addPointerBlock = new List<Expression> { Expression.Call(LabelStack, "Push", null, LabelState), Expression.Call(EntityStack, "Push", null, EntityState) };
            var reducePointerBlock = new List<Expression>
                                         {
                                             Expression.Assign(LabelState, Expression.Call(LabelStack, "Pop", null)),
                                             Expression.Assign(EntityState, Expression.Call(EntityStack, "Pop", null))
                                         };
            if (HasStart)
            {
                addPointerBlock.Add(Expression.Call(StartStack, "Push", null, StartState));
                reducePointerBlock.Add(Expression.Assign(StartState, Expression.Call(StartStack, "Pop", null)));
            }
            // After this label is registered, _labels.Count is its own number; for the third
            // registered label the code stores 3 in LabelState, so the switch comes back here
            // after the nested pass.
            var setPointerBlock = new List<Expression>
                                      {
                                          Expression.IfThen(
                                              Expression.GreaterThan(LabelState, Expression.Constant(0)),
                                              Expression.Block(addPointerBlock)),
                                          Expression.Assign(LabelState, Expression.Constant(_labels.Count)),
                                          Expression.Assign(EntityState, currentEntity),
                                          Expression.Assign(_mainEntity, member),
                                      };
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(StartState, start));
            }
            setPointerBlock.Add(Expression.Goto(LabelTop));
            // Resume point: EntityState again holds this level's entity, because any deeper level
            // that pushed it pops it back before returning here.
            setPointerBlock.Add(Expression.Label(label));
            setPointerBlock.Add(Expression.Assign(currentEntity, Expression.Convert(EntityState, currentEntity.Type)));
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(start, StartState));
            }
            // An empty stack means this was the outermost pending label, so LabelState returns to
            // 0; otherwise the outer level's label number, entity and start are popped back into
            // the state variables.
            setPointerBlock.Add(Expression.IfThenElse(Expression.Equal(Expression.Property(LabelStack, "Count"), Expression.Constant(0)), Expression.Assign(LabelState, Expression.Constant(0)),
                                Expression.Block(reducePointerBlock)));
            return setPointerBlock;
        }

        /// <summary>
        /// Write-side variant for a sequence, and it needs HasArray. The outer state is saved once
        /// before the loop. Then, while indexOfArray is below expressionLenght, each pass jumps to
        /// LabelTop with member as the nested value, and control comes back through the resume
        /// label inside the loop body.
        /// </summary>
        public IList<Expression> AddItemLabel(string labelName, Expression currentEntity, Expression expressionLenght,
                                               ParameterExpression indexOfArray, Expression member, Expression start)
        {
            var label = Expression.Label(labelName);
            _labels.Add(label);
            var addPointerBlock = new List<Expression> { Expression.Call(LabelStack, "Push", null, LabelState), Expression.Call(EntityStack, "Push", null, EntityState), Expression.Call(IndexStack, "Push", null, IndexState) };
            var reducePointerBlock = new List<Expression>
                                         {
                                             Expression.Assign(LabelState, Expression.Call(LabelStack, "Pop", null)),
                                             Expression.Assign(EntityState, Expression.Call(EntityStack, "Pop", null)),
                                             Expression.Assign(IndexState, Expression.Call(IndexStack, "Pop", null))
                                         };
            if (HasStart)
            {
                addPointerBlock.Add(Expression.Call(StartStack, "Push", null, StartState));
                reducePointerBlock.Add(Expression.Assign(StartState, Expression.Call(StartStack, "Pop", null)));
            }
            // member is evaluated with the current indexOfArray, and IndexState carries that index
            // across the jump so it can be copied back into indexOfArray after resuming.
            var setPointerBlock = new List<Expression>
                                      {
                                          Expression.Assign(_mainEntity, member),
                                          Expression.Assign(IndexState, indexOfArray),
                                          
                                      };
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(StartState, start));
            }
            setPointerBlock.Add(Expression.Goto(LabelTop));
            setPointerBlock.Add(Expression.Label(label));
            setPointerBlock.Add(Expression.Assign(currentEntity, Expression.Convert(EntityState, currentEntity.Type)));
            // Only the saved index is restored here; this block does not advance it.
            setPointerBlock.Add(Expression.Assign(indexOfArray, IndexState));
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(start, StartState));
            }
            // Breaks out of the element loop once indexOfArray is no longer below
            // expressionLenght; with a length of 0 it exits at once, leaving only the state save
            // before it and the pop or reset after it.
            LabelTarget labelLoop = Expression.Label(typeof(void),"labelLoop");
            // The push happens once before the loop, so the matching pop or reset to 0 happens
            // once after it, not per element.
            var pointerBlock = new List<Expression>
                                   {
                                       Expression.IfThen(
                                           Expression.GreaterThan(LabelState, Expression.Constant(0)),Expression.Block(addPointerBlock)),
                                       Expression.Assign(LabelState, Expression.Constant(_labels.Count)),
                                       Expression.Assign(EntityState, currentEntity),
                                       Expression.Assign(indexOfArray, Expression.Constant(0)),
                                       Expression.Loop(
                                           Expression.IfThenElse(
                                               Expression.LessThan(indexOfArray, expressionLenght),
                                               Expression.Block(setPointerBlock),
                                               Expression.Break(labelLoop)),
                                           labelLoop),
                                       Expression.IfThenElse(
                                           Expression.Equal(Expression.Property(LabelStack, "Count"),
                                                            Expression.Constant(0)),Expression.Assign(LabelState, Expression.Constant(0))
                                                            ,Expression.Block(reducePointerBlock))
                                   };
            return pointerBlock;
        }

        /// <summary>
        /// Read-side variant for one nested member. It saves the outer state, keeps the caller's
        /// start in StartState and moves start to shift, so the nested value is processed from
        /// there. After resuming it writes _mainEntity, converted to the member's type, into the
        /// memberName member of this level's entity, then restores currentEntity and start.
        /// </summary>
        public IList<Expression> AddLabelForRead(string labelName, Expression currentEntity,
                                               string memberName, Expression shift, Expression start)
        {
            var label = Expression.Label(labelName);
            _labels.Add(label);
            var addPointerBlock = new List<Expression> { Expression.Call(LabelStack, "Push", null, LabelState), Expression.Call(EntityStack, "Push", null, EntityState)};
            var reducePointerBlock = new List<Expression>
                                         {
                                             Expression.Assign(LabelState, Expression.Call(LabelStack, "Pop", null)),
                                             Expression.Assign(EntityState, Expression.Call(EntityStack, "Pop", null)),
                                         };
            if (HasStart)
            {
                addPointerBlock.Add(Expression.Call(StartStack, "Push", null, StartState));
                reducePointerBlock.Add(Expression.Assign(StartState, Expression.Call(StartStack, "Pop", null)));
            }
            // StartState is assigned here without a HasStart check, so HasStart must be set for
            // GetVariables to declare it.
            var pointerBlock = new List<Expression>
                                   {
                                       Expression.IfThen(
                                           Expression.GreaterThan(LabelState, Expression.Constant(0)),Expression.Block(addPointerBlock)),
                                       Expression.Assign(LabelState, Expression.Constant(_labels.Count)),
                                       Expression.Assign(EntityState, currentEntity),
                                       Expression.Assign(StartState, start),
                                       Expression.Assign(start, shift),
                                       Expression.Goto(LabelTop),
                                       Expression.Label(label),
                                       Expression.Assign(Expression.PropertyOrField(Expression.Convert(EntityState,currentEntity.Type),memberName),Expression.Convert(_mainEntity,Expression.PropertyOrField(Expression.Convert(EntityState, currentEntity.Type), memberName).Type)),
                                       Expression.Assign(currentEntity, Expression.Convert(EntityState, currentEntity.Type)),
                                       Expression.Assign(start, StartState),

                                       Expression.IfThenElse(
                                           Expression.Equal(Expression.Property(LabelStack, "Count"), Expression.Constant(0)), Expression.Assign(LabelState, Expression.Constant(0)),
                                           Expression.Block(reducePointerBlock))
                                   };
            return pointerBlock;
        }

        /// <summary>
        /// Read-side variant for arrays, List&lt;T&gt; and IList&lt;T&gt;. It reads the element
        /// count into sizeOfArray and allocates the collection with that size or capacity. It then
        /// jumps to LabelTop once per element and stores the nested result from _mainEntity after
        /// each resume.
        /// </summary>
        public IList<Expression> AddItemLabelForRead(string labelName, Expression currentEntity,
                                                   Expression expressionLenght, ParameterExpression sizeOfArray, ParameterExpression indexOfArray, Expression member,
                                                   Expression shift, Expression start)
        {
            var label = Expression.Label(labelName);
            _labels.Add(label);
            var addPointerBlock = new List<Expression> { Expression.Call(LabelStack, "Push", null, LabelState), Expression.Call(EntityStack, "Push", null, EntityState), Expression.Call(IndexStack, "Push", null, IndexState) };
            var reducePointerBlock = new List<Expression>
                                         {
                                             Expression.Assign(LabelState, Expression.Call(LabelStack, "Pop", null)),
                                             Expression.Assign(EntityState, Expression.Call(EntityStack, "Pop", null)),
                                             Expression.Assign(IndexState, Expression.Call(IndexStack, "Pop", null))
                                         };
            if (HasStart)
            {
                addPointerBlock.Add(Expression.Call(StartStack, "Push", null, StartState));
                reducePointerBlock.Add(Expression.Assign(StartState, Expression.Call(StartStack, "Pop", null)));
            }
            // IndexState carries the loop index across each jump; with HasStart, StartState keeps
            // the caller's start while start moves to shift for the element.
            var setPointerBlock = new List<Expression>
                                      {
                                          Expression.Assign(IndexState, indexOfArray),
                                      };
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(StartState, start));
                setPointerBlock.Add(Expression.Assign(start, shift));
            }
            setPointerBlock.Add(Expression.Goto(LabelTop));
            setPointerBlock.Add(Expression.Label(label));
            setPointerBlock.Add(Expression.Assign(currentEntity, Expression.Convert(EntityState, currentEntity.Type)));
            // Allocation placed before the loop; it stays empty for member types other than
            // arrays, List<T> and IList<T>.
            Expression expression = Expression.Empty();
            // For arrays the saved index is restored and post-incremented as the slot is written:
            // with sizeOfArray 3, slots 0, 1 and 2 are filled, and then the loop test fails.
            if (member.Type.IsArray)
            {
                setPointerBlock.Add(Expression.Assign(indexOfArray, IndexState));
                setPointerBlock.Add(Expression.Assign(Expression.ArrayAccess(member, new List<Expression>(){Expression.PostIncrementAssign(indexOfArray)}), Expression.Convert(_mainEntity, member.Type.GetElementType())));
                // The array type's (int) constructor creates an array of sizeOfArray elements.
                expression = Expression.Block( Expression.Assign(member, Expression.New(_baseBuilder.GetConstructor(member.Type, typeof(int)), sizeOfArray)));
            }
            else if(member.Type.IsGenericType)
            {
                // For generic members the index advances as IndexState plus one; for a generic
                // definition other than List<> or IList<>, nothing is added and no collection is
                // allocated.
                setPointerBlock.Add(Expression.Assign(indexOfArray, Expression.Increment(IndexState)));
                if (member.Type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    // List<T> exposes Add directly, so the converted item is appended as is.
                    setPointerBlock.Add(Expression.Call(member, "Add", null,Expression.Convert(_mainEntity,member.Type.GetGenericArguments()[0])));
                    expression = Expression.Block(Expression.Assign(member, Expression.New(_baseBuilder.GetConstructor(typeof(List<>).MakeGenericType(new Type[] { member.Type.GetGenericArguments()[0] }), typeof(int)), sizeOfArray)));
                }
                if (member.Type.GetGenericTypeDefinition() == typeof(IList<>))
                {
                    // Method lookup by name on the IList<T> interface type does not search the
                    // ICollection<T> interface it inherits, so member is cast to the ICollection`1
                    // interface found by name to reach Add; a List<T> with sizeOfArray capacity is
                    // assigned as the instance.
                    setPointerBlock.Add(Expression.Call(Expression.Convert(member,member.Type.GetInterface("ICollection`1",true)), "Add", null, Expression.Convert(_mainEntity, member.Type.GetGenericArguments()[0])));
                    expression = Expression.Block(Expression.Assign(member, Expression.New(_baseBuilder.GetConstructor(typeof(List<>).MakeGenericType(new Type[] { member.Type.GetGenericArguments()[0] }), typeof(int)), sizeOfArray)));
                }
            }
            if (HasStart)
            {
                setPointerBlock.Add(Expression.Assign(start, StartState));
            }
            LabelTarget labelLoop = Expression.Label(typeof(void), "labelLoop");
            // shift moves by 1 before expressionLenght is evaluated and by 2 after it: starting
            // from 10, shift holds 11 while the length is evaluated and 13 by the first element's
            // jump. sizeOfArray keeps the count, so the loop bound is evaluated only once.
            var pointerBlock = new List<Expression>
                                   {
                                       Expression.PostIncrementAssign(shift),
                                       Expression.Assign(sizeOfArray, expressionLenght),
                                       Expression.AddAssign(shift,Expression.Constant(2)),
                                       expression,
                                       Expression.IfThen(
                                           Expression.GreaterThan(LabelState, Expression.Constant(0)),Expression.Block(addPointerBlock)),
                                       Expression.Assign(LabelState, Expression.Constant(_labels.Count)),
                                       Expression.Assign(EntityState, currentEntity),
                                       Expression.Assign(indexOfArray, Expression.Constant(0)),
                                       Expression.Loop(
                                           Expression.IfThenElse(
                                               Expression.LessThan(indexOfArray, sizeOfArray),
                                               Expression.Block(setPointerBlock),
                                               Expression.Break(labelLoop)),
                                           labelLoop),
                                       Expression.IfThenElse(
                                           Expression.Equal(Expression.Property(LabelStack, "Count"),
                                                            Expression.Constant(0)), Expression.Assign(LabelState, Expression.Constant(0))
                                                            , Expression.Block(reducePointerBlock))
                                   };
            return pointerBlock;
        }
    }
}
