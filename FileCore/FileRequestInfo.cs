/*
 * Describes one file for IFileUpload.Request or IFileDownload.Request: the SystemID, FileModule
 * and FileType group, the UniqueID inside it, the file's length and the local paths. The example
 * builds one instance and passes it to both Request calls, so the download refers to the same
 * UniqueID as the upload.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件上传或下载的请求信息
    /// </summary>
    public class FileRequestInfo : XmlBaseInfo
    {
        private string systemId;
        private string fileModule;
        private string fileType;
        private string uniqueId;
        /// <summary>
        /// This is a long, so lengths past 2 GB fit; the example takes it from FileInfo.Length of
        /// FromPath.
        /// </summary>
        private long fileLength;
        private string fromPath;
        private string toPath;
        /// <summary>
        /// DownloadBlocks opens this path with FileMode.Open, so the file must already exist before
        /// any block arrives; the example sets it to ToPath plus ".tmp".
        /// </summary>
        private string tempToPath;

        /// <summary>
        /// 系统标识
        /// </summary>
        public string SystemID
        {
            get { return systemId; }
            set { systemId = value; }
        }
        /// <summary>
        /// 文件所属模块
        /// </summary>
        public string FileModule
        {
            get { return fileModule; }
            set { fileModule = value; }
        }
        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }
        /// <summary>
        /// 单内唯一性标识
        /// </summary>
        public string UniqueID
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        /// <summary>
        /// 文件长度
        /// </summary>
        public long FileLength
        {
            get { return fileLength; }
            set { fileLength = value; }
        }
        /// <summary>
        /// 源文件路径
        /// </summary>
        public string FromPath
        {
            get { return fromPath; }
            set { fromPath = value; }
        }
        /// <summary>
        /// 目标文件路径
        /// </summary>
        public string ToPath
        {
            get { return toPath; }
            set { toPath = value; }
        }
        /// <summary>
        /// 下载时的临时文件路径
        /// </summary>
        public string TempToPath
        {
            get { return tempToPath; }
            set { tempToPath = value; }
        }
    }
}
