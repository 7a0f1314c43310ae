namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 可与Xml字符串互相转换的对象
    /// </summary>
    public interface IXmlConvert
    {
        /// <summary>
        /// 转换为Xml字符串
        /// </summary>
        string ToXml();

        /// <summary>
        /// 从Xml字符串加载
        /// </summary>
        void LoadXml(string xml);
    }
}
