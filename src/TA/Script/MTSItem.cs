
/*
 * Wraps a trading-strategy script, tracking its inputs, parameters, if-then actions, long and
 * short limits, and a checksum-based lock. ParseFromString reads the description, group, name,
 * closed-bar flag and limit settings from the source text. The limit getters prefer the compiled
 * Binary and fall back to the stored fields. Parameters and inputs are keyed by name: adding one
 * with an existing name replaces it, and removal is skipped while the item is still in use.
 * IsBlocked compares a checksum embedded in the source with one generated from the code starting
 * at "function Initialize", and caches the result until the source is reset.
 */
namespace TA.Script
{

    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Linq;
    using System.Windows.Forms;
    using SELRABEX.Common.Helpers;
    using SELRABEX.Common.DataStructures;
    using Core.Extensions;

    public partial class MTSItem : ScriptItem
    {
        /// <summary>
        /// Prefix placed before the hex-encoded strategy name to form a class name;
        /// GetStrategyStrategyName strips it again.
        /// </summary>
        public static string StrategyClassNamePrefix = "_script_";

        public FinInstrumentEntity TradingSecurity;
        public WorkingModes WorkingMode;

        public string StrategyName
        {
            get { return Name; }
        }
        public string StrategyID
        {
            get { return Name; }
        }
        public MTSItem Strategy
        {
            get { return this; }
        }

        /// <summary>
        /// Both constructors set this to ByPercent; ParseFromString may override it.
        /// </summary>
        public LimitsControl FixedLimitType;

        protected int _LongLimit;
        public int LongLimit
        {
            get
            {
                return GetLongLimit();
            }
            set
            {
                SetLongLimit(value);
            }
        }
        /// <summary>
        /// With a binary present, its "LongLimit" property is read, with the stored field passed as
        /// the second argument. The setter only writes the field and never touches Binary.
        /// </summary>
        private int GetLongLimit()
        {
            if (Binary != null)
                return Binary.GetPropVal<int>("LongLimit", _LongLimit);
            return _LongLimit;
        }
        protected void SetLongLimit(int value)
        {
            _LongLimit = value;
        }

        protected int _ShortLimit;
        public int ShortLimit
        {
            get
            {
                return GetShortLimit();
            }
            set
            {
                SetShortLimit(value);
            }
        }
        /// <summary>
        /// Same fallback scheme as GetLongLimit, using the "ShortLimit" property.
        /// </summary>
        private int GetShortLimit()
        {
            if (Binary != null)
                return Binary.GetPropVal<int>("ShortLimit", _ShortLimit);
            return _ShortLimit;
        }
        private void SetShortLimit(int value)
        {
            _ShortLimit = value;
        }


        public List<AdsInput> Inputs = new List<AdsInput>();
        protected List<AdsFuncParameter> Parameters = new List<AdsFuncParameter>();
        public Dictionary<string, AdsIfThenAction> Actions = new Dictionary<string, AdsIfThenAction>();

        public bool UseClosedBar = true;



        public ParameterIsChanging ParameterChanging;

        private int indexOfParameters = 1;
        private int indexOfInputs = 1;

        public MTSItem(string name, string source, TorlafenScript binary, ScriptCategory category, GetValueEditorHandler getValueEditor, GetValueEditorValueHandler getValueEditorValue, IScriptLibrary library)
            : base(name, source, binary, category, library)
        {
            this.GetValueEditor = getValueEditor;
            this.GetValueEditorValue = getValueEditorValue;
            this.FixedLimitType = LimitsControl.ByPercent;
        }

        public MTSItem(TorlafenScript script, GetValueEditorHandler getValueEditor, GetValueEditorValueHandler getValueEditorValue, IScriptLibrary library)
            : base(script.Name, script.Source, script, ScriptCategory.scMyMTS, library)
        {
            this.GetValueEditor = getValueEditor;
            this.GetValueEditorValue = getValueEditorValue;
            this.FixedLimitType = LimitsControl.ByPercent;
        }

        /// <summary>
        /// Each character becomes two UTF-16 little-endian bytes written as uppercase hex, so the
        /// result contains only hex digits after the prefix. Example: "A" gives bytes 41 00, so the
        /// result is "_script_4100".
        /// </summary>
        public static string GetStrategyClassName(string name)
        {
            StringBuilder sb = new StringBuilder(StrategyClassNamePrefix);
            foreach (byte b in Encoding.Unicode.GetBytes(name))
                sb.AppendFormat("{0:X2}", b);
            return sb.ToString();
        }
        /// <summary>
        /// Reverses GetStrategyClassName. Names without the prefix come back unchanged. Example:
        /// "_script_4100" gives "4100", then bytes [0x41, 0x00], then "A". If decoding throws, the
        /// error is logged and the prefix-stripped text is returned undecoded.
        /// </summary>
        public static string GetStrategyStrategyName(string className)
        {
            string name = className;
            if (className.Contains(StrategyClassNamePrefix))
            {
                name = className.Replace(StrategyClassNamePrefix, "");
                try
                {
                    // Takes indices 0, 2, 4 and so on, reading two hex digits at each. With an
                    // odd-length string the last Substring throws, and the catch below handles it.
                    byte[] val = Enumerable.Range(0, name.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(name.Substring(x, 2), 16)).ToArray();
                    name = Encoding.Unicode.GetString(val);
                }
                catch (Exception x)
                {
                    LogFileManager.AddError("GetStrategyStrategyName", x, "error");
                }
            }
            return name;
        }

        /// <summary>
        /// Null means the lock state has not been computed for the current source.
        /// </summary>
        private bool? _isBlocked = null;
        public bool IsBlocked
        {
            get
            {
                if (_isBlocked != null)
                    return _isBlocked.Value;

                if (string.IsNullOrEmpty(Source))
                    return false;

                // The stored checksum is the text between the hash marker and the next CRLF;
                // without one the script is never blocked.
                string checksum = ScriptAnalyzer.ExtractBlock(Source, ScriptAnalyzer.GetHashCodeString(), "\r\n");
                if (string.IsNullOrEmpty(checksum))
                    return false;

                int inx = Source.IndexOf("function Initialize");
                if (inx < 0)
                    return false;

                // The checksum is computed over everything from the first "function Initialize" to
                // the end of the source.
                string codeInit = Source.Substring(inx);
                if (string.IsNullOrEmpty(codeInit))
                    return false;

                StringBuilder createdChecksum = new StringBuilder();
                ScriptsManager.GenerateCodeChecksum(new StringBuilder(codeInit), createdChecksum);

                // Blocked only when the regenerated checksum equals the embedded one. Any edit to
                // the initializer code therefore unlocks it on the next computation.
                _isBlocked = createdChecksum.ToString() == checksum;
                return _isBlocked.Value;
            }
            // Setting true is ignored. Setting false strips the marker, the checksum and the CRLF
            // from the source, so the next read finds no checksum and returns false.
            set
            {
                if (value)
                    return;

                _isBlocked = null;
                string checksum = ScriptAnalyzer.ExtractBlock(Source, ScriptAnalyzer.GetHashCodeString(), "\r\n");
                if (string.IsNullOrEmpty(checksum))
                    return;

                Source = Source.Replace(ScriptAnalyzer.GetHashCodeString() + checksum + "\r\n", "");
            }
        }

        protected override void SetSource(string value)
        {
            // Clears the cache so IsBlocked is recomputed for the new source.
            _isBlocked = null;
            base.SetSource(value);
        }
        public override void ParseFromString(string source)
        {
            // Parse errors in err are ignored, so any value that fails to extract or parse leaves
            // its field alone. UseClosedBar is the exception, covered below.
            _isBlocked = null;
            string err = "";
            string desc = ScriptAnalyzer.ExtractBlock(source, "/**", "**/");
            Description = ScriptAnalyzer.ExtractDescriptionBlock(desc);
            Group = ScriptAnalyzer.ExtractBlock(desc, "Algorithm = ", ";");
            _name = ScriptAnalyzer.ExtractInitializationValue(source, "StrategyName", out err);

            string res = ScriptAnalyzer.ExtractInitializationValue(source, "UseClosedBar", out err);
            // On failure TryParse writes false, so a missing or unparsable UseClosedBar value
            // turns the flag off rather than keeping true.
            bool.TryParse(res, out UseClosedBar);

            string defSec = ScriptAnalyzer.ExtractInitializationValue(source, "DefaultSecurity", out err);

            string longLimit = ScriptAnalyzer.ExtractInitializationValue(source, "LongLimit", out err);
            int iVal = 0;
            // Only a value that parses as an int replaces the current limit, which goes through
            // the setter into the stored field.
            if (int.TryParse(longLimit, out iVal))
                LongLimit = iVal;
            string shortLimit = ScriptAnalyzer.ExtractInitializationValue(source, "ShortLimit", out err);
            if (int.TryParse(shortLimit, out iVal))
                ShortLimit = iVal;

            string FLT = ScriptAnalyzer.ExtractInitializationValue(source, "FixedLimitType", out err);
            int iFLT = (int)FixedLimitType;
            // Numeric text is cast directly, and the cast accepts any integer. Otherwise the text
            // is looked up by enum name through GetEnumValueByText.
            if (int.TryParse(FLT, out iFLT))
                FixedLimitType = (LimitsControl)iFLT;
            else
                FixedLimitType = (LimitsControl)FixedLimitType.GetEnumValueByText(FLT);

        }

        /// <summary>
        /// Returns a new list of exact type matches in input order; an empty list when none match.
        /// </summary>
        public List<AdsInput> GetInputsByType(DataPointsEnum type)
        {
            List<AdsInput> res = new List<AdsInput>();
            foreach (AdsInput inp in Inputs)
            {
                if (inp.Type == type)
                    res.Add(inp);
            }
            return res;
        }
        /// <summary>
        /// A dpPrice request is answered by the first dpBarData input with ".Close" appended, e.g.
        /// "Input1.Close". Other types return the first input whose type matches exactly. Returns
        /// "" when none match.
        /// </summary>
        public string GetFirstInputNameByType(DataPointsEnum type)
        {
            string res = "";
            DataPointsEnum dpe = type;
            if (type == DataPointsEnum.dpPrice)
                dpe = DataPointsEnum.dpBarData;
            foreach (AdsInput inp in Inputs)
            {
                if (inp.Type == dpe)
                {
                    if (type == DataPointsEnum.dpPrice)
                    {
                        if (dpe == DataPointsEnum.dpBarData)
                            res = inp.Name + ".Close";
                        else
                            res = inp.Name;
                    }
                    else
                        res = inp.Name;
                    break;
                }
            }
            return res;
        }

        #region Parameters
        /// <summary>
        /// The counter is incremented before each probe, so starting at 1 the first candidate is
        /// "P2". Names already taken are skipped, e.g. if P2 exists the result is P3. The counter
        /// never goes down, so names freed by removal are not reused.
        /// </summary>
        public string GetNewName4Parameter()
        {
            while (GetParameter("P" + (++indexOfParameters).ToString()) != null)
            {
            }
            return "P" + indexOfParameters.ToString();
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers' changes affect this item.
        /// </summary>
        public List<AdsFuncParameter> GetParameters()
        {
            return Parameters;
        }
        public AdsFuncParameter GetParameter(string name)
        {
            AdsFuncParameter res = null;
            foreach (AdsFuncParameter par in Parameters)
            {
                if (par.parName == name)
                {
                    res = par;
                    break;
                }
            }
            return res;
        }
        public void AddParameter(AdsFuncParameter parameter)
        {
            // Subscribes before the duplicate check, so a replacing parameter is wired the same
            // way as a new one. Matching uses _Name, while GetParameter matches on parName.
            parameter.Changing += new ParameterIsChanging(parameter_Changing);
            int index = -1;
            for (int i = 0; i < Parameters.Count; i++)
                if (Parameters[i]._Name == parameter._Name)
                {
                    index = i;
                    break;
                }
            if (index < 0)
                Parameters.Add(parameter);
            else
                Parameters[index] = parameter;
        }
        public void ClearParameters()
        {
            Parameters.Clear();
        }

        void parameter_Changing(AdsFuncParameter sender, string newName, Nullable<enumAllowedTypes> newType, out bool canceled)
        {
            // With no ParameterChanging subscriber, every change is allowed.
            canceled = false;
            if (ParameterChanging != null)
                ParameterChanging(sender, newName, newType, out canceled);
        }

        /// <summary>
        /// Checks both sides of every condition row in every action and stops at the first
        /// reference found. When nothing matches, type holds whatever the last check wrote, or null
        /// if there were no conditions.
        /// </summary>
        public bool IsVariableInUse(AdsFuncParameter param, out Type type)
        {
            bool res = false;
            type = null;

            foreach (KeyValuePair<string, AdsIfThenAction> pair in Actions)
            {
                AdsIfThenAction action = pair.Value;
                for (int i = 0; i < action.Conditions.Rows.Count; i++)
                {
                    AdsIF iff = action.GetCondition(i);
                    if (iff.LeftPart.ContainsVariable(param, out type) || iff.RightPart.ContainsVariable(param, out type))
                        return true;
                }
            }
            return res;
        }
        /// <summary>
        /// A parameter still referenced by a condition is silently kept.
        /// </summary>
        public void RemoveParameter(AdsFuncParameter pr)
        {
            Type type;
            if (!IsVariableInUse(pr, out type))
                Parameters.Remove(pr);
        }
        #endregion Parameters

        #region Inputs
        public void AddInput(AdsInput input)
        {
            input.Changing += new InputIsChanging(input_Changing);
            int index = -1;
            for (int i = 0; i < Inputs.Count; i++)
                if (Inputs[i].Name == input.Name)
                {
                    index = i;
                    break;
                }
            if (index < 0)
                Inputs.Add(input);
            else
                Inputs[index] = input;
        }

        void input_Changing(AdsInput sender, string newName, Nullable<DataPointsEnum> newType, out bool canceled)
        {
            // Every input change is allowed.
            canceled = false;
        }

        /// <summary>
        /// Same numbering scheme as GetNewName4Parameter, so the first candidate is "Input2".
        /// </summary>
        public string GetNewName4Input()
        {
            while (GetInput("Input" + (++indexOfInputs).ToString()) != null)
            {
            }
            return "Input" + indexOfInputs.ToString();
        }
        private AdsInput GetInput(string name)
        {
            AdsInput res = null;
            foreach (AdsInput inp in Inputs)
            {
                if (inp.Name == name)
                {
                    res = inp;
                    break;
                }
            }
            return res;
        }
        /// <summary>
        /// Removal is skipped when IsInputInUse reports the input as used.
        /// </summary>
        public void RemoveInput(AdsInput inp)
        {
            DataPointsEnum dpe;
            if (!IsInputInUse(inp, out dpe))
                Inputs.Remove(inp);
        }
        #endregion Inputs

        #region Actions
        /// <summary>
        /// Adds the action or overwrites an existing one with the same name.
        /// </summary>
        public void AddAction(string name, AdsIfThenAction action)
        {
            if (!Actions.ContainsKey(name))
                Actions.Add(name, action);
            else
                Actions[name] = action;
        }

        #endregion Actions

        /// <summary>
        /// The lists, the dictionary and the handler are shared by reference, so later edits
        /// through either item show up in both. The limits are read through their getters, so a
        /// value coming from the source's binary is stored into this item's fields. The lock cache
        /// and WasPrepared are not copied.
        /// </summary>
        public void Copy(MTSItem item)
        {
            Inputs = item.Inputs;
            Parameters = item.Parameters;
            Actions = item.Actions;
            UseClosedBar = item.UseClosedBar;
            TradingSecurity = item.TradingSecurity;
            WorkingMode = item.WorkingMode;
            indexOfParameters = item.indexOfParameters;
            indexOfInputs = item.indexOfInputs;
            FixedLimitType = item.FixedLimitType;
            LongLimit = item.LongLimit;
            ShortLimit = item.ShortLimit;
            ParameterChanging = item.ParameterChanging;
        }

        protected bool WasPrepared = false;
        /// <summary>
        /// The flag is set only after DoInitialize returns, so a throwing initializer is retried on
        /// the next call. Without a binary nothing runs and the flag stays false.
        /// </summary>
        public void Prepare()
        {
            var bin = Binary;
            if (bin != null && !WasPrepared)
            {
                bin.DoInitialize();
                WasPrepared = true;
            }
        }

    }
}
