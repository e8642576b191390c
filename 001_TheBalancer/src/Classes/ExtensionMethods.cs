/*
 * String and date helpers that turn bad input into defaults instead of exceptions: unparsable
 * numbers become 0 and null strings count as empty. ToDate and ToDateTime write dates month-first,
 * and ConvertToDate reads them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TheBalancer.Classes
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// TryParse leaves parsed at 0 on failure, so "abc" and "0" both give 0; parsing follows
        /// the current culture.
        /// </summary>
        public static decimal ToDecimal(this string value)
        {
            Decimal parsed = 0;
            Decimal.TryParse(value, out parsed);
            return parsed;
        }
        public static bool IsNumeric(this string value)
        {
            Decimal parsed = 0;
            return Decimal.TryParse(value, out parsed);
        }

        public static string ToDate(this DateTime value)
        {
            // The "/" in a custom format is replaced by the current culture's date separator.
            return value.ToString("MM/dd/yyyy");
        }
        /// <summary>
        /// Reads the month-first text that ToDate and the date labels write, whatever the device
        /// culture. Unparsable input gives DateTime.MinValue; a null string gives MinValue without throwing.
        /// </summary>
        public static DateTime ConvertToDate(this string value)
        {
            try
            {
                return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
            catch
            {                
                return DateTime.MinValue;
            }          
        }

        public static string ToDateTime(this DateTime value)
        {
            // hh with tt gives a 12-hour clock with an AM/PM marker.
            return value.ToString("MM/dd/yyyy hh:mm tt");
        }
        /// <summary>
        /// Whitespace-only text counts as empty; a null string throws in Trim, and the catch
        /// returns true.
        /// </summary>
        public static bool IsNullOrEmpty(this string str)
        {
            try
            {
                return string.IsNullOrEmpty(str.Trim());
            }
            catch
            {
                return true;
            }
        }
        public static string JoinString<T>(this IEnumerable<T> source, string seperator = "")
        {
            return string.Join(seperator, source);
        }
        /// <summary>
        /// Text that is not a whole number, such as "2.5", gives 0.
        /// </summary>
        public static int ToInt(this string value)
        {
            int result = 0;
            int.TryParse(value, out result);
            return result;
        }
       
    }
}
