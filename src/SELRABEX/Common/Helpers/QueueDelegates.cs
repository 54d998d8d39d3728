using System;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Result of handling one queued item; Stop ends the worker that got it.
    /// </summary>
    public enum QueueOperationResult
    {
        Success = 0,
        OK,
        Normal,
        NoErrors,
        Processed,
        Continue,
        Finish,
        Error,
        Stop
    }

    /// <summary>
    /// Handler a queue worker gives each dequeued item to.
    /// </summary>
    public delegate QueueOperationResult DataOutput<TDataType>(TDataType data);

    /// <summary>
    /// Reports an error (or, with a null exception, a notice) with its source and a log name.
    /// </summary>
    public delegate void ExceptionHandlerDelegate(string message, Exception exception, string logName);

    /// <summary>
    /// Reports a text to the named log.
    /// </summary>
    public delegate void InfoHandlerDelegate(string message, string logName);

    public interface IEnqueueable<in TDataType>
    {
        void Enqueue(TDataType data);
    }

    public interface IQueueable<TDataType> : IEnqueueable<TDataType>
    {
        TDataType Dequeue();
    }

    /// <summary>
    /// A queue the QueueManager can list.
    /// </summary>
    public interface IQueue
    {
    }
}
