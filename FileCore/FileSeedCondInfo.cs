/*
 * Filter for GetSeedList on IFileUpload or IFileDownload. It is built from the same SystemID,
 * FileModule and FileType as a FileRequestInfo but has no UniqueID, so it names a group of seeds
 * rather than one seed; null properties are left out of its XML.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 查询序列的单据条件
    /// </summary>
    public class FileSeedCondInfo : XmlBaseInfo
    {
        private string systemId;
        private string fileModule;
        private string fileType;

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
    }
}
