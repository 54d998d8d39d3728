/*
 * Describes one action of an ADS script and maps between AvailableActions values, their attribute
 * text and concrete action subclasses. The constructor copies the display name, description and
 * group from the enum value's attributes. CreateNew builds a subclass with default parameters for
 * the editor, while Parse looks an action up by its description text through GetActionByName and
 * hands the IConditionable list to that subclass's Parse. GetParameterByName and SetProperty reach
 * a subclass's AdsFuncParameter properties by name through reflection.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using Core.Extensions;
using System.Reflection;

namespace TA.Script
{
    /// <summary>
    /// Содержит инструкции дествия к ADS скрипту
    /// </summary>
    public class AdsAction
    {
        /// <summary>
        /// Set from the constructor argument; CreateNew passes an empty string for every action it
        /// builds.
        /// </summary>
        public string Name;
        /// <summary>
        /// Description text of the action's description attribute; ToString prints it and
        /// GetActionByName matches script text against the same text, so it is the name an action
        /// is both written and read by.
        /// </summary>
        public string ActionName;
        public string Description;
        /// <summary>
        /// Numeric Value of the enum description attribute, the same number CreateNew and
        /// GetActionByName cast to enumActionGroups.
        /// </summary>
        public int Group;
        public IEditorForm Editor;
        public AvailableActions Action;

        /// <summary>
        /// Reads two attributes of action: the description attribute gives ActionName, and the enum
        /// description attribute gives Description from its Text and Group from its Value.
        /// </summary>
        public AdsAction(string name, AvailableActions action, IEditorForm editor)
        {
            Name = name;
            Action = action;
            Editor = editor;
            var att = action.GetDescriptionAttribute();
            ActionName = att.Description;
            var eAtt = action.GetEnumDescriptionAttribute();
            Description = eAtt.Text;
            Group = (int)eAtt.Value;
        }

        /// <summary>
        /// The base action holds no parameters, so the answer is false; subclasses that own
        /// AdsFuncParameter values can override it.
        /// </summary>
        public virtual bool ContainsParameter(AdsFuncParameter p)
        {
            return false;
        }

        /// <summary>
        /// Renders a parameter as script text: null gives an empty string, a named parameter uses
        /// its own ToString, and an unnamed one uses stringValue, falling back to Value when that
        /// is blank.
        /// </summary>
        protected string GetStringValue(AdsFuncParameter parameter)
        {
            string val = "";
            if (parameter != null)
            {
                if (parameter._Name != "")
                    val = parameter.ToString();
                else
                {
                    val = parameter.stringValue;
                    if (string.IsNullOrWhiteSpace(val))
                        val = parameter.Value.ToString();
                }
            }

            // Every comma in the text becomes a dot, so an unnamed parameter whose stringValue is
            // "0,5" is written as 0.5.
            return val.Replace(',', '.');
        }

        /// <summary>
        /// Builds a fresh action for the editor, choosing the subclass first by the action's group
        /// and then by the action itself, each with default parameter values; a group other than
        /// Orders or Alerts, or an Orders action not listed below, returns null.
        /// </summary>
        public static AdsAction CreateNew(AvailableActions action, IEditorForm editor)
        {
            AdsAction _result = null;
            var eAtt = action.GetEnumDescriptionAttribute();
            enumActionGroups group = (enumActionGroups)eAtt.Value;

            switch (group)
            {
                case enumActionGroups.Orders:
                    {
                        switch (action)
                        {
                            case AvailableActions.CloseLong:
                            case AvailableActions.CloseShort:
                            case AvailableActions.ClosePosition:
                                _result = new AdsClosePositionOrderAction("", action, editor, new AdsFuncParameter("", enumAllowedTypes.Integer, 0, 0, null));
                                break;
                            case AvailableActions.EnterLong:
                            case AvailableActions.EnterShort:
                                _result = new AdsOpenPositionOrderAction("", action, editor, new AdsFuncParameter("", enumAllowedTypes.Integer, 0, 0, null));
                                break;
                            case AvailableActions.StopLoss:
                            case AvailableActions.TrailingStopLoss:
                                _result = new AdsStopOrderAction("", action, editor, new AdsFuncParameter("", enumAllowedTypes.Double, 0.1, 0.1, null));
                                break;
                            case AvailableActions.BreakingStop:
                                _result = new AdsBreakingStopOrderAction("", action, editor, new AdsFuncParameter("", enumAllowedTypes.Double, 0.1, 0.1, null), new AdsFuncParameter("", enumAllowedTypes.Double, 0.2, 0.2, null));
                                break;
                            case AvailableActions.CancelStopLoss:
                                _result = new AdsCancelStopLossAction("", action, editor);
                                break;
                        }
                    }
                    break;
                case enumActionGroups.Alerts:
                    {
                        switch (action)
                        {
                            case AvailableActions.ShowMessage:
                                _result = new AdsMessageAction("", action, editor, new AdsFuncParameter("", "", null));
                                break;
                            case AvailableActions.PlaySound:
                                _result = new AdsSoundAction("", action, editor, InnerSystemSounds.Exclamation);
                                break;
                            case AvailableActions.Stop:
                                _result = new AdsStopAction("", action, editor);
                                break;
                            // Any other Alerts action falls back to a generic order action with an
                            // Integer parameter of 0.
                            default:
                                _result = new AdsOrderAction("", action, editor, new AdsFuncParameter("", enumAllowedTypes.Integer, 0, 0, null));
                                break;
                        }
                    }
                    break;
            }
            return _result;
        }

        /// <summary>
        /// Gives the action name followed by empty parentheses, e.g. ActionName "X" yields "X()";
        /// AdsIfThenAction compares and prints actions through ToString, so two actions that keep
        /// this version and share a name count as duplicates there.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}()", ActionName);
        }

        /// <summary>
        /// Turns an action name read from script text into an action: GetActionByName runs with no
        /// group so every group is searched, then that action's subclass Parse reads its arguments
        /// from list; an unknown name, or a known action missing from the switch, returns null.
        /// </summary>
        public static AdsAction Parse(string src, List<IConditionable> list)
        {
            AdsAction result = null;
            AvailableActions action;
            enumActionGroups? group = null;
            if (GetActionByName(src, out action, ref group))
            {
                switch (action)
                {
                    case AvailableActions.EnterLong:
                    case AvailableActions.CloseLong:
                    case AvailableActions.EnterShort:
                    case AvailableActions.CloseShort:
                    case AvailableActions.ClosePosition:
                        result = AdsOrderAction.Parse(action, list);
                        break;
                    case AvailableActions.StopLoss:
                    case AvailableActions.TrailingStopLoss:
                        result = AdsStopOrderAction.Parse(action, list);
                        break;
                    case AvailableActions.BreakingStop:
                        result = AdsBreakingStopOrderAction.Parse(action, list);
                        break;
                    case AvailableActions.CancelStopLoss:
                        result = AdsCancelStopLossAction.Parse(action, list);
                        break;
                    case AvailableActions.Stop:
                        result = AdsStopAction.Parse(action, list);
                        break;
                    case AvailableActions.ShowMessage:
                        result = AdsMessageAction.Parse(action, list);
                        break;
                    case AvailableActions.PlaySound:
                        result = AdsSoundAction.Parse(action, list);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks AvailableActions in the order Enum.GetValues returns them and takes the first
        /// whose description text equals name exactly, case-sensitive; when group has a value only
        /// actions of that group are considered, and on a match group is overwritten with the
        /// match's group, so a caller passing null learns the group too.
        /// </summary>
        public static bool GetActionByName(string name, out AvailableActions action, ref enumActionGroups? group)
        {
            bool result = false;
            // The out parameter needs a value on every path; this is what a failed lookup leaves
            // behind, so callers must check the return value before using action.
            action = AvailableActions.ShowMessage;
            var actions = Enum.GetValues(typeof(AvailableActions));
            foreach (AvailableActions item in actions)
            {
                var eAtt = item.GetEnumDescriptionAttribute();
                if (group.HasValue && group != (enumActionGroups)eAtt.Value)
                    continue;

                if (item.GetDescriptionAttribute().Description == name)
                {
                    result = true;
                    action = item;
                    group = (enumActionGroups)eAtt.Value;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Finds a public instance property of the runtime type whose name equals name exactly and
        /// returns its value as AdsFuncParameter; fields such as Name are not properties and never
        /// match, and a missing property or one holding another type gives null.
        /// </summary>
        public AdsFuncParameter GetParameterByName(string name)
        {
            Type type = this.GetType();
            var memebers = type.GetMembers(
                                BindingFlags.GetProperty |
                                BindingFlags.SetProperty |
                                BindingFlags.Instance |
                                BindingFlags.Public);

            foreach (MemberInfo info in memebers)
            {
                PropertyInfo pInfo = info as PropertyInfo;
                if (pInfo != null && pInfo.Name == name)
                {
                    return pInfo.GetValue(this, null) as AdsFuncParameter;
                }
            }

            return null;
        }

        /// <summary>
        /// Passes value to the named parameter's SetValue with false as the second argument and
        /// returns that same parameter; name must resolve through GetParameterByName, because the
        /// result is dereferenced without a null check.
        /// </summary>
        public AdsFuncParameter SetProperty(string name, object value)
        {
            AdsFuncParameter param = GetParameterByName(name);
            param.SetValue(value, false);

            return param;
        }
    }
}
