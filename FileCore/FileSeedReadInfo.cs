/*
 * Upload seed: FileSeedInfo plus FromPath, the local file that UploadBlocks reads in full before
 * sending blocks.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 上传序列信息
    /// </summary>
    public class FileSeedReadInfo : FileSeedInfo
    {
        private string fromPath;

        /// <summary>
        /// 源文件路径
        /// </summary>
        public string FromPath
        {
            get { return fromPath; }
            set { fromPath = value; }
        }
    }
}
