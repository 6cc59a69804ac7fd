/*
 * Shared checks for typed input: TextDataWindowCardItem uses them to refuse text that is not a
 * number in a numeric column or not a date in a date column.
 */
using System;

namespace Plat.PlatControl
{
    public static class Global
    {
        /// <summary>
        /// 是否为数字，例如12.5、-3
        /// </summary>
        public static bool IsNumeric(string value)
        {
            double number;
            return double.TryParse(value, out number);
        }
        /// <summary>
        /// 是否为日期，例如2024-02-29
        /// </summary>
        public static bool IsDate(string value)
        {
            DateTime date;
            return DateTime.TryParse(value, out date);
        }
    }
}
