// Stand-in for the file service: the download side.
using System;
using System.IO;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileServer
{
    /// <summary>
    /// 服务端文件下载：按块读取UniqueID的存储文件
    /// </summary>
    public class ServerFileDownload : ServerSeeds<FileSeedWriteInfo>, IFileDownload
    {
        #region IFileDownload 成员

        public FileSeedWriteInfo Request(FileRequestInfo request)
        {
            FileManager.Exists(Store(request.UniqueID));
            FileSeedWriteInfo seed = new FileSeedWriteInfo();
            seed.ToPath = request.ToPath;
            seed.TempToPath = request.TempToPath;
            return this.NewSeed(seed, request, new FileInfo(Store(request.UniqueID)).Length, "BlockDown");
        }

        public FileSeedWriteInfo Restore(FileSeedInfo seed)
        {
            return this.RestoreSeed(seed);
        }

        public FileSeedState Start(FileSeedWriteInfo seed)
        {
            return this.SetState(seed, FileSeedState.Running);
        }

        public byte[] Transport(ReadRequestInfo request)
        {
            using (FileStream stream = File.OpenRead(Store(request.UniqueID)))
            {
                stream.Position = request.Position;
                byte[] bytes = new byte[Math.Min(request.BlockLength, stream.Length - request.Position)];
                stream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
        }

        public void SaveStateBytes(FileSeedStateInfo seedState)
        {
            this.Find(seedState.UniqueID).StateBytes = seedState.StateBytes;
        }

        public FileSeedState Suspend(FileSeedWriteInfo seed)
        {
            this.Find(seed.UniqueID).StateBytes = seed.StateBytes;
            return this.SetState(seed, FileSeedState.Suspended);
        }

        public FileSeedState Completed(FileSeedWriteInfo seed)
        {
            return this.SetState(seed, FileSeedState.Completed);
        }

        public void Delete(FileSeedWriteInfo seed)
        {
            this.seeds.Remove(this.Find(seed.UniqueID).UniqueID);
        }

        #endregion
    }
}
