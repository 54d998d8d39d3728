/*
 * Throttles a repeated action: Step returns true once every _steps + 1 calls, Increase widens that
 * gap by one up to _max, and Reset goes back to one skipped call.
 */
namespace Core.Helpers
{
    public class RepeatReductor
    {
        private int _steps = 1;
        private int _step;

        private readonly int _max;

        public RepeatReductor(int max)
        {
            this._max = max;
        }

        public bool Step()
        {
            // Example with _steps = 2: calls return false, false, true, and then the cycle
            // repeats.
            if (++this._step > this._steps)
            {
                this._step = 0;
                return true;
            }

            return false;
        }

        public void Increase()
        {
            if (this._steps < this._max)
            {
                this._steps++;
            }
        }

        public void Reset()
        {
            this._steps = 1;
            this._step = 0;
        }
    }
}
