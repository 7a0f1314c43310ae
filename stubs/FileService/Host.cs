// Stand-in for the file service: hosts FileService.asmx in ASP.NET on an HttpListener.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Brivato.Erp.FileServer
{
    /// <summary>
    /// 文件服务替身的宿主，在ASP.NET应用域中逐个处理请求
    /// </summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// 启动：FileService.exe 端口 网站根目录
        /// </summary>
        public static void Main(string[] args)
        {
            Host host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(args[1]));
            host.Listen(args[0]);
        }

        /// <summary>
        /// 在本机端口上监听并处理请求
        /// </summary>
        public void Listen(string port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Console.WriteLine("FileService listening on http://localhost:" + port + "/FileService.asmx");
            while (true)
            {
                WorkerRequest request = new WorkerRequest(listener.GetContext());
                HttpRuntime.ProcessRequest(request);
                request.Ended.WaitOne();
            }
        }
    }

    /// <summary>
    /// 把HttpListener的一个请求交给ASP.NET
    /// </summary>
    class WorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext context;
        private readonly MemoryStream body = new MemoryStream();
        private readonly MemoryStream output = new MemoryStream();
        public readonly ManualResetEvent Ended = new ManualResetEvent(false);

        public WorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            this.context = context;
            context.Request.InputStream.CopyTo(this.body);
        }

        public override string GetHttpVerbName()
        {
            return this.context.Request.HttpMethod;
        }

        public override string GetKnownRequestHeader(int index)
        {
            return this.context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return this.context.Request.Headers[name];
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return this.body.ToArray();
        }

        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            this.context.Response.StatusCode = statusCode;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            if (index == HeaderContentType)
            {
                this.context.Response.ContentType = value;
            }
            else if (index != HeaderContentLength)
            {
                this.SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
            }
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            this.context.Response.Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            this.output.Write(data, 0, length);
        }

        public override void EndOfRequest()
        {
            this.context.Response.ContentLength64 = this.output.Length;
            this.context.Response.OutputStream.Write(this.output.ToArray(), 0, (int)this.output.Length);
            this.context.Response.Close();
            this.Ended.Set();
        }
    }
}
