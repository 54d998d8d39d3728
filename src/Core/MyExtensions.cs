/*
 * Static extension helpers used across the core. They read certificate subjects and algorithm
 * names, map between the three numeric and enum forms of a chart timeframe, and coalesce, format
 * or join collections. They also merge per-day chart archive entries and build SoftwareInfo from
 * XML, with small predicates for doubles, orders and requests. The only shared state is the
 * read-only timeframe name table. The one ordered flow is that MergeInDays sorts entries and then
 * repeatedly calls Merge, which in turn uses AppendCandles.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.DataAggregation;


namespace Core
{
    public static class MyExtensions
    {

        public static string CommonName(this X500DistinguishedName name)
        {
            // Takes the first comma-separated part that starts with "CN=" and strips those three
            // characters, so "CN=Test, O=Org" gives "Test". A subject with no CN part makes First
            // throw InvalidOperationException.
            return name.Name
                .Split(',')
                .Select(item => item.Trim())
                .Where(item => item.StartsWith("CN="))
                .Select(item => item.Substring(3))
                .First();
        }

        public static string AlgorithmFriendlyName(this X509Certificate2 cert)
        {
            // Any algorithm whose friendly name contains this Cyrillic marker is reported as
            // "GOST". Every other algorithm returns the friendly name unchanged.
            if (cert.PublicKey.Oid.FriendlyName.Contains("ГОСТ"))
            {
                return "GOST";
            }

            return cert.PublicKey.Oid.FriendlyName;
        }
        public static IEnumerable<TItem> EmptyIfNull<TItem>(this IEnumerable<TItem> s)
        {
            // A non-null sequence comes back as the same instance, so a caller can enumerate the
            // result without a null check.
            return s ?? new TItem[0];
        }

        public static IList<TItem> EmptyIfNull<TItem>(this IList<TItem> s)
        {
            // The substitute is an array, which is fixed-size as an IList, so calling Add on the
            // returned empty list throws NotSupportedException.
            return s ?? new TItem[0];
        }

        public static List<TItem> EmptyIfNull<TItem>(this List<TItem> s)
        {
            return s ?? new List<TItem>();
        }

        public static void Remove<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue removed;
            // The removed value is discarded, and an absent key is a silent no-op.
            dictionary.TryRemove(key, out removed);
        }

        public static ISet<TItem> ToSet<TItem>(this IEnumerable<TItem> s)
        {
            // Duplicates collapse under the default equality comparer, and a null sequence throws
            // ArgumentNullException.
            return new HashSet<TItem>(s);
        }


        public static bool IsTradingStatus(this TradePeriodType type)
        {
            return type == TradePeriodType.Trade ||
                   type == TradePeriodType.Auction ||
                   type == TradePeriodType.Closing;
        }

        public static BaseFrameTypes ToBaseFrameTypes(this int val)
        {
            // Unlike the other int overload, val is not cast directly: it is resolved to a base
            // period first, and only that period is matched. For example, if GetBasePeriod returns
            // 60, the result is Time1Hour, and any period not listed here throws with the original
            // val in the message.
            var period = DataAggregator.Instance.GetBasePeriod(val);
            switch (period)
            {
                case -1:
                    return BaseFrameTypes.TTi;
                case 1:
                    return BaseFrameTypes.Time1Minute;
                case 60:
                    return BaseFrameTypes.Time1Hour;
                case 1440:
                    return BaseFrameTypes.Time1Day;
                case 10080:
                    return BaseFrameTypes.Time1Week;
                case 43200:
                    return BaseFrameTypes.Time1Month;
            }
            throw new NotImplementedException("TimeFrame not supported " + val);
        }

        public static BaseTimeFrame ToBaseTimeFrame(this int val)
        {
            // Here val is read as the raw BaseFrameTypes number, so it must be a value produced by
            // ToInt and not a period length in minutes.
            var res = (BaseFrameTypes)val;
            switch (res)
            {
                case BaseFrameTypes.TTi:
                    return BaseTimeFrame.TTi;
                case BaseFrameTypes.TTiRenko:
                    return BaseTimeFrame.Ren;
                case BaseFrameTypes.Time30SecondsKagi:
                    return BaseTimeFrame.Kagi;
                case BaseFrameTypes.Time30SecondsLineBreak:
                    return BaseTimeFrame.LineBreak;
                case BaseFrameTypes.Time1Minute:
                    return BaseTimeFrame.M1;
                case BaseFrameTypes.Time1Hour:
                    return BaseTimeFrame.H1;
                case BaseFrameTypes.Time1Day:
                    return BaseTimeFrame.D;
                case BaseFrameTypes.Time1Week:
                    return BaseTimeFrame.W;
                case BaseFrameTypes.Time1Month:
                    return BaseTimeFrame.Mon;
            }
            throw new NotImplementedException("TimeFrame not supported " + val);
        }

        /// <summary>
        /// Positive keys follow minute counts (60 is H1, 1440 = 24×60 is D, 43200 is Mon), and
        /// negative keys carry S labels.
        /// </summary>
        private static readonly Dictionary<int, string> timeframeNames = new Dictionary<int, string>
        {
            {-1, "S1"},
            {-2, "S2"},
            {-3, "S3"},
            {-4, "S4"},
            {-5, "S5"},
            {-6, "S6"},
            {-10, "S10"},
            {-12, "S12"},
            {-15, "S15"},
            {-20, "S20"},
            {-30, "S30"},

            {1, "M1"},
            {2, "M2"},
            {3, "M3"},
            {4, "M4"},
            {5, "M5"},
            {6, "M6"},
            {10, "M10"},
            {12, "M12"},
            {15, "M15"},
            {20, "M20"},
            {30, "M30"},

            {60, "H1"},
            {120, "H2"},
            {180, "H3"},
            {240, "H4"},
            {360, "H6"},
            {480, "H8"},
            {720, "H12"},

            {1440, "D"},
            {10080, "W"},
            {43200, "Mon"},
        };

        public static string ToTimeframeName(this int val)
        {
            // A key not in the table, such as 7, yields an empty string rather than an exception.
            return timeframeNames.TryGetValue(val, out var result) ? result : "";
        }

        public static int ToInt(this BaseTimeFrame val)
        {
            // This round-trips with ToBaseTimeFrame(int) for all nine members handled by the
            // switch below.
            return (int)val.ToBaseFrameTypes();
        }

        public static BaseFrameTypes ToBaseFrameTypes(this BaseTimeFrame val)
        {
            switch (val)
            {
                case BaseTimeFrame.TTi:
                    return BaseFrameTypes.TTi;
                case BaseTimeFrame.M1:
                    return BaseFrameTypes.Time1Minute;
                case BaseTimeFrame.H1:
                    return BaseFrameTypes.Time1Hour;
                case BaseTimeFrame.D:
                    return BaseFrameTypes.Time1Day;
                case BaseTimeFrame.W:
                    return BaseFrameTypes.Time1Week;
                case BaseTimeFrame.Mon:
                    return BaseFrameTypes.Time1Month;
                case BaseTimeFrame.Ren:
                    return BaseFrameTypes.TTiRenko;
                case BaseTimeFrame.Kagi:
                    return BaseFrameTypes.Time30SecondsKagi;
                case BaseTimeFrame.LineBreak:
                    return BaseFrameTypes.Time30SecondsLineBreak;
            }
            throw new NotImplementedException("TimeFrame not supported " + val);
        }

        public static BaseTimeFrame ToBaseTimeFrame(this BaseFrameTypes value)
        {
            // Only six frame types convert here; TTiRenko, Time30SecondsKagi and
            // Time30SecondsLineBreak throw, although the int overload above accepts them.
            switch (value)
            {
                case BaseFrameTypes.TTi:
                    return BaseTimeFrame.TTi;
                case BaseFrameTypes.Time1Minute:
                    return BaseTimeFrame.M1;
                case BaseFrameTypes.Time1Hour:
                    return BaseTimeFrame.H1;
                case BaseFrameTypes.Time1Day:
                    return BaseTimeFrame.D;
                case BaseFrameTypes.Time1Week:
                    return BaseTimeFrame.W;
                case BaseFrameTypes.Time1Month:
                    return BaseTimeFrame.Mon;
            }
            throw new ArgumentOutOfRangeException("Unsupported Timeframe conversion");
        }

        public static List<ChartArchiveEntity> MergeInDays(this List<ChartArchiveEntity> list)
        {
            // Lists with fewer than two entries are returned as-is, and any entry with no candles
            // is kept, because the empty-entry filter below is skipped.
            if (list.Count < 2) return list;
            var watch = new Stopwatch();
            watch.Start();
            var i = 1;
            // Entries without candles are dropped so that Min and Merge never see an empty
            // sequence, and the rest are ordered by their earliest candle time.
            var orderedList = list.Where(x => !x.Candles.IsEmpty())
                .OrderBy(x => x.Candles.Cast<DataPoint>().Min(p => p.DateTime))
                .ToList();
            // After a successful merge the absorbed entry is removed and i stays put, so one entry
            // can absorb several later ones. For example, with A (day D, 10:00–11:00), B (day D,
            // 12:00–13:00) and C (day D+1), A takes B and B is removed. A is then compared with C,
            // the dates differ, and i advances.
            while (i < orderedList.Count)
                if (orderedList[i - 1].Merge(orderedList[i]))
                    orderedList.RemoveAt(i);
                else
                    i++;
            return orderedList;
        }

        /// <summary>
        /// Calls to this method, including the evaluation of their arguments, are compiled only
        /// when OURDEBUG is defined where they are called.
        /// </summary>
        [Conditional("OURDEBUG")]
        public static void DumpToFile(this List<ChartArchiveEntity> list, string fileName, string prefix = "")
        {
            LogFileManager.AddError(prefix + ".Start", null, fileName);
            if (list.Count < 1)
            {
                LogFileManager.AddError("Empty list", null, fileName);
            }
            else
            {
                // Each entry writes its own candles to the same file, between the Start and Finish
                // markers.
                foreach (var ent in list) ent.LogAllCandles(fileName);
            }
            LogFileManager.AddError(prefix + ".Finish", null, fileName);
        }

        /// <summary>
        /// Returns true when the dates match and source's candles went into target, and the caller
        /// then discards source. If the candle ranges overlap, nothing is copied and false is
        /// returned. Both entries must have at least one candle, because First and Last throw on an
        /// empty sequence.
        /// </summary>
        public static bool Merge(this ChartArchiveEntity target, ChartArchiveEntity source)
        {
            if (target.Date != source.Date)
                return false;
            var targetStart = ((DataPoint)target.Candles.First()).DateTime;
            var targetEnd = ((DataPoint)target.Candles.Last()).DateTime;
            var sourceStart = ((DataPoint)source.Candles.First()).DateTime;
            var sourceEnd = ((DataPoint)source.Candles.Last()).DateTime;
            // When source starts after target ends, its candles are appended after target's. When
            // source ends before target starts, target's candles go onto the end of source, and
            // target then takes that combined list, so target ends up in time order. In that
            // second branch source's Candles is also replaced.
            if (sourceStart > targetEnd) target.AppendCandles(source);
            else if (sourceEnd < targetStart)
            {
                source.AppendCandles(target);
                target.Candles = source.Candles;
            }
            else return false;

            return true;
        }

        public static void AppendCandles(this ChartArchiveEntity target, ChartArchiveEntity source)
        {
            // An empty source leaves target's Candles reference untouched.
            if (source.Candles.Count <= 0) return;
            // A new list is built and assigned, so the existing Candles collection itself is never
            // mutated.
            var tmpList = target.Candles.ToList();
            tmpList.AddRange(source.Candles);
            target.Candles = tmpList;
        }


        public static string GetDescription<T>(this ICollection<T> list)
        {
            var result = new StringBuilder();
            // For items 1 and 2 this gives "[1][2]", and an empty collection gives "".
            foreach (var item in list) result.Append("[" + item + "]");
            return result.ToString();
        }

        public static string GetDescription<T>(this LinkedList<T> list)
        {
            // A LinkedList call binds here rather than to the ICollection overload. The list must
            // be non-empty, because First and Last are null on an empty list.
            return list.First.Value + " - " + list.Last.Value + " (" + list.Count + ")";
        }

        public static SoftwareInfo ToSoftwareInfo(this XElement element)
        {
            var softwareInfo = new SoftwareInfo();
            // A null element is treated as absent and gives SoftwareInfo.Null.
            if (element == null)
                return SoftwareInfo.Null;
            // All four children are required and are looked up in ApplicationInfo.XmlNamespace,
            // each missing one throwing MissingFieldException. Text that is not a valid version or
            // integer makes Version.Parse or int.Parse throw FormatException.
            var xElement = element.Element(ApplicationInfo.XmlNamespace + "SoftwareType");
            if (xElement == null)
                throw new MissingFieldException("SoftwareType is missing!");
            softwareInfo.Name = xElement.Value;

            xElement = element.Element(ApplicationInfo.XmlNamespace + "Version");
            if (xElement == null)
                throw new MissingFieldException("Version is missing!");
            softwareInfo.Version = Version.Parse(xElement.Value);

            xElement = element.Element(ApplicationInfo.XmlNamespace + "HTTP");
            if (xElement == null)
                throw new MissingFieldException("Http is missing!");
            softwareInfo.Url = xElement.Value;

            xElement = element.Element(ApplicationInfo.XmlNamespace + "InstallationMode");
            if (xElement == null)
                throw new MissingFieldException("InstallationMode is missing!");
            softwareInfo.InstallationMode = int.Parse(xElement.Value);

            return softwareInfo;
        }

        public static string GetNameOrId(this Thread thread)
        {
            if (!string.IsNullOrEmpty(thread.Name))
                return thread.Name;
            // An unnamed thread falls back to its managed id, so the result is never empty.
            return thread.ManagedThreadId.ToString();
        }

        public static bool EqualsTo(this double first, double second)
        {
            return (first - second).IsZero();
        }

        public static bool IsZero(this double value)
        {
            // double.Epsilon is the smallest positive subnormal, about 4.94e-324, so this is
            // effectively an exact zero test. For example, (0.1 + 0.2).EqualsTo(0.3) is false,
            // because the difference is about 5.5e-17.
            return Math.Abs(value) <= double.Epsilon;
        }

        public static bool IsPositive(this double value)
        {
            // Both sign tests are strict, so zero and ±double.Epsilon are neither positive nor
            // negative.
            return value > double.Epsilon;
        }

        public static bool IsNegative(this double value)
        {
            return value < -double.Epsilon;
        }

        public static DataPointsEnum ToDataPointsEnum(this CandleType candleType)
        {
            // Every candle type other than Bid maps to Ask.
            return candleType == CandleType.Bid ? DataPointsEnum.Bid : DataPointsEnum.Ask;
        }

        public static string ToPrintableString<T>(this ICollection<T> collection)
        {
            if (collection == null || collection.IsEmpty())
                return "Collection is empty";
            // For a collection {1, 2, 3} this gives "1 -> 3 [3]".
            return string.Format("{0} -> {1} [{2}]", collection.FirstOrDefault(), collection.LastOrDefault(), collection.Count);
        }

        public static bool IsBracket(this OrderEntity order)
        {
            return order.IdOrderType == OrderType.StopAndLimit || order.IdOrderType == OrderType.TakeProfitAndStop;
        }

        public static void UpdateWithdrawTime(this ClientOrderEntity order)
        {
            // Only these two lifetimes clear the withdraw time to DateTime.MinValue; any other
            // lifetime leaves it unchanged.
            if (order.IdLifeTime == LifeTime.AtExchangeClosing)
            {
                order.WithDrawTime = DateTime.MinValue;
            }

            if (order.IdLifeTime == LifeTime.IncludeExchangeMain)
            {
                order.WithDrawTime = DateTime.MinValue;
            }
        }

        public static AuthenticationRequestEntity CloneForConnection(this AuthenticationRequestEntity entity, string connectionIp)
        {
            // Every field is copied from the source entity except ConnectionIp, which is replaced;
            // ClientIp keeps the original value.
            return new AuthenticationRequestEntity
            {
                ClientIp = entity.ClientIp,
                Login = entity.Login,
                Password = entity.Password,
                ClientVersion = entity.ClientVersion,
                DeveloperCode = entity.DeveloperCode,
                ProtocolVersion = entity.ProtocolVersion,
                OsVersion = entity.OsVersion,
                DeviceModel = entity.DeviceModel,
                OsType = entity.OsType,
                CryptoType = entity.CryptoType,
                RamSize = entity.RamSize,
                ScreenWidth = entity.ScreenWidth,
                ScreenHeight = entity.ScreenHeight,
                CpuFrequency = entity.CpuFrequency,
                CpuCoreNumber = entity.CpuCoreNumber,
                CpuType = entity.CpuType,
                MacAdress = entity.MacAdress,
                IdDevice = entity.IdDevice,
                ConnectionIp = connectionIp
            };
        }

        public static bool IsNull(this TrustedInterval interval)
        {
            // An interval whose Day is default(DateTime), which equals DateTime.MinValue, counts
            // as unset.
            return interval.Day == new DateTime();
        }

        public static bool IsActive(this ArchiveRequest request)
        {
            // Created must be local time, since it is compared with DateTime.Now.
            var activeTime = DateTime.Now.Subtract(request.Created);
            // A request stays active while unfulfilled, either within Timeout seconds of creation
            // or at any age if not erased. For example, with Timeout 30 and an age of 40 s, it is
            // active unless Erased is set.
            return !request.Fulfilled && (activeTime.TotalSeconds < ArchiveRequest.Timeout || !request.Erased);
        }

        public static IDictionary<DateTime, T[]> FullOuterJoin<T>(this IEnumerable<T> left, IEnumerable<T> right)
            where T : DataPoint
        {
            // Each value is an array with the left point in slot 0 and the right point in slot 1,
            // and a side with no point at that Time holds default (null). A duplicate Time on the
            // left makes ToDictionary throw ArgumentException.
            var fullJoin = left.ToDictionary(point => point.Time, point => new[] {point, default(T)});
            foreach (var point in right)
            {
                // A right point whose Time is already present fills slot 1 of the existing pair.
                // Repeated right Times therefore overwrite each other, and the last one wins.
                if (fullJoin.TryGetValue(point.Time, out var joined))
                    joined[1] = point;
                else
                    fullJoin.Add(point.Time, new[] {default(T), point});
            }

            return fullJoin;
        }
    }
}
