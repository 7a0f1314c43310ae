/*
 * Runs one upload and one download of the same file against the service named by args[0], going
 * through ClientConfig and ClientFactory. Main builds a single FileRequestInfo and uploads it with
 * Request, Start, UploadBlocks, WaitEnding and Completed. It then lists the seeds of its group and
 * downloads with Request, Start, DownloadBlocks and Completed to FromPath plus ".download". Both
 * block loops step by a configured block size from the seed's Request.Position and bracket every
 * Transport with WaitCall and ThreadManager.CallBack. Any exception prints its message and makes
 * the exit code 1.
 */
using System;
using System.IO;
using System.Threading;
using Brivato.Erp.FileClient;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileExample
{
    /// <summary>
    /// 示例：Example.exe 服务地址 文件，上传文件、列出单据的序列，再下载到文件旁边
    /// </summary>
    public class Program
    {
        /// <summary>
        /// 运行示例，出错时打印消息并返回1
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                // A missing argument throws IndexOutOfRangeException, which the catch turns into
                // exit code 1.
                ClientConfig.InitConfig(args[0]);
                FileRequestInfo request = new FileRequestInfo();
                request.SystemID = "Example";
                request.FileModule = "Documents";
                request.FileType = "Attachment";
                // The "N" format gives 32 hex digits without hyphens, and a new id each run keeps
                // runs apart.
                request.UniqueID = Guid.NewGuid().ToString("N");
                request.FromPath = Path.GetFullPath(args[1]);
                request.FileLength = new FileInfo(request.FromPath).Length;
                request.ToPath = request.FromPath + ".download";
                request.TempToPath = request.ToPath + ".tmp";
                Console.WriteLine("UniqueID {0}: {1}, {2} bytes", request.UniqueID, request.FromPath, request.FileLength);

                IFileUpload upload = ClientFactory.FileUpload;
                FileSeedReadInfo readSeed = upload.Request(request);
                upload.Start(readSeed);
                UploadBlocks(upload, readSeed);
                upload.WaitEnding(readSeed);
                // Arguments are evaluated left to right, so StateBytes is read before Completed
                // runs.
                Console.WriteLine("upload: {0} blocks of {1} bytes, {2}", readSeed.StateBytes.Length, ClientConfig.BlockUp, upload.Completed(readSeed));

                FileSeedCondInfo cond = new FileSeedCondInfo();
                cond.SystemID = request.SystemID;
                cond.FileModule = request.FileModule;
                cond.FileType = request.FileType;
                foreach (FileSeedInfo seed in upload.GetSeedList(cond).Seeds)
                {
                    Console.WriteLine("listed: {0}, {1} bytes, {2}", seed.UniqueID, seed.FileLength, seed.SeedState);
                }

                IFileDownload download = ClientFactory.FileDownload;
                // Reuses the upload's request, so the download asks for the same UniqueID.
                FileSeedWriteInfo writeSeed = download.Request(request);
                download.Start(writeSeed);
                DownloadBlocks(download, writeSeed);
                Console.WriteLine("download: {0} blocks of {1} bytes, {2}", writeSeed.StateBytes.Length, ClientConfig.BlockDown, download.Completed(writeSeed));
                Console.WriteLine("saved to {0}, {1} bytes", writeSeed.ToPath, new FileInfo(writeSeed.ToPath).Length);
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// 从序列的请求位置起上传其余各块
        /// </summary>
        public static void UploadBlocks(IFileUpload upload, FileSeedReadInfo seed)
        {
            // The whole file is held in memory, and bytes.Length, not FileLength, bounds the loop.
            byte[] bytes = File.ReadAllBytes(seed.FromPath);
            // A 10,000-byte file with BlockUp 4,096 and Request.Position 0 sends blocks at 0,
            // 4,096 and 8,192, the last one 1,808 bytes. Starting at 4,096 sends only the last two
            // blocks, whatever StateBytes shows.
            for (long position = seed.Request.Position; position < bytes.Length; position += ClientConfig.BlockUp)
            {
                FilePackageInfo package = new FilePackageInfo();
                package.UniqueID = seed.UniqueID;
                package.Position = position;
                package.FileBytes = new byte[Math.Min(ClientConfig.BlockUp, bytes.Length - position)];
                Array.Copy(bytes, position, package.FileBytes, 0, package.FileBytes.Length);
                // Each OpenCall made by WaitCall is paired with CallBack in the finally block,
                // even when Transport throws.
                WaitCall(seed.UniqueID);
                try
                {
                    upload.Transport(package);
                }
                finally
                {
                    ThreadManager.CallBack(seed.UniqueID);
                }
            }
        }

        /// <summary>
        /// 从序列的请求位置起下载其余各块，写入临时文件并保存状态字节
        /// </summary>
        public static void DownloadBlocks(IFileDownload download, FileSeedWriteInfo seed)
        {
            // FileMode.Open throws FileNotFoundException unless the temp file already exists. The
            // file is not truncated, so blocks from an earlier run stay in place.
            using (FileStream temp = new FileStream(seed.TempToPath, FileMode.Open))
            {
                for (long position = seed.Request.Position; position < seed.FileLength; position += ClientConfig.BlockDown)
                {
                    ReadRequestInfo request = new ReadRequestInfo();
                    request.UniqueID = seed.UniqueID;
                    request.Position = position;
                    request.BlockLength = ClientConfig.BlockDown;
                    WaitCall(seed.UniqueID);
                    byte[] bytes;
                    try
                    {
                        bytes = download.Transport(request);
                    }
                    finally
                    {
                        ThreadManager.CallBack(seed.UniqueID);
                    }
                    // Seeking to the offset places each block correctly, whatever the order or
                    // length of earlier writes.
                    temp.Position = position;
                    temp.Write(bytes, 0, bytes.Length);
                    // Offset 8,192 with BlockDown 4,096 sets the flag at index 2.
                    seed.StateBytes[position / ClientConfig.BlockDown] = 1;
                    FileSeedStateInfo state = new FileSeedStateInfo();
                    state.UniqueID = seed.UniqueID;
                    state.StateBytes = seed.StateBytes;
                    // The whole flag array is saved after each block, and only once the block is
                    // written, so a block whose write throws is not marked.
                    download.SaveStateBytes(state);
                }
            }
        }

        /// <summary>
        /// 等到本序列可以调用，再登记一次调用
        /// </summary>
        private static void WaitCall(string uniqueId)
        {
            // Polls every millisecond until CanCall allows this seed under ThreadCount.
            while (!ThreadManager.CanCall(uniqueId, ClientConfig.ThreadCount))
            {
                Thread.Sleep(1);
            }
            ThreadManager.OpenCall(uniqueId);
        }
    }
}
