/*
 * Holds one process-wide IMtsDataAbstractFactory, created lazily with double-checked locking. The
 * setter takes effect only while no factory exists, so a replacement must be assigned before the
 * first read. After that the assignment is silently ignored.
 */
using MTS.Interfaces;

namespace MTS
{
    public class MtsObjectsFactory
    {
        private static IMtsDataAbstractFactory factory;
        private static object locker = new object();
        public static IMtsDataAbstractFactory Instance
        {
            get
            {
                if (factory == null)
                {
                    lock (locker)
                    {
                        if (factory == null)
                            factory = new MtsDataAbstractFactory();
                    }
                }
                return factory;
            }
            set
            {
                if (factory == null)
                {
                    lock (locker)
                    {
                        if (factory == null)
                            factory = value;
                    }
                }
            }
        }
    }
}
