/*
 * Describes a worker error by its text and by whether it may be reset, which it may unless the
 * caller says otherwise.
 */
namespace MTS
{
    public class WorkerError
    {
        public bool CanBeReset { get; private set; }

        public string Text { get; private set; }

        public WorkerError(string text, bool canBeReset = true)
        {
            Text = text;
            CanBeReset = canBeReset;
        }
    }
}
