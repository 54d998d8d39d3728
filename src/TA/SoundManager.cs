/*
 * Plays system sounds without blocking the caller. Requests go into a bounded queue, and a single
 * worker thread drains it, playing one sound at a time. The manager is a process-wide singleton,
 * built when the type is first used.
 */
using System;

using SELRABEX.Common.Helpers;
using System.Threading;
using System.Media;

using Core;

namespace TA
{
    // тип запроса на отправку звукового сигнала
    public class SoundRequest
    {        
        // тип звука
        public TA.Script.InnerSystemSounds SoundType;
        // данные по звуку
        public string Definition;

        public SoundRequest(TA.Script.InnerSystemSounds type, string def)
        {            
            SoundType = type;
            Definition = def;
        }
    }

    /// <summary>
    /// Класс менеджера
    /// </summary>
    public class SoundManager : ISoundManager
    {
        private static SoundManager instance = new SoundManager();        
 
        // класс очереди звуков
        private LimitedBaseQueue<SoundRequest> queueOfSounds;

        public static SoundManager Instance { get { return instance; } }
        
        // приватный конструктор класса
        private SoundManager()
        {
            // At most 10 requests wait at once, and the queue's Enqueue drops any extra ones. Each
            // dequeue pauses for 500 ms.
            queueOfSounds = 
                new LimitedBaseQueue<SoundRequest>("SoundsQueue", (text, exc, log) => LogFileManager.AddError(text, exc, log), 10, 500);
            // потоков только один
            queueOfSounds.SetDataOutThreads(new DataOutput<SoundRequest>(PlaySoundRequestProcess), 1);
        }

        /// <summary>
        /// добавление звука в очередь звуков
        /// </summary>
        /// <param name="sound"></param>
        public void AddSound(SoundRequest sound)
        {
            queueOfSounds.Enqueue(sound);
        }

        /// <summary>
        /// обработчик для очереди звуков
        /// </summary>
        /// <param name="sound"></param>
        /// <returns></returns>
        private QueueOperationResult PlaySoundRequestProcess(SoundRequest sound)
        {
            // The result is Success even when playing throws. The error is only logged, so a
            // failing sound does not stop the queue.
            QueueOperationResult res = QueueOperationResult.Success;

            try
            {                
                // A sound type outside the five listed plays nothing but still holds the worker
                // for the one-second pause that follows.
                switch(sound.SoundType)
                {
                    case TA.Script.InnerSystemSounds.Asterisk: SystemSounds.Asterisk.Play(); break;
                    case TA.Script.InnerSystemSounds.Beep: SystemSounds.Beep.Play(); break;
                    case TA.Script.InnerSystemSounds.Exclamation: SystemSounds.Exclamation.Play(); break;
                    case TA.Script.InnerSystemSounds.Hand: SystemSounds.Hand.Play(); break;
                    case TA.Script.InnerSystemSounds.Question: SystemSounds.Question.Play(); break;
                }

                // т.к. sound.Play() - асинхронная функция, то нам надо подождать здесь
                Thread.Sleep(1000);
            }
            catch (Exception exc)
            {
                LogFileManager.AddError("PlaySoundRequestProcess", exc, "error");
            }

            return res;
        }

        public void PlaySound(ISound sound)
        {
            // Sounds of any other ISound type are ignored without error.
            if (sound is TA.Script.SoundToPlay)
            {
                AddSound(((sound as TA.Script.SoundToPlay).GetRequest()));
            }
        }
        
    }    
}
