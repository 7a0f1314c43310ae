namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件下载
    /// </summary>
    public interface IFileDownload
    {
        /// <summary>
        /// 请求一个下载序列
        /// </summary>
        FileSeedWriteInfo Request(FileRequestInfo request);
        /// <summary>
        /// 取得单据的下载序列列表
        /// </summary>
        FileSeedListInfo GetSeedList(FileSeedCondInfo cond);
        /// <summary>
        /// 恢复暂停的下载序列
        /// </summary>
        FileSeedWriteInfo Restore(FileSeedInfo seed);
        /// <summary>
        /// 开始下载
        /// </summary>
        FileSeedState Start(FileSeedWriteInfo seed);
        /// <summary>
        /// 下载一块
        /// </summary>
        byte[] Transport(ReadRequestInfo request);
        /// <summary>
        /// 保存序列状态字节
        /// </summary>
        void SaveStateBytes(FileSeedStateInfo seedState);
        /// <summary>
        /// 暂停下载
        /// </summary>
        FileSeedState Suspend(FileSeedWriteInfo seed);
        /// <summary>
        /// 完成下载
        /// </summary>
        FileSeedState Completed(FileSeedWriteInfo seed);
        /// <summary>
        /// 删除下载序列
        /// </summary>
        void Delete(FileSeedWriteInfo seed);
    }
}
