using System.Windows.Media;
using AlvaTro.Windows.Core;
namespace AlvaTro.Windows.Line;

/// <summary>
/// A point of a <see cref="LineGraph" />.
/// </summary>
public class LineDataPoint : SerialDataItem
{
	/// <summary>
	/// Gets the brush of the point: its own, else its graph's.
	/// </summary>
	public override Brush GetBrush()
	{
		if(Brush != null || Graph == null)
			return Brush;
		return Graph.GetBrush();
	}
}
