/*
 * Holds the state of one transfer seed: its identity, the file and block sizes, per-block progress
 * flags, status, timing and the block request to continue from. FileSeedReadInfo and
 * FileSeedWriteInfo extend it with local paths for upload and download. All properties round-trip
 * through XmlBaseInfo, so each must stay a public read-write property whose type Helper can
 * convert or that implements IXmlConvert.
 */
using System;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件传输序列信息
    /// </summary>
    public class FileSeedInfo : XmlBaseInfo
    {
        private string systemId;
        private string fileModule;
        private string fileType;
        private string uniqueId;
        private long fileLength;
        /// <summary>
        /// Block n starts at byte n * BlockLength. With FileLength 10,000 and BlockLength 4,096
        /// there are 3 blocks, at 0, 4,096 and 8,192, and the last is 1,808 bytes long.
        /// </summary>
        private int blockLength;
        private long position;
        /// <summary>
        /// Holds one flag per block at index offset / BlockLength, and is written as Base64 in the
        /// XML.
        /// </summary>
        private byte[] stateBytes;
        /// <summary>
        /// Defaults to Waiting, the first enum value, and travels as the member name, for example
        /// "Running".
        /// </summary>
        private FileSeedState seedState;
        /// <summary>
        /// Unset dates stay DateTime.MinValue, which equals Helper.MIN_DATETIME, and are still
        /// written because ToXml skips only null values.
        /// </summary>
        private DateTime startDate;
        private DateTime toggleDate;
        private DateTime finishDate;
        private long passElapsed;
        private long currElapsed;
        /// <summary>
        /// Written as
        /// &lt;Request&gt;&lt;FileSeedRequestInfo&gt;…&lt;/FileSeedRequestInfo&gt;&lt;/Request&gt;.
        /// When it is null the element is left out and LoadXml keeps the field null, while the
        /// example's block loops read Request.Position.
        /// </summary>
        private FileSeedRequestInfo request;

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
        /// 每次传输的块大小
        /// </summary>
        public int BlockLength
        {
            get { return blockLength; }
            set { blockLength = value; }
        }
        /// <summary>
        /// 第一个未传输块的位置
        /// </summary>
        public long Position
        {
            get { return position; }
            set { position = value; }
        }
        /// <summary>
        /// 序列状态字节，每块一个字节，1为已传输
        /// </summary>
        public byte[] StateBytes
        {
            get { return stateBytes; }
            set { stateBytes = value; }
        }
        /// <summary>
        /// 序列状态
        /// </summary>
        public FileSeedState SeedState
        {
            get { return seedState; }
            set { seedState = value; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        /// <summary>
        /// 最近一次开始或恢复的时间
        /// </summary>
        public DateTime ToggleDate
        {
            get { return toggleDate; }
            set { toggleDate = value; }
        }
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime FinishDate
        {
            get { return finishDate; }
            set { finishDate = value; }
        }
        /// <summary>
        /// 以往各次传输累计耗时
        /// </summary>
        public long PassElapsed
        {
            get { return passElapsed; }
            set { passElapsed = value; }
        }
        /// <summary>
        /// 本次传输耗时
        /// </summary>
        public long CurrElapsed
        {
            get { return currElapsed; }
            set { currElapsed = value; }
        }
        /// <summary>
        /// 当前的块请求
        /// </summary>
        public FileSeedRequestInfo Request
        {
            get { return request; }
            set { request = value; }
        }
    }
}
