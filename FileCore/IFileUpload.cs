namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件上传
    /// </summary>
    public interface IFileUpload
    {
        /// <summary>
        /// 请求一个上传序列
        /// </summary>
        FileSeedReadInfo Request(FileRequestInfo request);
        /// <summary>
        /// 取得单据的上传序列列表
        /// </summary>
        FileSeedListInfo GetSeedList(FileSeedCondInfo cond);
        /// <summary>
        /// 恢复暂停的上传序列
        /// </summary>
        FileSeedReadInfo Restore(FileSeedInfo seed);
        /// <summary>
        /// 开始上传
        /// </summary>
        FileSeedState Start(FileSeedReadInfo seed);
        /// <summary>
        /// 上传一块，返回写入的字节数
        /// </summary>
        int Transport(FilePackageInfo package);
        /// <summary>
        /// 暂停上传
        /// </summary>
        FileSeedState Suspend(FileSeedReadInfo seed);
        /// <summary>
        /// 等待服务端确认并归档文件
        /// </summary>
        void WaitEnding(FileSeedReadInfo seed);
        /// <summary>
        /// 取得服务端的序列状态字节
        /// </summary>
        FileSeedStateInfo GetStateBytes(FileSeedReadInfo seed);
        /// <summary>
        /// 完成上传
        /// </summary>
        FileSeedState Completed(FileSeedReadInfo seed);
        /// <summary>
        /// 删除上传序列
        /// </summary>
        void Delete(FileSeedReadInfo seed);
    }
}
