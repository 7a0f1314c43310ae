/*
 * Holds the byte offset where a seed's block loop resumes. Empty builds a fresh instance on every
 * read, so no two callers share one.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 序列当前的块请求
    /// </summary>
    public class FileSeedRequestInfo : XmlBaseInfo
    {
        private long position;

        /// <summary>
        /// 每次取得一个新的空请求
        /// </summary>
        public static FileSeedRequestInfo Empty { get { return new FileSeedRequestInfo(); } }

        /// <summary>
        /// 请求块的位置
        /// </summary>
        public long Position
        {
            get { return position; }
            set { position = value; }
        }
    }
}
