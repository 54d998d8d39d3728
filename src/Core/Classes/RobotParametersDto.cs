/*
 * BaseDto pairs an id with a name. RobotParametersDto holds a robot's algorithm, inputs and test
 * settings and moves to and from JSON with Newtonsoft. Properties marked JsonIgnore, which read
 * the attached ReadyRobotEntity or derive from the inputs, stay out of the JSON. Building from an
 * entity parses the entity's stored JSON and then takes OriginalId from the entity itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using SELRABEX.Common.DataStructures;
using Newtonsoft.Json;

namespace Core.Classes
{
    /// <summary>
    /// The default constructor sets Name to an empty string, and ToString returns Name.
    /// </summary>
    public class BaseDto
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public BaseDto()
        {
            Name = string.Empty;
        }

        public BaseDto(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class RobotParametersDto
    {
        /// <summary>
        /// Set only by the flag constructor, which leaves ReadyRobotEntity and Inputs null.
        /// </summary>
        private readonly bool empty;
        private string marketBoardName;

        public RobotParametersDto(bool empty)
        {
            this.empty = empty;
        }

        /// <summary>
        /// Starts with a new entity and an empty input list so the input-based getters work. JSON
        /// deserialization also goes through this constructor.
        /// </summary>
        public RobotParametersDto()
        {
            ReadyRobotEntity = new ReadyRobotEntity();
            Inputs = new List<RobotInputDto>();
        }

        /// <summary>
        /// Expects the entity's stored JSON to parse, because Deserialize returns null on failure
        /// and the copy would then throw.
        /// </summary>
        public RobotParametersDto(ReadyRobotEntity testResultEntity)
        {
            ReadyRobotEntity = testResultEntity;
            var dto = Deserialize(testResultEntity.RobotParametersDtoString);
            AlgorithmName = dto.AlgorithmName;
            AlgorithmHash = dto.AlgorithmHash;
            Inputs = dto.Inputs;
            Parameters = dto.Parameters;
            DateStart = dto.DateStart;
            DateEnd = dto.DateEnd;
            TestDateStart = dto.TestDateStart;
            TestDateEnd = dto.TestDateEnd;
            LongLimit = dto.LongLimit;
            ShortLimit = dto.ShortLimit;
            Commission = dto.Commission;
            CommissionType = dto.CommissionType;
            RepoCommission = dto.RepoCommission;
            StartCapital = dto.StartCapital;
            OriginalId = testResultEntity.OriginalId;
        }

        /// <summary>
        /// Excluded from JSON, so it exists only on objects built from an entity.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public int OriginalId { get; private set; }

        /// <summary>
        /// These results read the attached entity and return 0, or null for EquityDbl, when there
        /// is none.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public double Profit => ReadyRobotEntity == null ? 0 : ReadyRobotEntity.YieldPercent;

        [Browsable(false)]
        [JsonIgnore]
        public double MaxDrawDown => ReadyRobotEntity == null ? 0 : ReadyRobotEntity.MaxDrawDown;

        [Browsable(false)]
        [JsonIgnore]
        public double TorlafenSigma => ReadyRobotEntity == null ? 0 : ReadyRobotEntity.TorlafenSigma;

        [Browsable(false)]
        [JsonIgnore]
        public double[] EquityDbl => ReadyRobotEntity == null ? null : ReadyRobotEntity.EquityDbl;

        [Browsable(false)]
        [JsonIgnore]
        public ReadyRobotEntity ReadyRobotEntity { get; private set; }

        [Category("Алгоритм")]
        [DisplayName("Алгоритм")]
        public string AlgorithmName { get; set; }

        [Browsable(false)]
        public string AlgorithmHash { get; set; }

        [Category("Алгоритм")]
        [DisplayName("Параметры")]
        public string Parameters { get; set; }

        [Browsable(false)]
        public List<RobotInputDto> Inputs { get; set; }

        [Category("Параметры")]
        [DisplayName("Интервал нач.")]
        public DateTime DateStart { get; set; }

        [Category("Параметры")]
        [DisplayName("Интервал оконч.")]
        public DateTime DateEnd { get; set; }

        [Browsable(false)]
        public DateTime TestDateStart { get; set; }

        [Browsable(false)]
        public DateTime TestDateEnd { get; set; }

        [Category("Параметры")]
        [DisplayName("Макс. лонг")]
        public int LongLimit { get; set; }

        [Category("Параметры")]
        [DisplayName("Макс. шорт")]
        public int ShortLimit { get; set; }

        [Category("Параметры")]
        [DisplayName("Нач. капитал")]
        public int StartCapital { get; set; }

        [Category("Параметры")]
        [DisplayName("Комиссия")]
        public double Commission { get; set; }

        [Category("Параметры")]
        [DisplayName("Тип комиссии")]
        public int CommissionType { get; set; }

        [Category("Параметры")]
        [DisplayName("Комиссия РЕПО")]
        public double RepoCommission { get; set; }

        [Category("Ряды")]
        [DisplayName("Input1")]
        [JsonIgnore]
        public string InputsNames => Inputs == null || Inputs.Count != 1 ?
            "" : string.Format("{0} ({1})", Inputs[0].FinInstrument.Name, Inputs[0].TimeFrame.Name);

        [Category("Параметры")]
        [DisplayName("Торговый ряд")]
        [JsonIgnore]
        public string TradingInputStr
        {
            get
            {
                // The first input is treated as the trading series, and Inputs must not be null.
                var item = Inputs.FirstOrDefault();

                if (item == null)
                    return string.Empty;

                return string.Format("{0} ({1})", item.FinInstrument.Name, item.TimeFrame.Name);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public BaseDto TradingInputTF
        {
            get
            {
                var item = Inputs.FirstOrDefault();

                return item?.TimeFrame;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public int TradingInputIdFi
        {
            get
            {
                var item = Inputs.FirstOrDefault();

                // Returns 0 when there are no inputs.
                return item?.FinInstrument.Id ?? 0;
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public string MarketBoardName
        {
            get
            {
                // The fetched name is cached in a private field once it is non-blank; a blank
                // result is fetched again on the next read.
                if (!string.IsNullOrWhiteSpace(marketBoardName))
                    return marketBoardName;
                var idFi = TradingInputIdFi;
                // Without an instrument id nothing is fetched, and the current cached value,
                // possibly null, is returned.
                if (idFi <= 0)
                    return marketBoardName;
                marketBoardName = ReadyRobotManager.Instance.GetMarketBoardName(idFi);
                return marketBoardName;
            }
        }

        /// <summary>
        /// Parses text of the form "name=value;name=value". For example, "a=1,5;b=2" gives a=1.5
        /// and b=2, because commas become dots before invariant-culture parsing. Each entry must
        /// contain '=', and a repeated name throws in ToDictionary.
        /// </summary>
        public Dictionary<string, double> GetParametersDic()
        {
            var dic = new Dictionary<string, double>();
            if (string.IsNullOrWhiteSpace(Parameters))
                return dic;

            dic = Parameters.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(value => value.Split(new[] { '=' })).ToDictionary(
                    pair => pair[0], pair => double.Parse(pair[1].Replace(',', '.'), CultureInfo.InvariantCulture));

            return dic;
        }

        /// <summary>
        /// Returns null for any failure, including invalid or null JSON.
        /// </summary>
        public static RobotParametersDto Deserialize(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<RobotParametersDto>(json);
            }
            catch
            {
                return null;
            }
        }

        public string SerializeJson()
        {
            // Includes every public property not marked JsonIgnore. Browsable(false) has no effect
            // here, so AlgorithmHash, Inputs and the test dates are written too.
            return JsonConvert.SerializeObject(this);
        }

        public RobotParametersDto Clone()
        {
            // Deep copy by a JSON round trip. JsonIgnore data is not carried over, so the copy
            // gets a new entity, an OriginalId of 0 and no cached board name.
            var json = SerializeJson();
            return Deserialize(json);
        }
    }
}
