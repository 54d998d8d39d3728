/*
 * Keeps a process-wide registry of ThreadBase objects keyed by thread name, reached through the
 * static Instance and Threads members. ThreadBase constructors register themselves through
 * AddNewThread. It throws on a duplicate name and otherwise raises NewThreadStarted.
 * KillAllThreads calls TerminateThread on every other native thread of the process and then exits.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SELRABEX.Common.Helpers
{
    public sealed class ThreadManagerBase
    {
        public delegate void newThreadStarted(ThreadParamsBase thParameters);

        public event newThreadStarted NewThreadStarted;

        #region Singleton

        private static readonly ThreadManagerBase instance = new ThreadManagerBase();

        /// <summary>
        /// An explicit static constructor keeps the type from being marked beforefieldinit, so
        /// instance is created on first access to the type rather than at a time the runtime
        /// chooses.
        /// </summary>
        static ThreadManagerBase()
        {
        }


        public static ThreadManagerBase Instance
        {
            get { return instance; }
        }

        #endregion

        #region OpenThread

        /// <summary>
        /// Delegate - newThreadStarted
        /// Called when New thread started
        /// </summary>
        /// <param name="thParameters">New thread params</param>
        private void OnNewThreadStarted(ThreadParamsBase thParameters)
        {
            if (NewThreadStarted != null)
            {
                NewThreadStarted(thParameters);
            }
        }

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenThread(uint dwDesiredAccess, bool bInheritHandle, uint dwThreadId);

        [DllImport("kernel32.dll")]
        private static extern bool TerminateThread(IntPtr hThread, uint dwExitCode);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        public static void KillAllThreads()
        {
            foreach (ProcessThread pt in Process.GetCurrentProcess().Threads)
            {
                var hThread = OpenThread(0x0001, false, (uint) (pt.Id));

                // Compares native thread ids, which ProcessThread.Id also reports, so the calling
                // thread is skipped.
                if (GetCurrentThreadId() != (uint) pt.Id)
                {
                    try
                    {
                        TerminateThread(hThread, 1);
                    }
                    catch (Exception e)
                    {
                        Console.Out.WriteLine(e.ToString());
                    }
                }
                else
                {
                    Console.Out.Write(". Not killing... It's the current thread!\n");
                }
            }
            // Reached after the loop, with the calling thread still alive; ends the process with
            // exit code 0.
            Environment.Exit(0);
        }

        #endregion

        #region Methods

        private readonly ConcurrentDictionaryEx<string, ThreadBase> _serviceThreadsList =
            new ConcurrentDictionaryEx<string, ThreadBase>();
        
        /// <summary>
        /// <see cref="ConcurrentDictionaryEx<TKey,TValue>"/>
        /// </summary>
        public static ConcurrentDictionaryEx<string, ThreadBase> Threads
        {
            get { return Instance._serviceThreadsList; }
        }

        public static void AddNewThread(ThreadBase thread)
        {
            // TryAdd fails when the name is already registered. The message then shows the new
            // thread's parameters and name.
            if(!Threads.TryAdd(thread.Name, thread))
                throw new Exception(string.Format("Поток с таким именем {1} уже существует: {0}",thread.ThreadParameters,thread.Name));

                Instance.OnNewThreadStarted(thread.ThreadParameters);
        }
        #endregion
    }
}
