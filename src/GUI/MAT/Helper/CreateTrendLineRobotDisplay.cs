/*
 * Models the parts from which a trend-line trading robot's script is assembled. TrendRobotLine
 * holds one chart line and, when constructed, generates a script variable declaration with a guard
 * that stops the robot if the indicator lacks data. MultiLinesPrimitive groups such lines under
 * one parent. A TrendRobotRule ties a line to a CrossType, which supplies the if-condition text,
 * and to a TrendRobotAction with an optional stop command, and renders both a code block and a
 * readable description. CreateTrendRobotData carries the timeframe, instrument id, chart image and
 * the line collections as read-only views.
 */
using Core;
using Core.Classes;
using GUI.Charting;
using GUI.MAT.Helper;

using MTS.Parameters;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA.Script;

using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using ChartEngines;

namespace GUI.MAT.Helper
{
    /// <summary>
    /// Wraps one AvailableActions value so it can be listed in controls; ToString returns the
    /// description attribute, so bound lists show that text rather than the enum name.
    /// </summary>
    public class TrendRobotAction
    {
        public AvailableActions AvailableActions { get; private set; }

        public string Name
        {
            get { return AvailableActions.DescriptionAttr(); }
        }

        public TrendRobotAction(AvailableActions availableActions)
        {
            this.AvailableActions = availableActions;
        }
        public bool CanAddStop
        {
            get
            {
                // A stop may be attached only to actions listed in MTS.SignalPoint.EnterActions;
                // every other action reports false.
                if (MTS.SignalPoint.EnterActions.Contains(AvailableActions))
                    return true;

                return false;
            }
        }
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Closed set of bar-versus-line tests: the nested subclasses are private, so the eight static
    /// instances are the only values, and each renders a script if-header for a given line
    /// variable.
    /// </summary>
    public abstract class CrossType
    {
        public static readonly CrossType CloseAbove = new CrossTypeCloseAbove();
        public static readonly CrossType CloseBelow = new CrossTypeCloseBelow();
        public static readonly CrossType LowAbove = new CrossTypeLowAbove();
        public static readonly CrossType HighBelow = new CrossTypeHighBelow();

        public static readonly CrossType CrossAbove = new CrossTypeCrossAbove();
        public static readonly CrossType CrossBelow = new CrossTypeCrossBelow();
        public static readonly CrossType HighAboveCloseBelow = new CrossTypeHighAboveCloseBelow();
        public static readonly CrossType LowBelowCloseAbove = new CrossTypeLowBelowCloseAbove();

        public abstract string Name { get; }

        public abstract string GetCondition(string varName);
        private class CrossTypeCloseAbove : CrossType
        {
            public override string Name
            {
                get { return "Close выше"; }
            }

            /// <summary>
            /// The first four tests compare the current bar's price with the line variable itself,
            /// without indexing it.
            /// </summary>
            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Close[0] > {0})", varName);
            }
        }

        private class CrossTypeCloseBelow : CrossType
        {
            public override string Name
            {
                get { return "Close ниже"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Close[0] < {0})", varName);
            }
        }

        private class CrossTypeLowAbove : CrossType
        {
            public override string Name
            {
                get { return "Low выше (бар выше)"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Low[0] > {0})", varName);
            }
        }

        private class CrossTypeHighBelow : CrossType
        {
            public override string Name
            {
                get { return "High ниже (бар ниже)"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.High[0] < {0})", varName);
            }
        }

        /// <summary>
        /// The crossing tests index the line variable like a series and compare the current bar [0]
        /// with the previous bar [1]; for trendLine5 this yields if (Input1.Close[0] &gt;
        /// trendLine5[0] &amp;&amp; Input1.Close[1] &lt; trendLine5[1]), which is true only when
        /// the close moved from below the line to above it.
        /// </summary>
        private class CrossTypeCrossAbove : CrossType
        {
            public override string Name
            {
                get { return "Пересекает вверх"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Close[0] > {0}[0] && Input1.Close[1] < {0}[1])", varName);
            }
        }

        private class CrossTypeCrossBelow : CrossType
        {
            public override string Name
            {
                get { return "Пересекает вниз"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Close[0] < {0}[0] && Input1.Close[1] > {0}[1])", varName);
            }
        }

        /// <summary>
        /// This test and the next one look at a single bar: its wick reaches past the line while
        /// its close stays on the other side.
        /// </summary>
        private class CrossTypeHighAboveCloseBelow : CrossType
        {
            public override string Name
            {
                get { return "High выше, Close ниже"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.High[0] > {0}[0] && Input1.Close[0] < {0}[0])", varName);
            }
        }

        private class CrossTypeLowBelowCloseAbove : CrossType
        {
            public override string Name
            {
                get { return "Low ниже, Close выше"; }
            }

            public override string GetCondition(string varName)
            {
                return string.Format("if (Input1.Low[0] < {0}[0] && Input1.Close[0] > {0}[0])", varName);
            }
        }

    }

    /// <summary>
    /// One rule is a line plus a crossing condition, an action and an optional stop. The
    /// constructor leaves CrossType, Action and StopCommand null, and both generator methods
    /// dereference CrossType and Action, so those two must be set first.
    /// </summary>
    public class TrendRobotRule
    {
        public CrossType CrossType { get; set; }
        public TrendRobotLine Line { get; set; }
        public TrendRobotAction Action { get; set; }
        public AdsAction StopCommand { get; set; }
        public bool AlreadySelected { get; set; }

        public string RuleName
        {
            // For a HorizontalLine with Id 3 this reads Правило (level3).
            get { return String.Format("Правило ({0})", Line.VarName); }
        }

        public TrendRobotRule(TrendRobotLine line)
        {
            CrossType = null;
            Line = line;
            Action = null;
            StopCommand = null;
        }

        /// <summary>
        /// Emits the if-header, a newline, then a braced block. Inside it, the action call is
        /// written as the enum member name followed by "();" only when the action is in
        /// SlippageActions. The stop command's ToString plus ";" follows when a stop is set. An
        /// action outside SlippageActions with no stop yields an empty block.
        /// </summary>
        internal string GetIfAndAction()
        {
            var result = new StringBuilder();
            result.AppendFormat(CrossType.GetCondition(Line.VarName));
            result.Append(Environment.NewLine);
            result.AppendLine("{");
            if (MTS.SignalPoint.SlippageActions.Contains(Action.AvailableActions))
            {
                result.Append("    ");
                result.AppendLine(String.Format("{0}();", Action.AvailableActions));
            }
            if (StopCommand != null)
            {
                result.Append("    ");
                result.Append(StopCommand.ToString());
                result.AppendLine(";");
            }
            result.AppendLine("}");
            return result.ToString();
        }


        internal string GetComment()
        {
            var result = new StringBuilder();
            // The crossing labels get a word for price inserted before them so the sentence reads
            // naturally; the other labels are used unchanged.
            result.AppendFormat("  Если {0} {1}", CrossType.Name.Replace("Пересекает", "Цена пересекает"), Line.FullName);
            // Only Fibonacci lines append their Level in parentheses, because one Fibonacci object
            // yields several lines that differ by level.
            if (Line.Type == "Fibonacci")
                result.AppendFormat(" ({0})", Line.Level);
            result.Append(Environment.NewLine);
            result.AppendLine(string.Format("    {0},", Action.AvailableActions.DescriptionAttr()));
            if (StopCommand != null)
            {
                // The stop text is made readable by stripping the action's own name and replacing
                // the SignalPriceType.<member> code with that member's description.
                var param = StopCommand.ToString();
                param = param.Replace(StopCommand.Action.ToString(), string.Empty);
                string code = string.Format("{0}.{1}", typeof(SignalPriceType).Name, ((IStopAction)StopCommand).SPriceType);
                param = param.Replace(code, ((IStopAction)StopCommand).SPriceType.DescriptionAttr());
                param = param.Replace(StopCommand.Action.ToString(), string.Empty);

                result.AppendLine(string.Format("    Выставить {0} с параметрами {1}", StopCommand.Action.DescriptionAttr(), param));
            }
            return result.ToString();
        }
    }

    /// <summary>
    /// Snapshot handed to the robot builder. The constructor throws NullReferenceException if any
    /// list is null, and the read-only collections wrap the caller's lists, so later changes to
    /// those lists show through.
    /// </summary>
    public class CreateTrendRobotData
    {
        public int Timeframe { get; private set; }
        public int Idfi { get; private set; }
        public System.Drawing.Bitmap Bitmap { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<TrendRobotLine> Lines { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<TrendRobotLine> Trends { get; private set; }
        public System.Collections.ObjectModel.ReadOnlyCollection<MultiLinesPrimitive> Fibos { get; private set; }
        public static string  RobotName => "TrendLineRobot";

        public CreateTrendRobotData(int tf, int idfi, Bitmap bitmap, List<TrendRobotLine> lines, List<TrendRobotLine> trends, 
            List<MultiLinesPrimitive> fibos)
        {
            this.Timeframe = tf;
            this.Idfi = idfi;
            this.Bitmap = bitmap;
            this.Lines = lines.AsReadOnly();
            this.Trends = trends.AsReadOnly();
            this.Fibos = fibos.AsReadOnly();
        }

    }

    /// <summary>
    /// Groups lines, such as the levels of one Fibonacci object, under one parent. It cannot be
    /// selected and never reports a click hit, so picking works on its child lines only.
    /// </summary>
    public class MultiLinesPrimitive : IParentChild
    {
        private List<TrendRobotLine> lines = new List<TrendRobotLine>();

        public MultiLinesPrimitive(int id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public int Id
        {
            get; private set;
        }

        public int ParentId
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public string FullName
        {
            get; private set;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<TrendRobotLine> Lines
        {
            get
            {
                // Each read wraps the private list in a new read-only view; lines can be added
                // only through AddLine.
                return lines.AsReadOnly();
            }
        }

        public bool CanSelect
        {
            get
            {
                return false;
            }
        }


        public void AddLine(TrendRobotLine line)
        {
            lines.Add(line);
        }


        public bool ClickContains(int x, int y)
        {
            return false;
        }
    }

    /// <summary>
    /// One chart line. K and B define y = K*x + B, which ClickContains uses for hit testing; Level
    /// is shown in rule descriptions for Fibonacci lines.
    /// </summary>
    public class TrendRobotLine : IParentChild
    {
        public System.Drawing.Point From;
        public System.Drawing.Point To;
        public decimal Level;
        public decimal K;
        public decimal B;

        public TrendRobotLine(int id, string name, string type, string chartIndicator, string code, int parentId = 0, string fullName = null)
        {
            this.Id = id;
            this.Name = name;
            this.Type = type;
            this.ChartIndicator = chartIndicator;
            this.ParentId = parentId;
            // FullName falls back to Name when no full name is given.
            this.FullName = fullName ?? Name;

            // Reading VarName here means an unsupported Type throws NotSupportedException from the
            // constructor. The generated code declares the variable from the supplied expression;
            // if its first value is NaN, it shows a message naming the variable and calls Stop().
            StringBuilder sb = new StringBuilder(string.Format("var {0} = {1}", VarName, code));
            sb.Append(Environment.NewLine);
            sb.AppendLine(String.Format("if(double.IsNaN({0}[0]))", VarName));
            sb.AppendLine(@"{");
            sb.AppendLine(String.Format(@"   ShowMessage(""Для расчета индикатора {0} не хватает данных."");", VarName));
            sb.AppendLine(String.Format(@"   Stop();", VarName));
            sb.AppendLine(@"}");

            this.Code = sb.ToString();
        }

        public string VarName
        {
            get
            {
                // The prefix depends on Type, and Ray and Trend share trendLine, so a Ray and a
                // Trend with the same Id would get the same variable name.
                switch (Type)
                {
                    case "HorizontalLine":
                        return string.Format("level{0}", Id);
                    case "Ray":
                    case "Trend":
                        return string.Format("trendLine{0}", Id);
                    case "Fibonacci":
                        return string.Format("fibo{0}", Id);
                    default:
                        throw new NotSupportedException(Type);
                }
            }
        }

        public int Id
        {
            get; private set;
        }

        public string Name
        {
            get; private set;
        }

        public string Type
        {
            get; private set;
        }

        public string ChartIndicator
        {
            get; private set;
        }

        public string Code
        {
            get; private set;
        }

        public int ParentId
        {
            get; private set;
        }

        public string FullName
        {
            get; private set;
        }

        public bool CanSelect
        {
            get
            {
                return true;
            }
        }

        public override string ToString()
        {
            return FullName;
        }
        public bool ClickContains(int x, int y)
        {
            // Example: K = 0 and B = -100 give yExpected = -100, which passes the sign check; a
            // click at y = 103 gives |round(103 - 100)| = 3 <= 4, so it hits. A click at y = 106
            // misses.
            var yExpected = K * x + B;
            if ((K != 0 && yExpected > 0) || (K == 0 && yExpected < 0))
                return false;

            return Math.Abs(Math.Round(y - Math.Abs(yExpected), 0)) <= 4;
        }
    }

}
