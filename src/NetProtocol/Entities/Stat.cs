/*
 * Accumulates running time and size totals together with the smallest and largest single
 * increments. A caller increments Count and then assigns the new cumulative total; the setter
 * takes the difference from the previous total as the latest sample. Being a struct, it is copied
 * on assignment, so updates must go to the stored instance.
 */
namespace NetProtocol.Entities
{
    struct Stat
    {
        public int Count;
        private double _allTime;
        private double minTime, maxTime;
        private long _allSize;
        private long minSize; private long maxSize;

        /// <summary>
        /// With Count 1 the whole value seeds min and max, so Count must already be raised.
        /// Example: Count 1 and AllTime 5 set both to 5; then Count 2 and AllTime 8 give a sample
        /// of 3 and MinTime 3.
        /// </summary>
        public double AllTime { get { return _allTime; } set {
            if (Count == 1) { MinTime = value; MaxTime = value; }
            else {
                if (value - _allTime < MinTime) { MinTime = value - _allTime; }
                if (value - _allTime > MaxTime) { MaxTime = value - _allTime; }
            }
            _allTime = value;
        } }

        public double MinTime { get { return minTime; } private set { minTime = value; } }
        public double MaxTime { get { return maxTime; } private set { maxTime = value; } }
        public double AvgTime { get { return Count == 0 ? 0 : _allTime / Count; } }
        public long AllSize { get { return _allSize; } set {
            if (Count == 1) { MinSize = value; MaxSize = value; }
            else {
                if (value - _allSize < MinSize) { MinSize = value - _allSize; }
                if (value - _allSize > MaxSize) { MaxSize = value - _allSize; }
            }
            _allSize = value;
        } }

        public long MinSize { get { return minSize; } private set { minSize = value; } }
        public long MaxSize { get { return maxSize; } private set { maxSize = value; } }
        /// <summary>
        /// Integer division: a total of 10 over 3 packets gives 3.
        /// </summary>
        public long AvgSize { get { return Count == 0 ? 0 : _allSize / Count; } }
    }
}
