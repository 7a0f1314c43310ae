/*
 * Checks and changes local files. Exists and NotExists throw instead of returning a bool, so they
 * act as guards before a step, while CreateNew and Rename each wrap one framework call.
 */
using System.IO;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 本地文件的检查与操作
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// 文件不存在时抛出异常
        /// </summary>
        public static void Exists(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("文件不存在：" + path, path);
            }
        }

        /// <summary>
        /// 文件已存在时抛出异常
        /// </summary>
        public static void NotExists(string path)
        {
            if (File.Exists(path))
            {
                throw new IOException("文件已存在：" + path);
            }
        }

        /// <summary>
        /// 创建指定长度的新文件
        /// </summary>
        public static void CreateNew(string path, long length)
        {
            // FileMode.CreateNew throws IOException when the file already exists, so an existing
            // file is never overwritten.
            using (FileStream stream = new FileStream(path, FileMode.CreateNew))
            {
                stream.SetLength(length);
            }
        }

        /// <summary>
        /// 重命名文件
        /// </summary>
        public static void Rename(string from, string to)
        {
            // File.Move throws IOException if the target already exists.
            File.Move(from, to);
        }
    }
}
