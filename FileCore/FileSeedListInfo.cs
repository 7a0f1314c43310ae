/*
 * Serializes a list of seeds as one child element per seed under <FileSeedListInfo>. It overrides
 * XmlBaseInfo because a List is not IXmlConvert and would otherwise be written as a single text
 * value through Helper.ToStr.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 文件序列列表，每个序列为一个子元素
    /// </summary>
    public class FileSeedListInfo : XmlBaseInfo
    {
        private List<FileSeedInfo> seeds = new List<FileSeedInfo>();

        /// <summary>
        /// 文件序列
        /// </summary>
        public List<FileSeedInfo> Seeds
        {
            get { return seeds; }
            set { seeds = value; }
        }

        /// <summary>
        /// 转换为Xml字符串
        /// </summary>
        public override string ToXml()
        {
            StringBuilder xml = new StringBuilder("<FileSeedListInfo>");
            foreach (FileSeedInfo seed in this.seeds)
            {
                xml.Append(seed.ToXml());
            }
            return xml.Append("</FileSeedListInfo>").ToString();
        }

        /// <summary>
        /// 从Xml字符串加载
        /// </summary>
        public override void LoadXml(string xml)
        {
            // Replaces the list, so earlier seeds are dropped; a root with no children gives an
            // empty list.
            this.seeds = new List<FileSeedInfo>();
            foreach (XmlNode node in XmlHelper.ToXml(xml).DocumentElement.ChildNodes)
            {
                FileSeedInfo seed = new FileSeedInfo();
                // Each child loads as a plain FileSeedInfo whatever its root name, so subclass
                // elements such as FromPath are ignored.
                seed.LoadXml(node.OuterXml);
                this.seeds.Add(seed);
            }
        }
    }
}
