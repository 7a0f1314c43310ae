/*
 * Starts the file service under mono on a free local port, waits for its first line of output,
 * points ClientConfig at it, and kills the process when JobTests is done. Helpers create a request
 * with its own random file, run a whole upload, read what the service stored and build the
 * seed-list condition for a request. The assembly attribute runs tests one at a time, since they
 * share this process and the client's static state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Brivato.Erp.FileCore;
using Brivato.Erp.FileExample;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brivato.Erp.FileClient.Tests
{
    /// <summary>
    /// 在空闲端口上启动文件服务替身，并用它初始化客户端配置
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Goes four levels up from the test output folder, then into the service stub's folder.
        /// The same path is passed to the service and read back by Stored.
        /// </summary>
        public readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/FileService"));
        public readonly string Url;
        private readonly Process service;

        public ServiceFixture()
        {
            // Port 0 makes the system choose a free port. The listener is stopped before the
            // service binds that port, so it stays free only if nothing else takes it in between.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}/bin/FileService.exe\" {1} \"{0}\"", this.Root, port));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            this.service = Process.Start(start);
            // Blocks until the service writes its first line, which is taken as the sign that it
            // is listening before InitConfig calls it.
            this.service.StandardOutput.ReadLine();
            this.Url = "http://localhost:" + port + "/FileService.asmx";
            // Loads the client settings from this service; JobTests checks these values.
            ClientConfig.InitConfig(this.Url);
        }

        public void Dispose()
        {
            this.service.Kill();
        }

        /// <summary>
        /// 新的单据与文件：几块随机字节，下载目标在同一临时目录
        /// </summary>
        public FileRequestInfo NewRequest(int length)
        {
            // Each request gets its own folder, so its source, target and temp files never clash
            // with another test's.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            byte[] bytes = new byte[length];
            new Random().NextBytes(bytes);
            FileRequestInfo request = new FileRequestInfo();
            request.SystemID = "Tests";
            request.FileModule = "Jobs";
            // A fresh FileType makes Cond match only this request's seeds, even though the service
            // keeps seeds from earlier tests.
            request.FileType = Guid.NewGuid().ToString("N");
            request.UniqueID = Guid.NewGuid().ToString("N");
            request.FromPath = Path.Combine(folder, "from.bin");
            // The service sizes the .up file and the state bytes from this length, so it must
            // equal the number of bytes written below.
            request.FileLength = length;
            request.ToPath = Path.Combine(folder, "to.bin");
            request.TempToPath = Path.Combine(folder, "to.tmp");
            File.WriteAllBytes(request.FromPath, bytes);
            return request;
        }

        /// <summary>
        /// 上传整个文件直到完成
        /// </summary>
        public FileSeedReadInfo Upload(FileRequestInfo request)
        {
            // The order matters: WaitEnding throws while any block is missing, and only after that
            // does it rename the .up file to the stored one.
            IFileUpload upload = ClientFactory.FileUpload;
            FileSeedReadInfo seed = upload.Request(request);
            upload.Start(seed);
            Program.UploadBlocks(upload, seed);
            upload.WaitEnding(seed);
            upload.Completed(seed);
            return seed;
        }

        /// <summary>
        /// 服务端保存的文件字节
        /// </summary>
        public byte[] Stored(string uniqueId)
        {
            // Throws FileNotFoundException when the service holds no file for the ID, as after
            // Delete.
            return File.ReadAllBytes(Path.Combine(this.Root, "Store", uniqueId));
        }

        /// <summary>
        /// 请求所属单据的查询条件
        /// </summary>
        public static FileSeedCondInfo Cond(FileRequestInfo request)
        {
            FileSeedCondInfo cond = new FileSeedCondInfo();
            cond.SystemID = request.SystemID;
            cond.FileModule = request.FileModule;
            cond.FileType = request.FileType;
            return cond;
        }
    }
}
