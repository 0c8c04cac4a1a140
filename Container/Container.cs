/*
 * Keeps one shared ILog in a static field, which Logger.Init sets and Logger.Log reads.
 */
using Logging.Interface;

namespace Container
{
    public class Container
    {
        public Container()
        {

        }
    }

    public class Logger 
    {
        protected static ILog log;

        public static void Init(ILog newLog)
        {
            Logger.log = newLog;
        }

        public static ILog Log 
        { 
            // Returns null until Init runs; a later Init replaces the logger for every caller.
            get
            {
                return log;
            }        
        }
    }

}
