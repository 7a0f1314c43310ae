using System;
namespace Brivato.Erp.FileClient
{
    /// <summary>
    /// 能配置多线程异步登台上传的文件序列线程控制信息
    /// </summary>
    public class FileThreadInfo
    {
        /// <summary>
        /// 四个对象联合属性形成他们的唯一性标识
        /// 单据标识：SystemID + FileModule + FileType
        /// 单内唯一性标识：UniqueID
        /// </summary>
        private string uniqueId;
        /// <summary>
        /// 多线程异步访问执行上传动作时线程最大数量
        /// </summary>
        private int threadCount;
        /// <summary>
        /// 正在传输中的线程数量
        /// </summary>
        private int inTransit;
        /// <summary>
        /// 最近一次线程的执行时间
        /// </summary>
        private DateTime lastExecDate;
        /// <summary>
        /// 最近一次修改上传序列状态字节的时间
        /// </summary>
        private DateTime lastSaveState;

        /// <summary>
        /// 四个对象联合属性形成他们的唯一性标识
        /// 单据标识：SystemID + FileModule + FileType
        /// 单内唯一性标识：UniqueID
        /// </summary>
        public string UniqueID
        {
            get { return uniqueId; }
            set { uniqueId = value; }
        }
        /// <summary>
        /// 多线程异步访问执行上传动作时线程最大数量
        /// </summary>
        public int ThreadCount
        {
            get { return threadCount; }
            set { threadCount = value; }
        }
        /// <summary>
        /// 正在传输中的线程数量
        /// </summary>
        public int InTransit
        {
            // InTransit goes up in OpenCall and down in CallBack, and reaches 0 only when every
            // open call has returned.
            get { return inTransit; }
            set { inTransit = value; }
        }
        /// <summary>
        /// 最近一次线程的执行时间
        /// </summary>
        public DateTime LastExecDate
        {
            // LastExecDate is compared with LastSaveState plus Frequency to decide whether state
            // bytes are due to be saved.
            get { return lastExecDate; }
            set { lastExecDate = value; }
        }
        /// <summary>
        /// 最近一次修改上传序列状态字节的时间
        /// </summary>
        public DateTime LastSaveState
        {
            get { return lastSaveState; }
            set { lastSaveState = value; }
        }
    }
}
