/*
 * Carries one upload block to IFileUpload.Transport: the seed's UniqueID, the byte offset where
 * the block belongs, and its bytes, which XmlBaseInfo writes as Base64.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 上传时的一块文件数据
    /// </summary>
    public class FilePackageInfo : XmlBaseInfo
    {
        private string uniqueId;
        private long position;
        private byte[] fileBytes;

        /// <summary>
        /// 单内唯一性标识
        /// </summary>
        public string UniqueID
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        /// <summary>
        /// 块的位置
        /// </summary>
        public long Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// 块的字节
        /// </summary>
        public byte[] FileBytes
        {
            // In the example the last block is shorter, holding only the bytes left after
            // Position.
            get { return fileBytes; }
            set { fileBytes = value; }
        }
    }
}
