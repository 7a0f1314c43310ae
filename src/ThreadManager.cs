/*
 * Shares transfer slots between several seeds, each keyed by its UniqueID, in one static
 * dictionary guarded by Monitor on the dictionary itself. A caller asks CanCall before a transfer,
 * calls OpenCall when one begins and CallBack when it ends, so InTransit counts running calls. The
 * same entries let the progress-save methods space saves by ClientConfig.Frequency seconds.
 * Entries are added on a seed's first CanCall, and nothing here removes them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    public static class ThreadManager
    {
        /// <summary>
        /// Every method in this class locks on this same instance, so outside code touching the
        /// dictionary must lock it too to keep the InTransit counts consistent.
        /// </summary>
        public static Dictionary<string, FileThreadInfo> threadList = new Dictionary<string, FileThreadInfo>();

        //是否可以调用文件调用
        public static bool CanCall(string uniqueId, int threadCount)
        {
            try
            {
                Monitor.Enter(threadList);
                //存在于既有调用方法，继续调用
                if (threadList.ContainsKey(uniqueId))
                {
                    // The caller may proceed only if its seed has the lowest InTransit/ThreadCount
                    // ratio, and the strict comparison keeps the caller's seed on a tie.
                    // Multiplying by 1.0m forces decimal division, so 1/4 gives 0.25 and not 0. A
                    // target at 2/4 = 0.5 against another seed at 1/4 = 0.25 returns false. A
                    // ThreadCount of 0 makes the division throw DivideByZeroException.
                    FileThreadInfo target = threadList[uniqueId];
                    foreach (FileThreadInfo other in threadList.Values)
                    {                        
                        //需要与不同单据的调用线程进行资源控制
                        if (!Helper.AreEqual(other.UniqueID, uniqueId))
                        {
                            //只有相对较小比例的线程执行次数的单据可以调用当前方法
                            if (1.0m * target.InTransit / target.ThreadCount > 1.0m * other.InTransit / other.ThreadCount)
                            {
                                target = other;
                            }
                        }
                    }
                    //确认当前调用方法属于相对不占用方法
                    return Helper.AreEqual(target.UniqueID, uniqueId);
                }
                //第一次调用方法
                else
                {
                    // A new seed is admitted at once, whatever the load of the others. The
                    // threadCount argument is stored only here, so later calls with a different
                    // value do not change it.
                    FileThreadInfo tmpTarget = new FileThreadInfo();
                    tmpTarget.UniqueID = uniqueId;
                    tmpTarget.ThreadCount = threadCount;
                    tmpTarget.InTransit = 0;
                    tmpTarget.LastExecDate = DateTime.Now;
                    tmpTarget.LastSaveState = DateTime.Now;
                    threadList.Add(uniqueId, tmpTarget);
                    return true;
                }
            }
            finally
            {
                Monitor.Exit(threadList);
            }
        }

        public static void OpenCall(string uniqueId)
        {
            try
            {
                Monitor.Enter(threadList);
                if (threadList.ContainsKey(uniqueId))
                {
                    threadList[uniqueId].LastExecDate = DateTime.Now;
                    // Runs under the same lock that CanCall takes, so the ratio CanCall reads
                    // includes every OpenCall and CallBack made so far; unknown IDs are ignored.
                    threadList[uniqueId].InTransit += 1;
                }
            }
            finally
            {
                Monitor.Exit(threadList);
            }
        }

        public static void CallBack(string uniqueId)
        {
            try
            {
                Monitor.Enter(threadList);
                if (threadList.ContainsKey(uniqueId))
                {
                    threadList[uniqueId].LastExecDate = DateTime.Now;
                    threadList[uniqueId].InTransit -= 1;
                }
            }
            finally
            {
                Monitor.Exit(threadList);
            }
        }

        public static bool NeedSaveStateBytes(string uniqueId)
        {
            try
            {
                Monitor.Enter(threadList);
                if (threadList.ContainsKey(uniqueId))
                {
                    FileThreadInfo target = threadList[uniqueId];
                    // True only when the last activity is more than Frequency seconds after the
                    // last save; with Frequency 0, any later activity qualifies. Unknown IDs
                    // return false.
                    return target.LastSaveState.AddSeconds(ClientConfig.Frequency) < target.LastExecDate;
                }
                return false;
            }
            finally
            {
                Monitor.Exit(threadList);
            }
        }

        public static void SaveStateBytes(string uniqueId)
        {
            try
            {
                Monitor.Enter(threadList);
                if (threadList.ContainsKey(uniqueId))
                {
                    FileThreadInfo target = threadList[uniqueId];
                    // Restarts the interval; the download client calls this only after the server
                    // has stored the state bytes.
                    target.LastSaveState = DateTime.Now;
                }
            }
            finally
            {
                Monitor.Exit(threadList);
            }
        }
    }
}
