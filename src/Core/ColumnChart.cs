namespace AlvaTro.Windows.Core;

/// <summary>
/// A serial chart whose categories are bands with each item in the middle of its band.
/// </summary>
public class ColumnChart : SerialChart
{
}
