namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件序列状态
    /// </summary>
    public enum FileSeedState
    {
        /// <summary>
        /// 等待开始
        /// </summary>
        Waiting,
        /// <summary>
        /// 正在传输
        /// </summary>
        Running,
        /// <summary>
        /// 已暂停
        /// </summary>
        Suspended,
        /// <summary>
        /// 已完成
        /// </summary>
        Completed,
        /// <summary>
        /// 已停止
        /// </summary>
        Stopped,
        /// <summary>
        /// 出错
        /// </summary>
        Error
    }
}
