// Stand-in for the file service: the one SOAP method, handing each call to the object named.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Text;
using System.Web.Services;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileServer
{
    /// <summary>
    /// 文件服务替身：按接口名和方法名调用服务端对象
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    public class FileService : WebService
    {
        private static readonly Dictionary<string, object> services = new Dictionary<string, object>
        {
            { "IConfigManager", new ConfigManager() },
            { "IFileUpload", new ServerFileUpload() },
            { "IFileDownload", new ServerFileDownload() }
        };

        /// <summary>
        /// 调用服务端方法，返回结果的Xml或文本；出错时返回ExceptionInfo
        /// </summary>
        [WebMethod]
        public string Invoke(string interfaceName, string methodName, string paramXml)
        {
            try
            {
                object service;
                MethodInfo method = services.TryGetValue(interfaceName, out service) ? service.GetType().GetMethod(methodName) : null;
                if (method == null)
                {
                    throw new MissingMethodException(interfaceName, methodName);
                }
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = new object[parameters.Length];
                if (args.Length > 0)
                {
                    IXmlConvert arg = (IXmlConvert)Activator.CreateInstance(parameters[0].ParameterType);
                    arg.LoadXml(paramXml);
                    args[0] = arg;
                }
                object result = method.Invoke(service, args);
                return result is IXmlConvert ? ((IXmlConvert)result).ToXml() : Helper.ToStr(result);
            }
            catch (Exception ex)
            {
                ExceptionInfo info = new ExceptionInfo();
                info.Message = ex is TargetInvocationException ? ex.InnerException.Message : ex.Message;
                return info.ToXml();
            }
        }
    }

    /// <summary>
    /// 客户端配置，取自Web.config的appSettings
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// 返回ClientConfig.InitConfig读取的配置Xml
        /// </summary>
        public string GetClientConfigXml()
        {
            StringBuilder xml = new StringBuilder("<ClientConfig>");
            foreach (string key in new string[] { "LimitUp", "MaxUp", "LimitDown", "MaxDown", "BlockUp", "BlockDown", "Frequency", "ThreadCount" })
            {
                xml.AppendFormat("<{0}>{1}</{0}>", key, ConfigurationManager.AppSettings[key]);
            }
            return xml.Append("</ClientConfig>").ToString();
        }
    }
}
