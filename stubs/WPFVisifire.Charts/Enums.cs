// Plain stand-in for the Visifire chart library, written for this project, which draws only
// what the client gives it. These enums hold just the values the client uses (plus "Auto",
// meaning "not set", where a property may be left alone).

namespace Visifire.Charts
{
    /// <summary>How a series is drawn: StackedColumn and Spline as vertical bars/markers per
    /// point, Pie as one row per point with its share of the total.</summary>
    public enum RenderAs
    {
        StackedColumn,
        Pie,
        Spline
    }

    /// <summary>Step unit of an axis. Kept only; the stand-in labels every point.</summary>
    public enum IntervalTypes
    {
        Auto,
        Months
    }

    /// <summary>Kind of a series' X values. Kept only; a DateTime XValue is formatted with the
    /// X axis' ValueFormatString whatever this says.</summary>
    public enum ChartValueTypes
    {
        Auto,
        DateTime
    }
}
