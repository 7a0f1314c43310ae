/*
 * Serializes info objects by reflection. ToXml writes one element per public writable property
 * under a root named after the runtime type, LoadXml reads the elements back by property name, and
 * IsMatch checks only the root name. Nested IXmlConvert values are rebuilt with
 * Activator.CreateInstance, so their types need a public parameterless constructor.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 信息对象基类，每个可读写的公共属性对应一个Xml元素
    /// </summary>
    public abstract class XmlBaseInfo : IXmlConvert
    {
        /// <summary>
        /// 转换为Xml字符串：&lt;类名&gt;&lt;属性&gt;值&lt;/属性&gt;...&lt;/类名&gt;
        /// </summary>
        public virtual string ToXml()
        {
            StringBuilder xml = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter writer = XmlWriter.Create(xml, settings))
            {
                writer.WriteStartElement(this.GetType().Name);
                foreach (PropertyInfo property in this.GetType().GetProperties())
                {
                    // Read-only properties yield null and are skipped. This keeps out the static
                    // Empty properties, which would otherwise nest another object of the same type
                    // without end.
                    object value = property.CanWrite ? property.GetValue(this, null) : null;
                    if (value is IXmlConvert)
                    {
                        writer.WriteStartElement(property.Name);
                        // The raw write keeps the child's own root, giving
                        // <Request><FileSeedRequestInfo>…</FileSeedRequestInfo></Request>.
                        writer.WriteRaw(((IXmlConvert)value).ToXml());
                        writer.WriteEndElement();
                    }
                    else if (value != null)
                    {
                        writer.WriteElementString(property.Name, Helper.ToStr(value));
                    }
                }
                writer.WriteEndElement();
            }
            return xml.ToString();
        }

        /// <summary>
        /// 按元素名称读取各属性值，不论根元素名称
        /// </summary>
        public virtual void LoadXml(string xml)
        {
            XmlElement root = XmlHelper.ToXml(xml).DocumentElement;
            foreach (PropertyInfo property in this.GetType().GetProperties())
            {
                // A missing element leaves the property at its current value, and element order
                // doesn't matter.
                XmlElement node = root[property.Name];
                if (node == null || !property.CanWrite)
                {
                    continue;
                }
                if (typeof(IXmlConvert).IsAssignableFrom(property.PropertyType))
                {
                    IXmlConvert value = (IXmlConvert)Activator.CreateInstance(property.PropertyType);
                    value.LoadXml(node.InnerXml);
                    property.SetValue(this, value, null);
                }
                else
                {
                    // InnerText of an empty element is "", which Helper.ToObj cannot turn into a
                    // number or a date.
                    property.SetValue(this, Helper.ToObj(property.PropertyType, node.InnerText), null);
                }
            }
        }

        /// <summary>
        /// Xml字符串的根元素是否为本类型
        /// </summary>
        public bool IsMatch(string xml)
        {
            // Text that doesn't start with "<", such as a plain number, gives false without
            // parsing; malformed XML that does start with "<" throws XmlException.
            if (string.IsNullOrEmpty(xml) || !xml.StartsWith("<"))
            {
                return false;
            }
            return Helper.AreEqual(XmlHelper.ToXml(xml).DocumentElement.Name, this.GetType().Name);
        }
    }
}
