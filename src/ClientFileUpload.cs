/*
 * Runs the client side of an upload, in the same pattern as the download client. A seed is
 * requested or restored for a local source file, started, fed with packages under the upload speed
 * limit, and completed after a final server wait. No temp file is kept on this side. Progress
 * bytes are read from the server through GetStateBytes instead of being pushed to it.
 * State-changing methods set SeedState to Error and rethrow when a step fails.
 */
using System;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 客户端文件上传
    /// </summary>
    class ClientFileUpload : BaseClientObject, IFileUpload
    {
        #region IFileUpload 成员

        public FileSeedReadInfo Request(FileRequestInfo request)
        {
            //验证序列请求参数的有效性，如果不通过则抛出指定的异常信息
            FileManager.Exists(request.FromPath);

            // Unlike the download Request, no InitStates call is made here; the seed's request
            // cursor starts from FileSeedRequestInfo.Empty.
            FileSeedReadInfo seed = this.LoadXml<FileSeedReadInfo>(this.InvokeNoThread("IFileUpload", "Request", request.ToXml()));
            seed.Request = FileSeedRequestInfo.Empty;
            return seed;
        }

        public FileSeedListInfo GetSeedList(FileSeedCondInfo cond)
        {
            return this.LoadXml<FileSeedListInfo>(this.InvokeNoThread("IFileUpload", "GetSeedList", cond.ToXml()));
        }

        public FileSeedReadInfo Restore(FileSeedInfo seed)
        {
            FileSeedReadInfo readSeed = this.LoadXml<FileSeedReadInfo>(this.InvokeNoThread("IFileUpload", "Restore", seed.ToXml()));
            // The cursor takes the server's stored Position, so transport resumes where the
            // previous upload stopped instead of at the start.
            readSeed.Request = FileSeedRequestInfo.Empty;
            readSeed.Request.Position = readSeed.Position;
            return readSeed;
        }

        public FileSeedState Start(FileSeedReadInfo seed)
        {
            try
            {
                //更新文件序列对象的状态值和消息提示
                FileManager.Exists(seed.FromPath);
                // The source file is checked again at start because it may have changed since
                // Request or Restore; a failure here marks the seed Error before the server is
                // contacted.
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileUpload", "Start", seed.ToXml()));
                seed.StartDate = DateTime.Now;
                seed.ToggleDate = DateTime.Now;
            }
            catch (Exception ex)
            {
                seed.SeedState = FileSeedState.Error;
                throw ex;
            }
            return seed.SeedState;
        }

        /// <summary>
        /// Throttles by the package's byte count: it sleeps 1 ms at a time while
        /// SpeedManager.ExcessUpload reports the limit as exceeded, then sends the package and
        /// returns the server's integer reply. A null FileBytes throws a NullReferenceException in
        /// the loop condition.
        /// </summary>
        public int Transport(FilePackageInfo package)
        {
            //若上传传输速度超标，则延迟执行
            while (SpeedManager.ExcessUpload(package.FileBytes.Length, ClientConfig.LimitUp, ClientConfig.MaxUp))
            {
                //强行延迟
                System.Threading.Thread.Sleep(1);
            }
            return this.LoadObj<int>(this.InvokeInThread("IFileUpload", "Transport", package.ToXml()));
        }

        public FileSeedState Suspend(FileSeedReadInfo seed)
        {
            try
            {
                //更新文件序列的状态和消息
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileUpload", "Suspend", seed.ToXml()));
                // The current run time is added to PassElapsed before CurrElapsed is cleared, so
                // the total is neither lost nor counted twice across pauses.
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

        /// <summary>
        /// Throws if the server reply matches ExceptionInfo; otherwise it returns when the server
        /// call returns, with no change to the seed.
        /// </summary>
        public void WaitEnding(FileSeedReadInfo seed)
        {
            //等待上传传输最后阶段，服务端确认并归档文件的时间
            LoadObj(this.InvokeNoThread("IFileUpload", "WaitEnding", seed.ToXml()));
        }

        public FileSeedStateInfo GetStateBytes(FileSeedReadInfo seed)
        {
            // Here the client pulls the state bytes from the server, whereas the download client
            // pushes them.
            return this.LoadXml<FileSeedStateInfo>(this.InvokeNoThread("IFileUpload", "GetStateBytes", seed.ToXml()));
        }

        public FileSeedState Completed(FileSeedReadInfo seed)
        {
            try
            {
                //更新文件序列状态
                seed.SeedState = this.LoadObj<FileSeedState>(this.InvokeNoThread("IFileUpload", "Completed", seed.ToXml()));
                // FinishDate is stamped only after the server accepts completion; on failure the
                // seed becomes Error and keeps its old FinishDate.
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

        public void Delete(FileSeedReadInfo seed)
        {
            try
            {
                // Only the server record is removed; the local source file stays in place.
                LoadObj(this.InvokeNoThread("IFileUpload", "Delete", seed.ToXml()));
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
