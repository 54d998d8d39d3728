/*
 * Holds an integer Value limited to 0–255 plus unchecked Min and Max; an assignment outside 0–255
 * is ignored, so Value keeps its previous number, which is 0 on a new instance.
 */
namespace ChartEngines
{
    public class AcInterval
    {
        private int _value;
        public int Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        private void SetValue(int value)
        {
            if (value >= 0 && value <= 255)
                _value = value;
        }
        public int Min;
        public int Max;

        public AcInterval() { }

        public AcInterval(int value, int min, int max)
        {
            Value = value;
            Min = min;
            Max = max;
        }

    }
}
