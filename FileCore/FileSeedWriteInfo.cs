/*
 * Download seed: FileSeedInfo plus target and temporary paths, and a way to reset its block flags.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 下载序列信息
    /// </summary>
    public class FileSeedWriteInfo : FileSeedInfo
    {
        private string toPath;
        private string tempToPath;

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

        /// <summary>
        /// 按块数初始化序列状态字节，每块一个未传输的0
        /// </summary>
        public void InitStates()
        {
            // Ceiling division gives the block count. FileLength 10,000 and BlockLength 4,096 give
            // (10,000 + 4,095) / 4,096 = 3 zero flags; a length of 0 gives an empty array, and a
            // BlockLength of 0 throws DivideByZeroException.
            this.StateBytes = new byte[(this.FileLength + this.BlockLength - 1) / this.BlockLength];
        }
    }
}
