using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 创建客户端上传下载对象的工厂类
    /// </summary>
    public class ClientFactory
    {
        /// <summary>
        /// 取得上传对象
        /// </summary>
        public static IFileUpload FileUpload { get { return new ClientFileUpload(); } }
        /// <summary>
        /// 取得下载对象
        /// </summary>
        public static IFileDownload FileDownload { get { return new ClientFileDownload(); } }
    }
}
