// Replacement for the outside library Com.Evrivo.Lib.DateTimeUtils, which no registry serves:
// only the members this project calls.
namespace Com.Evrivo.Lib.DateTimeUtils.Models;

/// <summary>A span of time from Start to an end, both included.</summary>
public class DateTimeRange
{
    private readonly DateTime _end;

    public DateTime Start { get; }

    public DateTimeRange(DateTime start, DateTime end)
    {
        Start = start;
        _end = end;
    }

    public bool IsInRange(DateTime date) => date >= Start && date <= _end;
}
