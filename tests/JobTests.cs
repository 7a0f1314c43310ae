/*
 * Runs the client's upload, download, seed-list, suspend-and-resume, delete and failure paths
 * against the service process that ServiceFixture starts. All tests share that one service, so the
 * seed tables, the client's static configuration and the thread list carry over from test to test.
 * The unique IDs and file types from NewRequest keep one test's seeds out of another's queries.
 * Expected block counts follow from the block lengths the service hands out.
 */
using System;
using System.IO;
using System.Threading;
using Brivato.Erp.FileCore;
using Brivato.Erp.FileExample;
using Xunit;

namespace Brivato.Erp.FileClient.Tests
{
    /// <summary>
    /// 客户端的各项工作，经由ClientConfig、ClientFactory和SOAP通道调用运行中的服务替身
    /// </summary>
    public class JobTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture service;

        public JobTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void InitConfigLoadsTheSettingsOfTheService()
        {
            // The expected values are the service's settings as read by InitConfig in the fixture.
            // BlockUp 1024 and BlockDown 512 are also the block lengths the service puts on new
            // seeds, which fixes the block counts asserted below.
            Assert.Equal(new object[] { true, 4096, true, 2048, 1024, 512, 0, 4 }, new object[] { ClientConfig.LimitUp, ClientConfig.MaxUp, ClientConfig.LimitDown, ClientConfig.MaxDown, ClientConfig.BlockUp, ClientConfig.BlockDown, ClientConfig.Frequency, ClientConfig.ThreadCount });
        }

        [Fact]
        public void UploadLeavesTheSameBytesWithTheService()
        {
            FileRequestInfo request = this.service.NewRequest(3500);
            // Upload runs Request, Start, every block, WaitEnding and Completed, so a Completed
            // state means the service found no missing block.
            Assert.Equal(FileSeedState.Completed, this.service.Upload(request).SeedState);
            Assert.Equal(File.ReadAllBytes(request.FromPath), this.service.Stored(request.UniqueID));
        }

        [Fact]
        public void DownloadWritesEveryBlockAndRenamesTheTempFile()
        {
            FileRequestInfo request = this.service.NewRequest(3500);
            this.service.Upload(request);
            IFileDownload download = ClientFactory.FileDownload;
            FileSeedWriteInfo seed = download.Request(request);
            download.Start(seed);
            // Start is expected to leave a temp file already at the full 3500 bytes before any
            // block is fetched.
            Assert.Equal(3500, new FileInfo(seed.TempToPath).Length);
            Program.DownloadBlocks(download, seed);
            // 3500 bytes in 512-byte blocks give (3500 + 511) / 512 = 7 state bytes, and the last
            // block holds 3500 - 6 * 512 = 428 bytes. Seeds[0] is this seed because the
            // condition's FileType is unique to this request.
            Assert.Equal(new byte[] { 1, 1, 1, 1, 1, 1, 1 }, download.GetSeedList(ServiceFixture.Cond(request)).Seeds[0].StateBytes);
            Assert.Equal(FileSeedState.Completed, download.Completed(seed));
            // Completed is expected to turn the temp file into ToPath, so the temp path must be
            // gone and ToPath must hold the uploaded bytes.
            Assert.False(File.Exists(seed.TempToPath));
            Assert.Equal(File.ReadAllBytes(request.FromPath), File.ReadAllBytes(request.ToPath));
        }

        [Fact]
        public void GetSeedListAnswersTheSeedsOfOneDocument()
        {
            FileRequestInfo request = this.service.NewRequest(100);
            this.service.Upload(request);
            // This download seed is only requested, never started, so it stays in the Waiting
            // state the service gives each new seed.
            ClientFactory.FileDownload.Request(request);
            FileSeedCondInfo cond = ServiceFixture.Cond(request);
            Assert.Equal(request.UniqueID, Assert.Single(ClientFactory.FileUpload.GetSeedList(cond).Seeds).UniqueID);
            Assert.Equal(FileSeedState.Waiting, Assert.Single(ClientFactory.FileDownload.GetSeedList(cond).Seeds).SeedState);
            // The service matches SystemID, FileModule and FileType together, so changing only the
            // type leaves no seed.
            cond.FileType = "another";
            Assert.Empty(ClientFactory.FileUpload.GetSeedList(cond).Seeds);
        }

        [Fact]
        public void SuspendedTransfersResumeWhereTheServiceStopped()
        {
            FileRequestInfo request = this.service.NewRequest(3500);
            byte[] bytes = File.ReadAllBytes(request.FromPath);
            IFileUpload upload = ClientFactory.FileUpload;
            FileSeedReadInfo readSeed = upload.Request(request);
            upload.Start(readSeed);
            // Position is left at 0, so this package is block 0 of the upload's 1024-byte blocks.
            FilePackageInfo package = new FilePackageInfo();
            package.UniqueID = request.UniqueID;
            package.FileBytes = new byte[1024];
            Array.Copy(bytes, package.FileBytes, 1024);
            Assert.Equal(1024, upload.Transport(package));
            Assert.Equal(FileSeedState.Suspended, upload.Suspend(readSeed));
            // 3500 bytes in 1024-byte blocks give four state bytes, and only index 0 was marked by
            // the package.
            Assert.Equal(new byte[] { 1, 0, 0, 0 }, upload.GetStateBytes(readSeed).StateBytes);
            readSeed = upload.Restore(readSeed);
            // Restore moves to the first unsent block, which is index 1, and 1 * 1024 gives 1024.
            Assert.Equal(1024, readSeed.Request.Position);
            Program.UploadBlocks(upload, readSeed);
            upload.WaitEnding(readSeed);
            Assert.Equal(bytes, this.service.Stored(request.UniqueID));

            IFileDownload download = ClientFactory.FileDownload;
            FileSeedWriteInfo writeSeed = download.Request(request);
            download.Start(writeSeed);
            ReadRequestInfo read = new ReadRequestInfo();
            read.UniqueID = request.UniqueID;
            // Position is left at 0 and 512 bytes are asked for, so the service returns block 0 of
            // the download.
            read.BlockLength = 512;
            File.WriteAllBytes(writeSeed.TempToPath, download.Transport(read));
            // The state byte is marked by hand, and Suspend carries the state bytes to the
            // service, which is where Restore looks for the first zero.
            writeSeed.StateBytes[0] = 1;
            Assert.Equal(FileSeedState.Suspended, download.Suspend(writeSeed));
            writeSeed = download.Restore(writeSeed);
            // The first zero is now index 1, so the restored position is 1 * 512 = 512.
            Assert.Equal(512, writeSeed.Request.Position);
            Program.DownloadBlocks(download, writeSeed);
            download.Completed(writeSeed);
            Assert.Equal(bytes, File.ReadAllBytes(request.ToPath));
        }

        [Fact]
        public void DeleteStopsTheSeedAndRemovesItsData()
        {
            FileRequestInfo request = this.service.NewRequest(2000);
            FileSeedReadInfo readSeed = this.service.Upload(request);
            IFileDownload download = ClientFactory.FileDownload;
            FileSeedWriteInfo writeSeed = download.Request(request);
            download.Start(writeSeed);
            download.Delete(writeSeed);
            // Delete is expected to set Stopped on the same seed object passed in, remove its temp
            // file and drop the service's entry.
            Assert.Equal(FileSeedState.Stopped, writeSeed.SeedState);
            Assert.False(File.Exists(writeSeed.TempToPath));
            Assert.Empty(download.GetSeedList(ServiceFixture.Cond(request)).Seeds);
            ClientFactory.FileUpload.Delete(readSeed);
            Assert.Equal(FileSeedState.Stopped, readSeed.SeedState);
            // Deleting the upload seed makes the service delete both its .up file and the stored
            // file, so reading the store fails.
            Assert.Throws<FileNotFoundException>(() => this.service.Stored(request.UniqueID));
            Assert.Empty(ClientFactory.FileUpload.GetSeedList(ServiceFixture.Cond(request)).Seeds);
        }

        [Fact]
        public void FailuresReachTheCallerAndLeaveTheSeedInError()
        {
            FileRequestInfo request = this.service.NewRequest(2000);
            IFileUpload upload = ClientFactory.FileUpload;
            IFileDownload download = ClientFactory.FileDownload;
            // No file is stored for this ID yet, so the download request must fail. Assert.Throws
            // needs exactly Exception rather than a subclass, and the message must carry the
            // UniqueID.
            Assert.Contains(request.UniqueID, Assert.Throws<Exception>(() => download.Request(request)).Message);
            FileSeedReadInfo readSeed = upload.Request(request);
            upload.Start(readSeed);
            // No block has been sent, so the service's WaitEnding finds zero state bytes and
            // throws with the UniqueID in its message, which the caller is expected to receive.
            Assert.Contains(request.UniqueID, Assert.Throws<Exception>(() => upload.WaitEnding(readSeed)).Message);

            // An existing ToPath must make the download request fail with IOException, and a
            // missing FromPath must make the upload request fail with FileNotFoundException.
            File.WriteAllText(request.ToPath, string.Empty);
            Assert.Throws<IOException>(() => download.Request(request));
            File.Delete(request.FromPath);
            Assert.Throws<FileNotFoundException>(() => upload.Request(request));

            // "unknown" is never registered, so the service's Find throws on each of these calls.
            // AssertError also checks that each call leaves the seed in Error.
            FileSeedReadInfo unknownRead = new FileSeedReadInfo();
            unknownRead.UniqueID = "unknown";
            unknownRead.FromPath = request.FromPath;
            FileSeedWriteInfo unknownWrite = new FileSeedWriteInfo();
            unknownWrite.UniqueID = "unknown";
            unknownWrite.ToPath = request.ToPath;
            AssertError(unknownRead, () => upload.Start(unknownRead));
            AssertError(unknownRead, () => upload.Suspend(unknownRead));
            AssertError(unknownRead, () => upload.Completed(unknownRead));
            AssertError(unknownRead, () => upload.Delete(unknownRead));
            AssertError(unknownWrite, () => download.Start(unknownWrite));
            AssertError(unknownWrite, () => download.Suspend(unknownWrite));
            AssertError(unknownWrite, () => download.Completed(unknownWrite));
            AssertError(unknownWrite, () => download.Delete(unknownWrite));
            // request.ToPath now exists as an empty file, so this seed points at a path that does
            // not exist, and the failed Start must not leave the temp file behind.
            unknownWrite.ToPath = request.ToPath + ".new";
            unknownWrite.TempToPath = request.TempToPath;
            AssertError(unknownWrite, () => download.Start(unknownWrite));
            Assert.False(File.Exists(unknownWrite.TempToPath));

            FileSeedStateInfo state = new FileSeedStateInfo();
            state.UniqueID = "unknown";
            state.StateBytes = new byte[1];
            // CanCall creates the thread entry for the ID, and the last save is set a minute back
            // so that a save is due.
            ThreadManager.CanCall(state.UniqueID, 1);
            ThreadManager.threadList[state.UniqueID].LastSaveState = DateTime.Now.AddMinutes(-1);
            // The call is made bare, so the test expects it to return even though the service's
            // Find throws for this ID. A save must still be due afterwards.
            download.SaveStateBytes(state);
            Assert.True(ThreadManager.NeedSaveStateBytes(state.UniqueID));
        }

        private static void AssertError(FileSeedInfo seed, Action call)
        {
            // The state is set to Running first, so ending in Error shows that the failing call
            // itself set it.
            seed.SeedState = FileSeedState.Running;
            Assert.ThrowsAny<Exception>(call);
            Assert.Equal(FileSeedState.Error, seed.SeedState);
        }

        [Fact]
        public void InvokeAsyncRaisesInvokeCompletedWithTheAnswer()
        {
            // Calls the service through the raw channel rather than ClientFactory. It waits up to
            // 30 seconds for InvokeCompleted before reading the XML that came back.
            FileServiceChannel channel = new FileServiceChannel();
            channel.Url = this.service.Url;
            string result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            channel.InvokeCompleted += (sender, e) => { result = e.Result; done.Set(); };
            channel.InvokeAsync("IConfigManager", "GetClientConfigXml", string.Empty);
            Assert.True(done.WaitOne(30000));
            // The answer is the config XML, whose BlockUp must match the value InitConfig loaded.
            Assert.Contains("<BlockUp>1024</BlockUp>", result);
        }
    }
}
