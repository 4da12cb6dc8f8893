/*
 * Selects which statistics to query.
 */
using System;

namespace BestHTTP.Statistics
{
    /// <summary>
    /// The flags combine bitwise; for example, Connections | Cookies is 5. All is 0xFF, which sets
    /// every bit of the byte.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte { Connections = 1, Cache = 2, Cookies = 4, All = 0xFF }
}
