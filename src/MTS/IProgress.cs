/*
 * Progress display contract: range, current value, state and text, plus a reset of range and value
 * with an optional step.
 */
namespace MTS
{
    /// <summary>
    /// Контракт отображения прогресса
    /// </summary>
    public interface IProgress
    {
        int MaxValue { get; set; }
        int MinValue { get; set; }
        ProgressState State { get; set; }
        int Value { get; set; }                        
        void ResetMinMaxValues(int min, int max, int value, int step = -1);
        string ProgressText { get; }
    }
}
