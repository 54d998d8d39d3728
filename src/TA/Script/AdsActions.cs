/*
 * Defines the concrete actions a trading script rule can run: standard stop, order and stop-order
 * actions, notifications, and chart drawing. Each class pairs a static Parse with ToString. Parse
 * builds the action from an action kind and its already parsed argument list, and ToString writes
 * it back as call text such as "Name(args)". Most order-related parsers fall back to a plain
 * AdsOrderAction that keeps only the first argument when the kind or argument count doesn't fit,
 * while the stop, cancel-stop-loss and draw-shape parsers can return null. Standard actions take
 * their name from the enum's Description attribute, and notification and drawing actions take a
 * new GUID. ContainsParameter compares parameters by name and type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using ChartEngines.Interfaces;
using Core;
using Core.Extensions;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    #region Стандартные операции

    /// <summary>
    /// Takes no parameters, so it needs no ContainsParameter override and no property grid entries.
    /// </summary>
    public class AdsStopAction : AdsAction
    {
        public AdsStopAction(string name, AvailableActions action, IEditorForm editor)
            : base(name, action, editor)
        {
        }

        public override string ToString()
        {
            // The text is fixed and does not use ActionName, so a renamed description does not
            // change the script output.
            return string.Format("Stop()");
        }

        /// <summary>
        /// Returns null for any action other than Stop, so callers can probe several parsers.
        /// </summary>
        public static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            if (action != AvailableActions.Stop)
                return null;
            // The argument list is ignored, so "Stop(1)" parses the same as "Stop()"; the editor
            // is left null by every parser in this file.
            return new AdsStopAction(action.GetDescriptionAttribute().Description, action, null);
        }
    }

    /// <summary>
    /// Mirrors AdsStopAction: no parameters, fixed output text, and null from Parse for any other
    /// action kind.
    /// </summary>
    public class AdsCancelStopLossAction : AdsAction
    {
        public AdsCancelStopLossAction(string name, AvailableActions action, IEditorForm editor)
            : base(name, action, editor)
        {
        }

        public override string ToString()
        {
            return string.Format("CancelStopLoss()");
        }

        public static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            if (action != AvailableActions.CancelStopLoss)
                return null;
            // Any arguments are dropped here as well.
            return new AdsCancelStopLossAction(action.GetDescriptionAttribute().Description, action, null);
        }
    }

    /// <summary>
    /// Order action with one optional quantity parameter; also the fallback type other parsers
    /// return when their argument count does not match.
    /// </summary>
    public class AdsOrderAction : AdsAction
    {
        /// <summary>
        /// Holds null when the constructor gets an argument that is not an AdsFuncParameter, and
        /// ToString and ContainsParameter handle that null.
        /// </summary>
        AdsFuncParameter _quantity;

        [DisplayName("Количество")]
        [Category("Параметры")]
        [TypeConverter(typeof(ParameterConverter)), ReadOnly(false), Browsable(true)]
        [Editor("TA.ActionParameterEditor, GUI", typeof(System.Drawing.Design.UITypeEditor))]
        public AdsFuncParameter Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        public AdsOrderAction(string name, AvailableActions action, IEditorForm editor, IConditionable qty)
            : base(name, action, editor)
        {
            // The as-cast turns any other IConditionable, such as an indicator definition, into a
            // null quantity instead of throwing.
            _quantity = qty as AdsFuncParameter;
        }

        /// <summary>
        /// Matches by parameter name and type only, not by value.
        /// </summary>
        public override bool ContainsParameter(AdsFuncParameter p)
        {
            if (_quantity == null)
                return false;

            return _quantity.parName == p.parName
                && _quantity.parType == p.parType;
        }

        /// <summary>
        /// A named parameter prints by name; an unnamed one prints its string value, or its numeric
        /// value when that is non-zero, so a zero quantity prints as empty brackets, e.g.
        /// "EnterLong()".
        /// </summary>
        public override string ToString()
        {
            string param = "";
            string name = "";
            if (_quantity != null)
            {
                // Example: an unnamed quantity with an empty stringValue and a Value of 5 skips
                // the first branch, and the second branch turns it into "5", so EnterLong prints
                // "EnterLong(5)".
                if (_quantity._Name != "")
                    name = _quantity.ToString();
                else
                {
                    name = _quantity.stringValue;
                    // The whitespace check lets a non-blank stringValue win over the number; only
                    // a blank string with a zero Value leaves the brackets empty.
                    if (string.IsNullOrWhiteSpace(name)
                        && _quantity.Value != 0)
                        name = _quantity.Value.ToString();
                }
            }

            // The four position actions print the quantity text; every other kind, ClosePosition
            // included, prints "()" even when a quantity is set.
            switch (Action)
            {
                case AvailableActions.EnterLong:
                    param = string.Format("({0})", name);
                    break;
                case AvailableActions.EnterShort:
                    param = string.Format("({0})", name);
                    break;
                case AvailableActions.CloseLong:
                    param = string.Format("({0})", name);
                    break;
                case AvailableActions.CloseShort:
                    param = string.Format("({0})", name);
                    break;
                default:
                    param = "()";
                    break;
            }

            // ActionName comes from the base class, which the parsers fill with the enum's
            // Description text.
            return string.Format("{0}{1}", ActionName, param);
        }

        /// <summary>
        /// With no arguments the change mode becomes Full, which also resets the quantity to zero;
        /// with an argument it is Partial and keeps it.
        /// </summary>
        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // Only the first argument is used; any further arguments in the list are dropped by
            // every branch.
            switch (action)
            {
                case AvailableActions.EnterLong:
                case AvailableActions.EnterShort:
                    // The object initializer runs after the constructor, so a Full mode replaces
                    // the quantity passed in; with an empty list that quantity is null anyway and
                    // becomes the zero parameter.
                    return new AdsOpenPositionOrderAction(
                        action.GetDescriptionAttribute().Description,
                        action,
                        null,
                        list.Count > 0 ? list[0] as AdsFuncParameter : null)
                    { ChangeMode = list.Count > 0 ? PositionChangeMode.Partial : PositionChangeMode.Full };
                case AvailableActions.CloseLong:
                case AvailableActions.CloseShort:
                    return new AdsClosePositionOrderAction(
                        action.GetDescriptionAttribute().Description,
                        action,
                        null,
                        list.Count > 0 ? list[0] as AdsFuncParameter : null)
                    { ChangeMode = list.Count > 0 ? PositionChangeMode.Partial : PositionChangeMode.Full };
                // ClosePosition ignores any arguments and always closes the whole position.
                case AvailableActions.ClosePosition:
                    return new AdsClosePositionOrderAction(
                        action.GetDescriptionAttribute().Description,
                        action,
                        null,
                        null)
                    { ChangeMode = PositionChangeMode.Full };
                // Other kinds, including the fallbacks from the stop parsers, keep a plain order
                // action with no change mode.
                default:
                    return new AdsOrderAction(
                        action.GetDescriptionAttribute().Description,
                        action,
                        null,
                        list.Count > 0 ? list[0] as AdsFuncParameter : null);
            }
        }
    }

    /// <summary>
    /// Close orders add a change mode through IPositionChangeMode; AllowPartial tells which modes
    /// make sense for the action.
    /// </summary>
    public class AdsClosePositionOrderAction : AdsOrderAction, IPositionChangeMode
    {
        private PositionChangeMode _changeMode;

        [DisplayName("Закрытие позиции")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public PositionChangeMode ChangeMode
        {
            get { return _changeMode; }
            // Setting Full replaces Quantity with a new unnamed zero parameter, so any earlier
            // quantity is lost.
            set
            {
                _changeMode = value;
                // Setting Partial leaves Quantity untouched, so switching Full and then Partial
                // keeps the zero parameter until the user edits it.
                if (_changeMode == PositionChangeMode.Full)
                {
                    //Ставим количество в ноль, это значит что закрыть нужно всё.
                    Quantity = new AdsFuncParameter("", enumAllowedTypes.Integer, 0, 0.0, null);
                }
            }
        }

        public AdsClosePositionOrderAction(string name, AvailableActions action, IEditorForm editor, IConditionable qty)
            : base(name, action, editor, qty)
        {
        }

        [Browsable(false)]
        public bool AllowPartial
        {
            // Only ClosePosition disallows partial closing; CloseLong and CloseShort allow it.
            get
            {
                if (Action == AvailableActions.ClosePosition)
                    return false;
                return true;
            }
        }
    }

    /// <summary>
    /// Same change-mode logic as the close order, but opening always allows a partial amount.
    /// </summary>
    public class AdsOpenPositionOrderAction : AdsOrderAction, IPositionChangeMode
    {
        private PositionChangeMode _changeMode;

        [DisplayName("Открытие позиции")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public PositionChangeMode ChangeMode
        {
            get { return _changeMode; }
            set
            {
                _changeMode = value;
                // The setter builds a new parameter each time it is called, so Quantity afterward
                // is not the object the constructor received.
                if (_changeMode == PositionChangeMode.Full)
                {
                    //Ставим количество в ноль, это значит что открыть нужно всё.
                    Quantity = new AdsFuncParameter("", enumAllowedTypes.Integer, 0, 0.0, null);
                }
            }
        }

        public AdsOpenPositionOrderAction(string name, AvailableActions action, IEditorForm editor, IConditionable qty)
            : base(name, action, editor, qty)
        {
        }

        [Browsable(false)]
        public bool AllowPartial
        {
            get
            {
                // Unlike the close order, there is no action kind here that forbids a partial
                // open.
                return true;
            }
        }
    }

    /// <summary>
    /// Stop-loss style order with one price or offset parameter plus a price type, which ToString
    /// prints as a qualified enum member.
    /// </summary>
    public class AdsStopOrderAction : AdsAction, IStopAction
    {
        [DisplayName("Тип цены")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public SignalPriceType SPriceType { get; set; }

        [DisplayName("Сдвиг/цена")]
        [Category("Параметры")]
        [TypeConverter(typeof(ParameterConverter)), ReadOnly(false), Browsable(true)]
        [Editor("TA.ActionParameterEditor, GUI", typeof(System.Drawing.Design.UITypeEditor))]
        public AdsFuncParameter Price { get; set; }

        /// <summary>
        /// The price type defaults to percent offset from average price and is only replaced when
        /// the parameter's string parses as a SignalPriceType name.
        /// </summary>
        public AdsStopOrderAction(string name, AvailableActions action, IEditorForm editor, IConditionable price, IConditionable priceType = null)
            : base(name, action, editor)
        {
            // Set first so that a missing, non-AdsFuncParameter or unparsable type argument still
            // leaves a defined price type.
            SPriceType = SignalPriceType.DeltaInPercentFromAveragePrice;
            if (priceType != null && priceType is AdsFuncParameter)
            {
                AdsFuncParameter type = (AdsFuncParameter)priceType;
                SignalPriceType parsedPriceType;
                // TryParse is called without ignoreCase, so the text must match a member name's
                // case exactly or the default stays.
                if (System.Enum.TryParse(type.stringValue, out parsedPriceType))
                    SPriceType = parsedPriceType;
            }
            // A price argument of any other type leaves Price null, and ContainsParameter then
            // returns false.
            Price = price as AdsFuncParameter;
        }

        public override bool ContainsParameter(AdsFuncParameter p)
        {
            if (Price == null)
                return false;

            return Price.parName == p.parName
                && Price.parType == p.parType;
        }

        /// <summary>
        /// Decimal commas become dots, e.g. a price of 0,1 prints as "StopLoss(0.1,
        /// SignalPriceType.DeltaInPercentFromAveragePrice)".
        /// </summary>
        public override string ToString()
        {
            // GetStringValue is inherited and receives Price even when it is null.
            string sprice = GetStringValue(Price);

            // Prints the Action enum member itself rather than ActionName, so the output does not
            // depend on the Description text.
            return string.Format("{0}({1}, {2}.{3})", Action, sprice, typeof(SignalPriceType).Name, SPriceType);
        }

        /// <summary>
        /// Needs exactly price and price type; any other count falls back to a plain order action
        /// holding only the first argument.
        /// </summary>
        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // Both the count and the kind must match; for example, two arguments with the kind
            // BreakingStop still fall through to the plain order action.
            if (list.Count == 2 && (action == AvailableActions.StopLoss || action == AvailableActions.TrailingStopLoss))
                return new AdsStopOrderAction(action.GetDescriptionAttribute().Description, action, null, list[0], list[1]);
            // The fallback passes the first argument as the quantity, so a malformed stop call
            // keeps only its price.
            return new AdsOrderAction(action.GetDescriptionAttribute().Description, action, null, list.Count > 0 ? list[0] as AdsFuncParameter : null);
        }
    }

    /// <summary>
    /// Two-price stop order, a stop-market price and a take-profit price, sharing one price type.
    /// </summary>
    public class AdsBreakingStopOrderAction : AdsAction, IStopAction
    {
        [DisplayName("Тип цены")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public SignalPriceType SPriceType { get; set; }

        [DisplayName("Сдвиг/цена стоп-маркет")]
        [Category("Параметры")]
        [TypeConverter(typeof(ParameterConverter)), ReadOnly(false), Browsable(true)]
        [Editor("TA.ActionParameterEditor, GUI", typeof(System.Drawing.Design.UITypeEditor))]
        public AdsFuncParameter StopMarketPrice { get; set; }

        [DisplayName("Сдвиг/цена тейк-профит")]
        [Category("Параметры")]
        [TypeConverter(typeof(ParameterConverter)), ReadOnly(false), Browsable(true)]
        [Editor("TA.ActionParameterEditor, GUI", typeof(System.Drawing.Design.UITypeEditor))]
        public AdsFuncParameter TakeProfitPrice { get; set; }

        /// <summary>
        /// Argument order is stop-market price, take-profit price, then price type; the type
        /// default and parsing match the stop order action.
        /// </summary>
        public AdsBreakingStopOrderAction(string name, AvailableActions action, IEditorForm editor, IConditionable stopMarketPrice, IConditionable takeProfitPrice, IConditionable priceType = null)
            : base(name, action, editor)
        {
            SPriceType = SignalPriceType.DeltaInPercentFromAveragePrice;
            if (priceType != null && priceType is AdsFuncParameter)
            {
                AdsFuncParameter type = (AdsFuncParameter)priceType;
                SignalPriceType parsedPriceType;
                if (System.Enum.TryParse(type.stringValue, out parsedPriceType))
                    SPriceType = parsedPriceType;
            }
            // Either price can end up null independently when its argument is not an
            // AdsFuncParameter.
            StopMarketPrice = stopMarketPrice as AdsFuncParameter;
            TakeProfitPrice = takeProfitPrice as AdsFuncParameter;
        }

        public override bool ContainsParameter(AdsFuncParameter p)
        {
            // Null prices are left out of the list so the name and type comparison below never
            // touches them.
            List<AdsFuncParameter> list = new List<AdsFuncParameter>();
            if (StopMarketPrice != null) list.Add(StopMarketPrice);
            if (TakeProfitPrice != null) list.Add(TakeProfitPrice);

            // True when either of the two prices has the same name and type as p.
            return list.Exists(
                par =>
                {
                    return par.parName == p.parName
                        && par.parType == p.parType;
                });
        }

        public override string ToString()
        {
            string spriceStop = GetStringValue(StopMarketPrice);
            string spriceProfit = GetStringValue(TakeProfitPrice);

            // Example: both prices 1 with the default type print "BreakingStop(1, 1,
            // SignalPriceType.DeltaInPercentFromAveragePrice)", assuming GetStringValue yields
            // "1".
            return string.Format("{0}({1}, {2}, {3}.{4})", Action, spriceStop, spriceProfit, typeof(SignalPriceType).Name, SPriceType);
        }

        /// <summary>
        /// Needs exactly three arguments; otherwise falls back to a plain order action with only
        /// the first.
        /// </summary>
        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // A price type cannot be omitted here; two arguments fall back to a plain order
            // action.
            if (list.Count == 3 && action == AvailableActions.BreakingStop)
                return new AdsBreakingStopOrderAction(action.GetDescriptionAttribute().Description, action, null, list[0], list[1], list[2]);
            return new AdsOrderAction(action.GetDescriptionAttribute().Description, action, null, list.Count > 0 ? list[0] as AdsFuncParameter : null);
        }
    }

    //Операции-уведомления
    public class AdsMessageAction : AdsAction
    {
        [DisplayName("Сообщение")]
        [Category("Параметры")]
        [TypeConverter(typeof(ParameterConverter))]
        public IConditionable Message { get; set; }

        public AdsMessageAction(string name, AvailableActions action, IEditorForm editor, IConditionable message)
            : base(name, action, editor)
        {
            // Stored as any IConditionable, unlike the order actions, so an indicator or other
            // condition part can serve as the message.
            Message = message;
        }

        public override string ToString()
        {
            // Message must be non-null here; Parse passes null when it gets no arguments.
            string msg = Message.GetAsConditionPart(null);
            return string.Format("{0}({1})", ActionName, msg);
        }

        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // Never returns null: with no arguments the message is null, and extra arguments are
            // dropped.
            AdsAction act = null;
            // Parsed notification and drawing actions get a fresh GUID as name, so no two compare
            // equal by name.
            act = new AdsMessageAction(System.Guid.NewGuid().ToString(), action, null, list.Count > 0 ? list[0] : null);
            return act;
        }
    }

    public class AdsSoundAction : AdsAction
    {
        [DisplayName("Звук")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public InnerSystemSounds Sound { get; set; }

        public AdsSoundAction(string name, AvailableActions action, IEditorForm editor, InnerSystemSounds sound)
            : base(name, action, editor)
        {
            Sound = sound;
        }

        public override string ToString()
        {
            return string.Format("{0}(InnerSystemSounds.{1})", ActionName, Sound);
        }

        /// <summary>
        /// Unknown or missing sound names fall back to Asterisk; a first argument that is not an
        /// AdsFuncParameter throws on the cast.
        /// </summary>
        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // An empty list gives the default sound instead of failing.
            if (list.IsEmpty())
                return new AdsSoundAction(System.Guid.NewGuid().ToString(), action, null, InnerSystemSounds.Asterisk);

            AdsFuncParameter param = (AdsFuncParameter)list[0];
            InnerSystemSounds sound;
            // The false argument makes the match case sensitive, so "asterisk" in lower case falls
            // back to Asterisk.
            if (!System.Enum.TryParse(param.stringValue, false, out sound)) sound = InnerSystemSounds.Asterisk;
            return new AdsSoundAction(System.Guid.NewGuid().ToString(), action, null, sound);
        }
    }

    //Операции-визуализации
    public class AdsDrawShapeAction : AdsAction
    {
        [DisplayName("Символ")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public ChartingSymbols Symbol { get; set; }

        [DisplayName("Размер")]
        [Category("Параметры")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public SymbolsSize Size { get; set; }

        public AdsDrawShapeAction(string name, AvailableActions action, IEditorForm editor, ChartingSymbols symbol, SymbolsSize size)
            : base(name, action, editor)
        {
            Symbol = symbol;
            Size = size;
        }

        public override string ToString()
        {
            // Writes the description values of the symbol and size, the same values Parse compares
            // the arguments against.
            return string.Format("{0}({1}, {2})", ActionName, Symbol.GetEnumDescriptionAttribute().Value, Size.GetEnumDescriptionAttribute().Value);
        }

        /// <summary>
        /// Symbol and size are matched against the enum description values; returns null when fewer
        /// than two arguments are given or either text matches no member.
        /// </summary>
        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            AdsAction act = null;
            if (list.Count > 1)
            {
                ChartingSymbols? symbol = null;
                // A linear scan over every enum member; the first member whose description equals
                // the argument text wins.
                foreach (ChartingSymbols sym in System.Enum.GetValues(typeof(ChartingSymbols)))
                {
                    // The description value is cast to string, and the argument's parValue is
                    // turned into text before the comparison.
                    if ((string)sym.GetEnumDescriptionAttribute().Value == (list[0] as AdsFuncParameter).parValue.ToString())
                    {
                        symbol = sym; break;
                    }
                }

                // The size lookup runs only after a symbol is found, so an unknown symbol returns
                // null without checking the size.
                if (symbol != null)
                {
                    SymbolsSize? size = null;
                    foreach (SymbolsSize sz in System.Enum.GetValues(typeof(SymbolsSize)))
                    {
                        if ((string)sz.GetEnumDescriptionAttribute().Value == (list[1] as AdsFuncParameter).parValue.ToString())
                        {
                            size = sz; break;
                        }
                    }

                    // Extra arguments beyond the first two are ignored.
                    if (size != null)
                        act = new AdsDrawShapeAction(System.Guid.NewGuid().ToString(), action, null, (ChartingSymbols)symbol, (SymbolsSize)size);
                }
            }
            return act;
        }
    }

    /// <summary>
    /// Drawing action with no parameters; it has no ToString override, so its text comes from the
    /// base class.
    /// </summary>
    public class AdsDrawVertical : AdsAction
    {
        public AdsDrawVertical(string name, AvailableActions action, IEditorForm editor)
            : base(name, action, editor)
        {
        }

        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // Arguments are ignored and a new GUID name is made on every parse.
            return new AdsDrawVertical(System.Guid.NewGuid().ToString(), action, null);
        }
    }

    /// <summary>
    /// Same shape as AdsDrawVertical: no parameters and a GUID name.
    /// </summary>
    public class AdsDrawHorizontal : AdsAction
    {
        public AdsDrawHorizontal(string name, AvailableActions action, IEditorForm editor)
            : base(name, action, editor)
        {
        }

        public new static AdsAction Parse(AvailableActions action, List<IConditionable> list)
        {
            // Like the vertical line parser, this never returns null and ignores the argument
            // list.
            return new AdsDrawHorizontal(System.Guid.NewGuid().ToString(), action, null);
        }
    }
    #endregion
}
