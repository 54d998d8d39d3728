/*
 * Runs delayed actions in time order on a single shared scheduler. Each Restrict pairs an action
 * with an absolute due time in milliseconds on a stopwatch started once per process. Entries sit
 * in a set ordered by that time, and Post, PostDelay, Delay and Timeout all lock that set. The
 * base class reads Delay to learn how long to wait and calls Timeout to run whatever has come due.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Core
{
    public sealed class RestrictionManager: QueuedCompletitionManager
    {
        public struct Restrict
        {
            System.Action Eval;
            long Elapsed;
            public Restrict(int msec, System.Action eval)
            {
                // The due time is absolute: Elapsed 1000 plus msec 250 gives 1250.
                Elapsed = RestrictionManager.Elapsed + msec;
                Eval = eval;            
            }
            internal Restrict(long timeStamp, System.Action eval)
            {
                Elapsed = timeStamp;
                Eval = eval;
            }
            public static implicit operator long(Restrict r)
            {
                return r.Elapsed;
            }
            public static implicit operator int(Restrict r)
            {
                return (int)r.Elapsed;
            }
            public static implicit operator System.Action(Restrict r)
            {
                return r.Eval;
            }
            /// <summary>
            /// Keeps the action and shifts only the time, which Post uses to step past a taken
            /// slot.
            /// </summary>
            public static Restrict operator +(Restrict r, int increment)
            {
                return new Restrict(r.Elapsed + increment,r.Eval);
            }
        }
        internal class RestrictComparer : IComparer<Restrict>
            {
            /// <summary>
            /// Orders by due time alone, so two entries with equal times count as duplicates. c
            /// &gt;&gt; 31 is -1 when x &lt; y, and (uint)d &gt;&gt; 31 is 1 when x &gt; y: with
            /// x=5, y=8 the result is -1, with x=8, y=5 it is 1, and equal times give 0.
            /// </summary>
            public int Compare(Restrict r1, Restrict r2)
                {
                int x = (int)r1;
                int y = (int)r2;
                    int c = x - y;
                    int d = y - x;
                    return c >> 31 | (int)((uint)d >> 31);
                }
            }        
        static Stopwatch _watch;
        static RestrictionManager _instance;

        SortedSet<Restrict> _restrictionQueue;
        RestrictionManager():base()
        {
            _restrictionQueue = new SortedSet<Restrict>(new RestrictComparer());
            Start();
        }
        /// <summary>
        /// The stopwatch is created and started before the instance, so Elapsed already works while
        /// the instance is being built.
        /// </summary>
        static RestrictionManager()
        {
            _watch = new Stopwatch();
            _watch.Start();
            _instance = new RestrictionManager();
        }
        public static long Elapsed { get { return _watch.ElapsedMilliseconds; } }
        public static long Ticks { get { return _watch.ElapsedTicks; } }
        public static RestrictionManager Instance { get { return _instance; } }
	    public void Post(Restrict r)
        {
            lock (_restrictionQueue)
            {
                while (!_restrictionQueue.Add(r)) r += 1;
                Post();
            }
        }
        public void PostDelay(long msec, System.Action eval)
        {
            lock (_restrictionQueue)
            {
                 // Every queued entry holding an equal delegate is pushed back msec from its own
                 // due time. If no such entry is queued, nothing is added.
                 var sameEval = _restrictionQueue.Where((r) => (System.Action)r == eval).ToList();
                foreach(var r1 in sameEval)
                {
                    _restrictionQueue.Remove(r1);
                    for (Restrict r = new Restrict((long)r1 + msec, eval); !_restrictionQueue.Add(r); r += 1) ;
                }
                Post();
            }
        }
        protected override int Delay
        {
            get {
                lock (_restrictionQueue)
                    if (_restrictionQueue.Count > 0)
                    {
                        // The wait lasts until the earliest entry, plus 1 ms, and is never
                        // negative. With the earliest at 1000 and the clock at 950, dt is 51. With
                        // the clock at 990, dt is 11, which is under 20 and so becomes 0.
                        var dt = 1 + (int)Math.Max(0, ((long)_restrictionQueue.Min - _watch.ElapsedMilliseconds));
                        return dt < 20 ? 0 : dt;
                    }
                // With nothing queued, the base class decides the wait.
                return base.Delay;
            }
	    }
        protected override void Timeout()
        {
            var min = _watch.ElapsedMilliseconds;
            lock (_restrictionQueue)
            {
                Restrict r;
                // Pops and runs every entry due before the current time. The clock is read again
                // after each action, so entries that come due while earlier ones run are caught in
                // the same pass. Actions run while the lock is held.
                while (_restrictionQueue.Count > 0 && (long)(r = _restrictionQueue.Min) < min)
                {
                    _restrictionQueue.Remove(r);
                    ((System.Action)r)();
                    min = _watch.ElapsedMilliseconds;
                }
            }
        }
    }
}
