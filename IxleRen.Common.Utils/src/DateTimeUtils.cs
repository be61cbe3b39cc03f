using System;
using System.Globalization;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// This is a static utility class used to manipulate DateTime data
    /// </summary>
    public sealed class DateTimeUtils
    {
        #region Private Constructor

        /// <summary>
        /// Private constructor to prevent this class to be instantiated, it has only static methods in it 
        /// </summary>
        private DateTimeUtils()
        {
        } 
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Converts a custom date time string into a valid dateTime object
        /// </summary>
        /// <param name="dateTimeValue">A custom date time value</param>
        /// <param name="dateTimeformat">The format in which the the custom date time string is to be returned to</param>
        /// <returns>DateTime</returns>
        public static DateTime Parse(string dateTimeValue, string dateTimeformat)
        {
            // A new DateTimeFormatInfo is culture-independent. "F" reads FullDateTimePattern, so
            // the caller's format acts as the exact pattern the input must match.
            DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();

            dateTimeFormat.FullDateTimePattern = dateTimeformat;

            // Input that does not match the pattern exactly throws FormatException.
            return DateTime.ParseExact(dateTimeValue, "F", dateTimeFormat);
        }

        #endregion
    }
}
