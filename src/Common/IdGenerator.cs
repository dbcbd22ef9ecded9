using System;
using System.Threading;
using Toolkit.Log;

namespace Toolkit.Common
{
    public class IdGenerator
    {
        /// <summary>
        /// Starts at -1 so the first increment gives counter 00.
        /// </summary>
        private static int id_increase = -1;
        private static long pre_millisecond = 0;
        private static object locker = new object();
        /// <summary>
        /// Builds the id from the timestamp digits followed by a two-digit counter. Anything that
        /// throws is logged and thrown on to the caller.
        /// </summary>
        public static long NextId()
        {
            long agent_id = 0;
            lock (locker)
            {
                try
                {
                    // fff is milliseconds, so 17 digits plus the two-digit counter fit in a long;
                    // HH is a 24-hour clock, so afternoon ids follow morning ones.
                    long millisecond = Int64.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                    if (millisecond == pre_millisecond && id_increase == 99)
                    {
                        // The counter is spent for this tick: wait for the next one.
                        Thread.Sleep(1);
                        millisecond = Int64.Parse(System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                    }
                    if (millisecond != pre_millisecond)
                    {
                        // The counter restarts for each new tick value.
                        id_increase = -1;
                    }
                    id_increase++;
                    if (id_increase > 99)
                    {
                        id_increase = id_increase % 100;
                    }
                    string agent_id_str = String.Format("{0}{1}", millisecond, id_increase.ToString("D2"));
                    pre_millisecond = millisecond;
                    agent_id = Int64.Parse(agent_id_str);
                }
                catch (Exception ex)
                {

                    LogService.LogText(ex.ToString());
                    throw;
                }
            }
            return (agent_id);

        }
    }
}
