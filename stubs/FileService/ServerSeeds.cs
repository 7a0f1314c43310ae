// Stand-in for the file service: the seed table and file store shared by uploads and downloads.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileServer
{
    /// <summary>
    /// 按UniqueID保存在内存中的文件序列
    /// </summary>
    public abstract class ServerSeeds<T> where T : FileSeedInfo
    {
        /// <summary>
        /// 文件序列，按UniqueID
        /// </summary>
        protected readonly Dictionary<string, T> seeds = new Dictionary<string, T>();

        /// <summary>
        /// 取得单据的文件序列列表
        /// </summary>
        public FileSeedListInfo GetSeedList(FileSeedCondInfo cond)
        {
            FileSeedListInfo list = new FileSeedListInfo();
            foreach (T seed in this.seeds.Values)
            {
                if (Helper.AreEqual(seed.SystemID, cond.SystemID) && Helper.AreEqual(seed.FileModule, cond.FileModule) && Helper.AreEqual(seed.FileType, cond.FileType))
                {
                    list.Seeds.Add(seed);
                }
            }
            return list;
        }

        /// <summary>
        /// 存储目录中的文件路径
        /// </summary>
        protected static string Store(string name)
        {
            string folder = Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["FileStore"]);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// 按请求登记一个等待中的新序列
        /// </summary>
        protected T NewSeed(T seed, FileRequestInfo request, long fileLength, string blockKey)
        {
            seed.SystemID = request.SystemID;
            seed.FileModule = request.FileModule;
            seed.FileType = request.FileType;
            seed.UniqueID = request.UniqueID;
            seed.FileLength = fileLength;
            seed.BlockLength = int.Parse(ConfigurationManager.AppSettings[blockKey]);
            seed.StateBytes = new byte[(fileLength + seed.BlockLength - 1) / seed.BlockLength];
            seed.SeedState = FileSeedState.Waiting;
            this.seeds[seed.UniqueID] = seed;
            return seed;
        }

        /// <summary>
        /// 取得登记的序列
        /// </summary>
        protected T Find(string uniqueId)
        {
            T seed;
            if (!this.seeds.TryGetValue(uniqueId, out seed))
            {
                throw new KeyNotFoundException("序列不存在：" + uniqueId);
            }
            return seed;
        }

        /// <summary>
        /// 设置登记序列的状态
        /// </summary>
        protected FileSeedState SetState(FileSeedInfo seed, FileSeedState state)
        {
            return this.Find(seed.UniqueID).SeedState = state;
        }

        /// <summary>
        /// 恢复序列，位置为第一个未传输的块
        /// </summary>
        protected T RestoreSeed(FileSeedInfo seed)
        {
            T target = this.Find(seed.UniqueID);
            int block = Array.IndexOf(target.StateBytes, (byte)0);
            target.Position = block < 0 ? target.FileLength : (long)block * target.BlockLength;
            target.SeedState = FileSeedState.Running;
            return target;
        }
    }
}
