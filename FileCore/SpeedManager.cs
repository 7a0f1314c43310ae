/*
 * Throttles transfers to a byte budget per second of the local clock. There is one static counter
 * for uploads and one for downloads, each shared by every caller in the process.
 */
using System;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 按每秒字节数限定上传与下载速度
    /// </summary>
    public static class SpeedManager
    {
        /// <summary>
        /// 每个方向：[0] 当前秒，[1] 当前秒内已放行的字节数
        /// </summary>
        private static readonly long[] upload = new long[2];
        private static readonly long[] download = new long[2];

        /// <summary>
        /// 上传该块是否超出限定速度
        /// </summary>
        public static bool ExcessUpload(int blockLength, bool limit, int maxKB)
        {
            return Excess(upload, blockLength, limit, maxKB);
        }

        /// <summary>
        /// 下载该块是否超出限定速度
        /// </summary>
        public static bool ExcessDownload(int blockLength, bool limit, int maxKB)
        {
            return Excess(download, blockLength, limit, maxKB);
        }

        private static bool Excess(long[] counter, int blockLength, bool limit, int maxKB)
        {
            // With no limit set, the counter is left untouched.
            if (!limit)
            {
                return false;
            }
            // The counter array itself is the lock, so callers in one direction are serialized,
            // while uploads and downloads don't block each other.
            lock (counter)
            {
                long second = DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
                if (counter[0] != second)
                {
                    counter[0] = second;
                    counter[1] = 0;
                }
                //每秒的第一块总是放行
                if (counter[1] > 0 && counter[1] + blockLength > maxKB * 1024L)
                {
                    return true;
                }
                counter[1] += blockLength;
                return false;
            }
        }
    }
}
