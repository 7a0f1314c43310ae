/*
 * Pairs a UniqueID with the per-block flags so they can travel without the rest of the seed;
 * DownloadBlocks sends one to SaveStateBytes after every block.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 序列状态字节信息
    /// </summary>
    public class FileSeedStateInfo : XmlBaseInfo
    {
        private string uniqueId;
        private byte[] stateBytes;

        /// <summary>
        /// 单内唯一性标识
        /// </summary>
        public string UniqueID
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        /// <summary>
        /// 序列状态字节
        /// </summary>
        public byte[] StateBytes
        {
            get { return stateBytes; }
            set { stateBytes = value; }
        }
    }
}
