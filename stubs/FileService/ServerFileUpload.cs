// Stand-in for the file service: the upload side.
using System;
using System.IO;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileServer
{
    /// <summary>
    /// 服务端文件上传：块写入上传文件，全部到达后成为UniqueID的存储文件
    /// </summary>
    public class ServerFileUpload : ServerSeeds<FileSeedReadInfo>, IFileUpload
    {
        #region IFileUpload 成员

        public FileSeedReadInfo Request(FileRequestInfo request)
        {
            FileManager.CreateNew(Store(request.UniqueID + ".up"), request.FileLength);
            FileSeedReadInfo seed = new FileSeedReadInfo();
            seed.FromPath = request.FromPath;
            return this.NewSeed(seed, request, request.FileLength, "BlockUp");
        }

        public FileSeedReadInfo Restore(FileSeedInfo seed)
        {
            return this.RestoreSeed(seed);
        }

        public FileSeedState Start(FileSeedReadInfo seed)
        {
            return this.SetState(seed, FileSeedState.Running);
        }

        public int Transport(FilePackageInfo package)
        {
            FileSeedReadInfo seed = this.Find(package.UniqueID);
            using (FileStream stream = new FileStream(Store(package.UniqueID + ".up"), FileMode.Open))
            {
                stream.Position = package.Position;
                stream.Write(package.FileBytes, 0, package.FileBytes.Length);
            }
            seed.StateBytes[package.Position / seed.BlockLength] = 1;
            return package.FileBytes.Length;
        }

        public FileSeedState Suspend(FileSeedReadInfo seed)
        {
            return this.SetState(seed, FileSeedState.Suspended);
        }

        public void WaitEnding(FileSeedReadInfo seed)
        {
            if (Array.IndexOf(this.Find(seed.UniqueID).StateBytes, (byte)0) >= 0)
            {
                throw new InvalidOperationException("文件还有未上传的块：" + seed.UniqueID);
            }
            File.Delete(Store(seed.UniqueID));
            FileManager.Rename(Store(seed.UniqueID + ".up"), Store(seed.UniqueID));
        }

        public FileSeedStateInfo GetStateBytes(FileSeedReadInfo seed)
        {
            FileSeedStateInfo state = new FileSeedStateInfo();
            state.UniqueID = seed.UniqueID;
            state.StateBytes = this.Find(seed.UniqueID).StateBytes;
            return state;
        }

        public FileSeedState Completed(FileSeedReadInfo seed)
        {
            return this.SetState(seed, FileSeedState.Completed);
        }

        public void Delete(FileSeedReadInfo seed)
        {
            this.seeds.Remove(this.Find(seed.UniqueID).UniqueID);
            File.Delete(Store(seed.UniqueID + ".up"));
            File.Delete(Store(seed.UniqueID));
        }

        #endregion
    }
}
