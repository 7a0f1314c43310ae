/*
 * Base for the upload and download clients. It holds one static FileServiceChannel, created on
 * first use under lockObj and pointed at ClientConfig.FileServiceUrl. Every remote call goes
 * through that channel as an interface name, a method name and an XML string, and the XML reply is
 * turned into a result or an exception. The channel copies the URL only when it is first built, so
 * ClientConfig.InitConfig must run before the first remote call or the channel keeps whatever URL
 * was set at that moment.
 */
using System;
using Brivato.Erp.FileCore;

namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 所有文件管理器多线程同步锁
    /// </summary>
    public class BaseClientObject
    {
        /// <summary>
        /// 所有文件管理器多线程同步锁
        /// </summary>
        protected static object lockObj = new object();
        /// <summary>
        /// 静态服务对象，调用服务端远程方法
        /// </summary>
        private static FileServiceChannel channel;

        /// <summary>
        /// 解析异常信息或返回对象的Xml字符串
        /// 异常正常抛出 | 成功返回T类型的对象
        /// </summary>
        /// <typeparam name="T">解析目标对象类型</typeparam>
        /// <param name="paramXml">传入的Xml字符串参数</param>
        /// <returns>返回解析后的T类对象</returns>
        protected T LoadXml<T>(string paramXml) where T : IXmlConvert, new()
        {
            // A reply that ExceptionInfo.Empty matches is treated as a server error and its
            // Message is rethrown as a plain Exception, so callers see a failed remote call as an
            // exception and never as a value. Any other reply is loaded into a fresh T.
            T target;

            //是返回对象
            if (!ExceptionInfo.Empty.IsMatch(paramXml))
            {
                target = new T();
                target.LoadXml(paramXml);
                return target;
            }
            //是异常对象
            else
            {
                ExceptionInfo ex = new ExceptionInfo();
                ex.LoadXml(paramXml);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 解析异常信息或返回指定类型的数据，该数据类型不是XmlBaseInfo的子类
        /// </summary>
        /// <typeparam name="T">解析目标对象类型</typeparam>
        /// <param name="paramXml">传入的Xml字符串参数</param>
        /// <returns>返回解析后的T类对象</returns>
        protected T LoadObj<T>(string paramXml)
        {
            //是返回对象
            if (!ExceptionInfo.Empty.IsMatch(paramXml))
            {
                // Results that are not IXmlConvert types, such as FileSeedState, int or byte[],
                // are converted from the reply text by Helper.ToObj and then cast to T, so a
                // converted object of another type makes the cast throw.
                return (T)Helper.ToObj(typeof(T), paramXml);
            }
            //是异常对象
            else
            {
                ExceptionInfo ex = new ExceptionInfo();
                ex.LoadXml(paramXml);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 解析异常，用于执行无返回值动作的方法
        /// </summary>
        /// <param name="paramXml">传入的Xml字符串参数</param>
        protected void LoadObj(string paramXml)
        {
            //是异常对象
            if (ExceptionInfo.Empty.IsMatch(paramXml))
            {
                // Used for calls whose reply carries no value: a non-matching reply is ignored,
                // and a matching one is thrown as an Exception with the server's message.
                ExceptionInfo ex = new ExceptionInfo();
                ex.LoadXml(paramXml);
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 调用远程服务
        /// </summary>
        protected FileServiceChannel Channel
        {
            get
            {
                //通过线程锁保证Url编码赋值可靠性
                if (channel == null)
                {
                    // Only callers that see a null channel enter the lock; once channel is set,
                    // later reads skip the lock entirely.
                    lock (lockObj)
                    {
                        FileServiceChannel newChannel = new FileServiceChannel();
                        newChannel.Url = ClientConfig.FileServiceUrl;
                        //地址赋值后再公开，其他线程不会取得没有地址的通道
                        channel = newChannel;
                    }
                }
                return channel;
            }
        }

        /// <summary>
        /// 调用远程服务方法
        /// </summary>
        /// <param name="interfaceName">操作的远程服务对象接口名称</param>
        /// <param name="methodName">远程方法名称</param>
        /// <param name="paramXml">远程方法的Xml字符串参数</param>
        /// <returns>远程方法返回的Xml字符串</returns>
        protected string InvokeNoThread(string interfaceName, string methodName, string paramXml)
        {
            return this.Channel.Invoke(interfaceName, methodName, paramXml);
        }

        /// <summary>
        /// 异步调用远程服务方法
        /// </summary>
        protected string InvokeInThread(string interfaceName, string methodName, string paramXml)
        {
            // Makes the same synchronous Invoke on the shared channel as InvokeNoThread; the
            // transfer clients use this method for their block Transport calls.
            return this.Channel.Invoke(interfaceName, methodName, paramXml);
        }
    }
}
