/*
 * Converts property values to and from XML text for XmlBaseInfo. It always uses the invariant
 * culture, so text parses the same under any machine locale. ToObj inverts ToStr for byte arrays,
 * dates, enums and other types that Convert supports.
 */
using System;
using System.Globalization;

namespace Brivato.Erp.FileCore
{
    /// <summary>
    /// 通用帮助方法：字符串比较与值的文本转换
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 表示未设置的最小日期
        /// </summary>
        public static readonly DateTime MIN_DATETIME = DateTime.MinValue;

        /// <summary>
        /// 按序号比较两个字符串是否相等
        /// </summary>
        public static bool AreEqual(string a, string b)
        {
            // The comparison is case-sensitive, and two nulls compare equal.
            return string.Equals(a, b, StringComparison.Ordinal);
        }

        /// <summary>
        /// 将文本转换为指定类型的值
        /// </summary>
        public static object ToObj(Type type, string value)
        {
            if (type.IsEnum)
            {
                // Parsing is case-sensitive and accepts either the member name that ToStr writes
                // or a number.
                return Enum.Parse(type, value);
            }
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(value);
            }
            if (type == typeof(DateTime))
            {
                // RoundtripKind restores the DateTimeKind written by the "o" format in ToStr.
                return DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            // This covers types such as string, int and long. Text that does not parse throws
            // FormatException, for example an empty element for a long property.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 将值转换为文本
        /// </summary>
        public static string ToStr(object value)
        {
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
