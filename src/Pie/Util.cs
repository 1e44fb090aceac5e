using System;
using System.Windows;
using System.Windows.Media;

namespace AlvaTro.Windows.Pie
{
    /// <summary>
    /// Helpers for the geometry and colours of the pie chart.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// A line from the same start in the same direction, with the given length, or the current length plus
        /// lengthDelta, or the current length times factor; NaN means not used.
        /// </summary>
        public static LineGeometry ResizeLine(LineGeometry line, double length, double lengthDelta, double factor)
        {
            Vector direction = line.EndPoint - line.StartPoint;
            double currentLength = direction.Length;
            if (currentLength == 0)
            {
                return new LineGeometry(line.StartPoint, line.EndPoint);
            }

            double newLength;
            if (!double.IsNaN(length))
            {
                newLength = length;
            }
            else if (!double.IsNaN(lengthDelta))
            {
                newLength = currentLength + lengthDelta;
            }
            else
            {
                newLength = currentLength * factor;
            }
            return new LineGeometry(line.StartPoint, line.StartPoint + direction * (newLength / currentLength));
        }

        /// <summary>
        /// The colour with its red, green and blue times the factor, held within 0..255; alpha is kept.
        /// </summary>
        public static Color MultiplyColorRGB(Color color, float factor)
        {
            return Color.FromArgb(color.A, Multiply(color.R, factor), Multiply(color.G, factor), Multiply(color.B, factor));
        }

        private static byte Multiply(byte value, float factor)
        {
            return (byte)Math.Max(0, Math.Min(255, Math.Round(value * factor)));
        }
    }
}
