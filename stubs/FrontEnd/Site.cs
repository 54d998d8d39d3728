// Stand-in for the broker's trading front end (not available): the site's strategy scripts and the
// ready robots rated on the market's own minute bars.
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Classes;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA.Script;

namespace FrontEnd
{
    public sealed partial class Market
    {
        private const string SiteStrategy = "Momentum";
        private const int SitePeriod = 10;
        private const int SiteCapital = 100000;
        // a lot of SBER and GAZP (the robot's limits and orders are whole lots)
        private const int SiteLimit = 10;

        /// <summary>
        /// Long (up to the limit) while the close is above the close Period bars before, flat below it.
        /// </summary>
        private static readonly string SiteScript =
            "/**\nОписание: Моментум: в лонге, пока цена выше цены Period баров назад\n**/\n" +
            "function Initialize()\n{\n\tStrategyName = \"" + SiteStrategy + "\";\n\tAddInput(\"Input1\", Inputs.Candle, 1);\n" +
            "\tAddParameter(\"Period\", " + SitePeriod + ", 1);\n\tLongLimit = " + SiteLimit + ";\n\tShortLimit = 0;\n}\n" +
            "function OnUpdate()\n{\n\tif (CurrentPosition() == 0 && Close(0) > Close((int)Period))\n\t\tEnterLong();\n" +
            "\telse if (CurrentPosition() > 0 && Close(0) < Close((int)Period))\n\t\tCloseLong();\n}\n";

        private static TorlafenScriptEntity SiteScriptEntity()
        {
            return new TorlafenScriptEntity
            {
                Id = 1, Name = SiteStrategy, ShortName = SiteStrategy, Author = "site", Type = "Strategy", ObjectType = "Strategies",
                Hash = ScriptCompiler.GetHashString(SiteScript), Script = SiteScript, ScriptLastUpdate = DateTime.Today, IndicatorIds = new List<int>(), Version = 1,
            };
        }

        /// <summary>
        /// The site's strategy on each instrument's minute bars: its equity (a lot a deal, from the
        /// start capital), yield, largest drawdown and deals.
        /// </summary>
        private IEnumerable<ReadyRobotEntity> ReadyRobots()
        {
            foreach (var instrument in _instruments.Values)
            {
                var closes = instrument.Bars.Select(b => b.Close).ToList();
                double money = SiteCapital, entry = 0, peak = SiteCapital, drawDown = 0;
                var held = false;
                var deals = 0;
                var equity = new List<double>();
                for (var i = SitePeriod; i < closes.Count; i++)
                {
                    if (!held && closes[i] > closes[i - SitePeriod])
                    {
                        held = true;
                        entry = closes[i];
                    }
                    else if (held && closes[i] < closes[i - SitePeriod])
                    {
                        held = false;
                        money += (closes[i] - entry) * instrument.Lot;
                        deals++;
                    }
                    var value = money + (held ? (closes[i] - entry) * instrument.Lot : 0);
                    peak = Math.Max(peak, value);
                    drawDown = Math.Max(drawDown, peak - value);
                    equity.Add(value);
                }
                var step = Math.Max(1, equity.Count / 50);
                var dto = new RobotParametersDto
                {
                    AlgorithmName = SiteStrategy, AlgorithmHash = ScriptCompiler.GetHashString(SiteScript), Parameters = "Period=" + SitePeriod,
                    Inputs = new List<RobotInputDto> { new RobotInputDto { Name = "Input1", FinInstrument = new BaseDto(instrument.IdFi, instrument.Symbol), TimeFrame = new BaseDto(1, "1 мин") } },
                    DateStart = instrument.Bars.First().DateTime.Date, DateEnd = DateTime.Today, TestDateStart = instrument.Bars.First().DateTime.Date, TestDateEnd = DateTime.Today,
                    LongLimit = SiteLimit, ShortLimit = 0, StartCapital = SiteCapital,
                };
                var last = equity.Count > 0 ? equity[equity.Count - 1] : SiteCapital;
                yield return new ReadyRobotEntity
                {
                    Id = instrument.IdFi, OriginalId = instrument.IdFi, RobotParametersDtoString = dto.SerializeJson(), ForTerminal = true, Version = 1,
                    YieldPercent = (last - SiteCapital) / SiteCapital * 100, MaxDrawDown = drawDown, TorlafenSigma = drawDown > 0 ? (last - SiteCapital) / drawDown : 0, DealsCount = deals,
                    EquityString = string.Join(";", equity.Where((v, i) => i % step == 0).Select(v => Math.Round(v).ToString())),
                };
            }
        }
    }
}
