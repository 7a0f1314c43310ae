/*
 * Serializes an error message as <ExceptionInfo><Message>…</Message></ExceptionInfo>, and a null
 * Message is left out. Empty is one shared instance, so a reply's root name can be checked with
 * IsMatch.
 */
namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 服务端返回的异常信息
    /// </summary>
    public class ExceptionInfo : XmlBaseInfo
    {
        private static readonly ExceptionInfo empty = new ExceptionInfo();
        private string message;

        /// <summary>
        /// 用于判断返回内容是否为异常信息的空对象
        /// </summary>
        public static ExceptionInfo Empty { get { return empty; } }

        /// <summary>
        /// 异常消息
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
