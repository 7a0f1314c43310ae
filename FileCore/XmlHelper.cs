/*
 * Parses XML text into a new XmlDocument; malformed text throws XmlException to the caller.
 */
using System.Xml;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// Xml帮助方法
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// 将Xml字符串加载为Xml文档
        /// </summary>
        public static XmlDocument ToXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return doc;
        }
    }
}
