/*
 * Declares enums and delegates shared across the library, each enum member with an explicit value.
 */
using System;

namespace IxleRen.Common.Utils
{
    public enum Duplicates
    {
        Ignore = 0,
        Accept = 1,
        Error = 2
    }

    public enum EStartStop
    {
        IsElement = 0,
        IsStart = 1,
        IsStop = 2
    }

    internal enum FormatStrOperator
    {
        Unknown = 0,
        String = 1,
        Decimal = 2,
        UnsignedDecimal = 3,
        FloatNumber = 4,
        FloatNumberGeneral = 5,
        FloatNumberThousands = 6,
        FloatNumberScience = 7,
        FloatNumberMoney = 8,
        HexaDecimal = 9
    }

    public delegate void OnParameter(string paramName, int paramNumber, bool simpleParameter);

    internal enum ParseStrOperator
    {
        Unknown = 0,
        Week = 1,
        Date = 2,
        Time = 3,
        Hex = 4,
        /// <summary>
        /// NoOp is only an alias of Unknown, both 0, so they compare equal.
        /// </summary>
        NoOp = Unknown
    }

    /// <summary>
    /// Compares two items of the list by index, not by value.
    /// </summary>
    public delegate int StringListSortCompare(StringList aList, int aIndex1, int aIndex2);

    /// <summary>
    /// Flags lets the values combine: Delimiter | NameValueSeparator is 5.
    /// </summary>
    [Flags]
    internal enum StringsDefined
    {
        Delimiter = 1,
        QuoteChar = 2,
        NameValueSeparator = 4
    }

    /// <summary>
    /// Event ids of the trace output written by this library.
    /// </summary>
    public enum TraceEvents
    {
        Util = 1
    }

    public enum TemporaryStorageProcessingMode
    {
        Off = 0,
        Record = 1,
        Playback = 2
    }
}
