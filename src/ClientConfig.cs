/*
 * Holds the client-wide transfer settings as static fields that are filled once from the server.
 * InitConfig stores the service URL, calls IConfigManager.GetClientConfigXml through its own
 * FileServiceChannel, and copies each element found under ClientConfig into the matching field.
 * Until InitConfig succeeds, every setting keeps its default of false or 0. Other code reads these
 * values through the read-only properties: SpeedManager receives LimitUp/MaxUp and
 * LimitDown/MaxDown, and ThreadManager reads Frequency.
 */
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 客户端配置
    /// </summary>
    public class ClientConfig
    {
        /// <summary>
        /// 是否已经初始化
        /// </summary>
        private static bool initConfig = false;
        /// <summary>
        /// 服务端提供远程服务的路径
        /// </summary>
        private static string fileServiceUrl;
        /// <summary>
        /// 是否限定上传速度
        /// </summary>
        private static bool limitUp;
        /// <summary>
        /// 一个KB字节中第最大传输速度，这里一个值为1024
        /// </summary>
        private static int maxUp;
        /// <summary>
        /// 是否限定下载速度
        /// </summary>
        private static bool limitDown;
        /// <summary>
        /// 一个KB字节中第最大传输速度，这里一个值为1024
        /// </summary>
        private static int maxDown;
        /// <summary>
        /// 上传时客户端一次性上传的块大小
        /// </summary>
        private static int blockUp;
        /// <summary>
        /// 下载时客户端一次性请求服务端返回的块大小
        /// </summary>
        private static int blockDown;
        /// <summary>
        /// 每次修改客户端上传或下载的序列状态字节的频率值，单位为秒
        /// </summary>
        private static int frequency;
        /// <summary>
        /// 单个单据允许多线程异步并发访问的线程最大数量
        /// </summary>
        private static int threadCount;

        /// <summary>
        /// 服务端提供远程服务的路径
        /// </summary>
        public static string FileServiceUrl { get { return fileServiceUrl; } }
        /// <summary>
        /// 是否限定上传速度
        /// </summary>
        public static bool LimitUp { get { return limitUp; } }
        /// <summary>
        /// 一个KB字节中第最大传输速度，这里一个值为1024
        /// </summary>
        public static int MaxUp { get { return maxUp; } }
        /// <summary>
        /// 是否限定下载速度
        /// </summary>
        public static bool LimitDown { get { return limitDown; } }
        /// <summary>
        /// 一个KB字节中第最大传输速度，这里一个值为1024
        /// </summary>
        public static int MaxDown { get { return maxDown; } }
        /// <summary>
        /// 上传时客户端一次性上传的块大小
        /// </summary>
        public static int BlockUp { get { return blockUp; } }
        /// <summary>
        ///  下载时客户端一次性请求服务端返回的块大小
        /// </summary>
        public static int BlockDown { get { return blockDown; } }
        /// <summary>
        /// 每次修改上传或下载的序列状态字节的频率值，单位为秒
        /// </summary>
        public static int Frequency { get { return frequency; } }
        /// <summary>
        /// 单个单据允许多线程异步并发访问的线程最大数量
        /// </summary>
        public static int ThreadCount { get { return threadCount; } }

        /// <summary>
        /// 初始化客户端全局配置对象
        /// </summary>
        public static void InitConfig(string fileServiceUrl)
        {
            //读取远端客户端配置
            if (!initConfig)
            {
                // The URL is stored before the remote call, so if the call or the parsing throws,
                // FileServiceUrl already holds the new value while initConfig stays false and a
                // later call tries again.
                ClientConfig.fileServiceUrl = fileServiceUrl;
                // A separate channel is built here instead of the shared one in BaseClientObject,
                // so fetching the configuration neither creates the shared channel nor fixes its
                // URL.
                FileServiceChannel channel = new FileServiceChannel();
                channel.Url = ClientConfig.FileServiceUrl;
                // The config request sends an empty parameter string, and the reply is parsed
                // straight as XML without the ExceptionInfo check that BaseClientObject applies.
                string configXml = channel.Invoke("IConfigManager", "GetClientConfigXml", string.Empty);

                System.Xml.XmlDocument doc = XmlHelper.ToXml(configXml);
                System.Xml.XmlNode root = null;

                // Each element is optional: a missing node leaves its field unchanged. The XPath
                // prefix "//" finds a ClientConfig element anywhere in the document, so a reply
                // containing <ClientConfig><MaxUp>64</MaxUp></ClientConfig> sets only maxUp, to
                // 64.
                root = doc.SelectSingleNode("//ClientConfig/LimitUp");
                if (root != null) limitUp = (bool)Helper.ToObj(typeof(bool), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/MaxUp");
                if (root != null) maxUp = (int)Helper.ToObj(typeof(int), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/LimitDown");
                if (root != null) limitDown = (bool)Helper.ToObj(typeof(bool), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/MaxDown");
                if (root != null) maxDown = (int)Helper.ToObj(typeof(int), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/Frequency");
                if (root != null) frequency = (int)Helper.ToObj(typeof(int), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/ThreadCount");
                if (root != null) threadCount = (int)Helper.ToObj(typeof(int), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/BlockUp");
                if (root != null) blockUp = (int)Helper.ToObj(typeof(int), root.InnerText);
                root = doc.SelectSingleNode("//ClientConfig/BlockDown");
                if (root != null) blockDown = (int)Helper.ToObj(typeof(int), root.InnerText);

                // The flag is set only after all parsing succeeds, so an exception above leaves
                // the settings to be read again on the next call. Once the flag is set, further
                // calls are ignored, even those with a different URL.
                initConfig = true;
            }
        }
    }
}
