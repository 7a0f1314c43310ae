/*
 * Asks IFileDownload.Transport for one block by UniqueID and byte offset. DownloadBlocks always
 * sets BlockLength to ClientConfig.BlockDown, even for the last block, and writes however many
 * bytes come back.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 下载时读取一块的请求
    /// </summary>
    public class ReadRequestInfo : XmlBaseInfo
    {
        private string uniqueId;
        private long position;
        private int blockLength;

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
        /// 块大小
        /// </summary>
        public int BlockLength
        {
            get { return blockLength; }
            set { blockLength = value; }
        }
    }
}
