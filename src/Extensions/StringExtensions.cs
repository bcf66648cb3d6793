using System;
using System.Globalization;

namespace Peltafen.Compliance.BribelixModule.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Parses the text with exactly the format given; any other text throws.
        /// </summary>
        public static DateTime ToDateTime(this string value, string format)
        {
            return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
        }
    }
}
