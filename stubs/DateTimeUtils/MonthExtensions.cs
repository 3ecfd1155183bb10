// Replacement for the outside library Com.Evrivo.Lib.DateTimeUtils, which no registry serves:
// only the members this project calls.
using System.Globalization;

namespace Com.Evrivo.Lib.DateTimeUtils.Extensions;

public static class MonthExtensions
{
    /// <summary>Name of the month numbered 1 to 12, in the current culture.</summary>
    public static string GetNameMonth(this int month) =>
        CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month);
}
