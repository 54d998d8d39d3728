using SELRABEX.Common.Helpers;
using System.Threading;

namespace TA
{
    /// <summary>
    /// Queue that drops new items once full and pauses after every dequeue.
    /// </summary>
    public class LimitedBaseQueue<TDataType> : BaseQueue<TDataType>
    {        
        private int _queueMaxSize;
        private int _waitingTime;        

        public LimitedBaseQueue(
            string queueName, 
            ExceptionHandlerDelegate exceptionHandler, 
            int maxSize, 
            int waitingTime
            ) : base(queueName, exceptionHandler)
        {
            _queueMaxSize = maxSize;
            _waitingTime = waitingTime;
        }

        public override void Enqueue(TDataType data)
        {
            // Добавляем только если в очереди меньше чем максимальное значение
            // Если новый элемент будет добавлен после очерид могут перепутаться местами
            // осознанно отсылается сначала одна комманда, потом другая 
            // но если не получилось сделать первую то незачем посылать вторую
            if (Queue.Count < _queueMaxSize) base.Enqueue(data);
        }

        public override TDataType Dequeue()
        {
            var s = base.Dequeue();

            // ждём пока тиражируется информация о закрытии сделки 
            Thread.Sleep(_waitingTime);

            return s;
        }
    }
}
