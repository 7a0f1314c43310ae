/*
 * Runs the client side of a download. A seed is obtained for a local target path, either new or
 * restored, and the target and temp paths are checked with FileManager.NotExists. Starting the
 * seed creates a temp file at full length, blocks are then pulled under the download speed limit,
 * and progress is reported no more often than the configured interval. Completion renames the temp
 * file to the target path. Every state-changing method sets SeedState to Error and rethrows when
 * any step fails.
 */
using System;
using System.IO;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 客户端文件下载对象
    /// </summary>
    class ClientFileDownload : BaseClientObject, IFileDownload
    {
        #region IFileDownload 成员

        public FileSeedWriteInfo Request(FileRequestInfo request)
        {
            //验证下载序列参数的有效性，如果不通过则抛出指定的异常信息
            FileManager.NotExists(request.ToPath);
            FileManager.NotExists(request.TempToPath);

            FileSeedWriteInfo seed = this.LoadXml<FileSeedWriteInfo>(this.InvokeNoThread("IFileDownload", "Request", request.ToXml()));
            // InitStates runs only for new seeds, while Restore keeps the states sent back by the
            // server. The request cursor starts from FileSeedRequestInfo.Empty.
            seed.InitStates();
            seed.Request = FileSeedRequestInfo.Empty;
            return seed;
        }

        public FileSeedListInfo GetSeedList(FileSeedCondInfo cond)
        {
            return this.LoadXml<FileSeedListInfo>(this.InvokeNoThread("IFileDownload", "GetSeedList", cond.ToXml()));
        }

        public FileSeedWriteInfo Restore(FileSeedInfo seed)
        {
            FileSeedWriteInfo writeSeed = this.LoadXml<FileSeedWriteInfo>(this.InvokeNoThread("IFileDownload", "Restore", seed.ToXml()));
            // A restored seed resumes from the server's stored Position, which is copied into the
            // request cursor instead of starting from the empty one.
            FileSeedRequestInfo seedRequest = FileSeedRequestInfo.Empty;
            seedRequest.Position = writeSeed.Position;
            writeSeed.Request = seedRequest;
            return writeSeed;
        }

        public FileSeedState Start(FileSeedWriteInfo seed)
        {
            // Records whether this call made the temp file, so the catch block deletes only a file
            // it created and never a file that was already on disk.
            bool tempCreated = false;
            try
            {
                //更新文件序列对象的状态值和消息提示
                FileManager.NotExists(seed.ToPath);
                FileManager.NotExists(seed.TempToPath);
                // The temp file is created at the full FileLength before the server is told the
                // download started; if the server call fails, the file is deleted again.
                FileManager.CreateNew(seed.TempToPath, seed.FileLength);
                tempCreated = true;
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileDownload", "Start", seed.ToXml()));
                seed.StartDate = DateTime.Now;
                seed.ToggleDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                seed.SeedState = FileSeedState.Error;
                //删除本次创建的临时文件，以便重新开始
                if (tempCreated) File.Delete(seed.TempToPath);
                throw ex;
            }
            return seed.SeedState;
        }

        /// <summary>
        /// Throttles before fetching: it sleeps 1 ms at a time for as long as
        /// SpeedManager.ExcessDownload reports this block length as too much under
        /// LimitDown/MaxDown, then requests the block and converts the reply to a byte array.
        /// </summary>
        public byte[] Transport(ReadRequestInfo request)
        {
            //若下载传输速度超标，则延迟执行
            while (SpeedManager.ExcessDownload(request.BlockLength, ClientConfig.LimitDown, ClientConfig.MaxDown))
            {
                //强行延迟
                System.Threading.Thread.Sleep(1);
            }
            return this.LoadObj<byte[]>(this.InvokeInThread("IFileDownload", "Transport", request.ToXml()));
        }

        public void SaveStateBytes(FileSeedStateInfo seedState)
        {
            // Progress is sent only when ThreadManager finds more than Frequency seconds between
            // the last save and the last block activity. With Frequency 5 and a last save at t=0
            // s, activity at t=6 s triggers a save and activity at t=4 s does not.
            if (ThreadManager.NeedSaveStateBytes(seedState.UniqueID))
            {
                // Failures are swallowed: a missed progress save leaves the seed's state untouched
                // and the transfer carries on.
                try
                {
                    LoadObj(InvokeNoThread("IFileDownload", "SaveStateBytes", seedState.ToXml()));
                    // The save time is recorded only after the server accepts the bytes, so a
                    // failed save is attempted again on the next call.
                    ThreadManager.SaveStateBytes(seedState.UniqueID);
                }
                catch (Exception)
                {
                    //状态无需重新设置为错误
                }
            }
        }

        public FileSeedState Suspend(FileSeedWriteInfo seed)
        {
            try
            {
                //更新文件序列的状态和消息
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileDownload", "Suspend", seed.ToXml()));
                // The elapsed time of the current run is folded into PassElapsed before
                // CurrElapsed is cleared, so the total survives the pause. ToggleDate is reset to
                // Helper.MIN_DATETIME, as in Completed, while Start sets it to the current time.
                seed.PassElapsed += seed.CurrElapsed;
                seed.CurrElapsed = 0;
                seed.ToggleDate = Helper.MIN_DATETIME;
            }
            catch (Exception ex)
            {
                seed.SeedState = FileSeedState.Error;
                throw ex;
            }
            return seed.SeedState;
        }

        public FileSeedState Completed(FileSeedWriteInfo seed)
        {
            try
            {
                //让临时文件生效
                FileManager.NotExists(seed.ToPath);
                FileManager.Exists(seed.TempToPath);
                // The rename comes before the server is told. If Rename fails, the server never
                // receives Completed. If the server call fails after the rename, the file is
                // already at ToPath and the seed is still marked Error.
                FileManager.Rename(seed.TempToPath, seed.ToPath);
                //更新文件序列状态
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileDownload", "Completed", seed.ToXml()));
                seed.PassElapsed += seed.CurrElapsed;
                seed.CurrElapsed = 0;
                seed.ToggleDate = Helper.MIN_DATETIME;
                seed.FinishDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                seed.SeedState = FileSeedState.Error;
                throw ex;
            }
            return seed.SeedState;
        }

        public void Delete(FileSeedWriteInfo seed)
        {
            try
            {
                // The server delete runs first and the temp file is removed only if it succeeds,
                // so a failed server call leaves the partial download on disk.
                LoadObj(this.InvokeNoThread("IFileDownload", "Delete", seed.ToXml()));
                //删除当前临时文件
                if (File.Exists(seed.TempToPath)) File.Delete(seed.TempToPath);
                //更新文件序列的状态
                seed.SeedState = FileSeedState.Stopped;
            }
            catch (Exception ex)
            {
                seed.SeedState = FileSeedState.Error;
                throw ex;
            }
        }

        #endregion
    }
}
