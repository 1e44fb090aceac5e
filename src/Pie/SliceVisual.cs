/*
 * Draws one slice of a pie chart as a flattened elliptical wedge, with an optional hole and, on a
 * tilted pie with a height, a shaded side wall under its front rim. The constructor turns the
 * tilt, height and percentage into a vertical squash factor, a wall depth and a sweep in degrees.
 * It also sets the Z index so that slices lower on screen cover the others. OnRender builds all
 * geometry through At and Arc on an ellipse centred at (radius, radius). It draws the wall first,
 * so the face covers the wall's top edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlvaTro.Windows.Pie
{
    /// <summary>
    /// The drawing of one slice: its face and, on a tilted pie with a height, its side wall.
    /// </summary>
    public class SliceVisual : FrameworkElement
    {
        private double _radius;
        private double _innerRadius;
        private double _startAngle;
        private double _sweepAngle;
        private double _flatten;
        private double _depth;
        private bool _isFullCircle;
        private Brush _fill;
        private Brush _shadedFill;
        private Pen _outlinePen;

        public SliceVisual(double radius, double innerRadius, double pieAngle, double sliceAngle, Brush fill, double opacity,
            Brush shadedFill, Pen outlinePen, double percentValue, double pieHeight, bool isFullCircle,
            double labelRadius, double pullOutRadius)
        {
            _radius = radius;
            _innerRadius = innerRadius;
            _startAngle = sliceAngle;
            _sweepAngle = percentValue * 3.6;
            // Tilt 0 gives 1, a round pie seen from above; tilt 30 gives about 0.667, so vertical
            // distances shrink by a third.
            _flatten = (90 - pieAngle) / 90;
            // The wall grows with the tilt: height 20 at tilt 30 gives a depth of about 6.67.
            _depth = pieHeight * pieAngle / 90;
            _isFullCircle = isFullCircle;
            _fill = WithOpacity(fill, opacity);
            _shadedFill = WithOpacity(shadedFill, opacity);
            _outlinePen = outlinePen;

            // A slice whose middle is nearer the bottom, and so nearer the viewer, covers those behind it.
            double middle = (sliceAngle + _sweepAngle / 2) * Math.PI / 180;
            // The cosine of the middle angle is 1 at twelve o'clock and -1 at six, so the index
            // runs from 0 to 2000; a slice from 150 with sweep 60 has its middle at 180 and gets
            // 2000.
            Panel.SetZIndex(this, (int)Math.Round((1 - Math.Cos(middle)) * 1000));
        }

        private static Brush WithOpacity(Brush brush, double opacity)
        {
            if (brush == null)
            {
                return null;
            }
            // The brush is cloned so the caller's brush is left unchanged. The opacities multiply,
            // so 0.8 times 0.5 gives 0.4.
            Brush clone = brush.Clone();
            clone.Opacity *= opacity;
            return clone;
        }

        /// <summary>
        /// A point at the angle (degrees clockwise from twelve o'clock) and distance from the centre of the flattened pie.
        /// </summary>
        private Point At(double angle, double distance, double offsetY)
        {
            double radian = angle * Math.PI / 180;
            // Screen y grows downward, so angle 180 at full radius lands at (radius, radius +
            // radius * flatten), the front of the pie.
            return new Point(_radius + distance * Math.Sin(radian), _radius - distance * Math.Cos(radian) * _flatten + offsetY);
        }

        private ArcSegment Arc(double angle, double distance, double offsetY, double sweep, SweepDirection direction)
        {
            // The arc starts at the figure's current point and follows the squashed ellipse. It is
            // marked large above 180 degrees, since WPF needs that flag to pick the longer way
            // round.
            return new ArcSegment(At(angle, distance, offsetY), new Size(distance, distance * _flatten), 0, sweep > 180, direction, true);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double endAngle = _isFullCircle ? _startAngle + 360 : _startAngle + _sweepAngle;

            // The side wall shows below the front half of the rim, from three to nine o'clock.
            double wallStart = Math.Max(_isFullCircle ? 0 : _startAngle, 90);
            // The range is clamped to 90..270. Start 60, sweep 90 gives a wall from 90 to 150;
            // start 300, sweep 100 gives none.
            double wallEnd = Math.Min(endAngle, 270);
            if (_depth > 0 && wallStart < wallEnd)
            {
                PathFigure wall = new PathFigure();
                wall.IsClosed = true;
                wall.StartPoint = At(wallStart, _radius, 0);
                wall.Segments.Add(Arc(wallEnd, _radius, 0, wallEnd - wallStart, SweepDirection.Clockwise));
                wall.Segments.Add(new LineSegment(At(wallEnd, _radius, _depth), true));
                // The bottom edge returns counterclockwise along the rim shifted down by the
                // depth, and IsClosed joins it back to the start.
                wall.Segments.Add(Arc(wallStart, _radius, _depth, wallEnd - wallStart, SweepDirection.Counterclockwise));
                drawingContext.DrawGeometry(_shadedFill, _outlinePen, new PathGeometry(new PathFigure[] { wall }));
            }

            Geometry face;
            if (_isFullCircle)
            {
                // A whole ring: the inner ellipse cuts the hole.
                GeometryGroup ring = new GeometryGroup();
                ring.FillRule = FillRule.EvenOdd;
                // An arc cannot end where it starts, so a whole circle is drawn as ellipses
                // instead.
                ring.Children.Add(new EllipseGeometry(new Point(_radius, _radius), _radius, _radius * _flatten));
                if (_innerRadius > 0)
                {
                    ring.Children.Add(new EllipseGeometry(new Point(_radius, _radius), _innerRadius, _innerRadius * _flatten));
                }
                face = ring;
            }
            else
            {
                PathFigure wedge = new PathFigure();
                wedge.IsClosed = true;
                wedge.StartPoint = At(_startAngle, _innerRadius, 0);
                wedge.Segments.Add(new LineSegment(At(_startAngle, _radius, 0), true));
                wedge.Segments.Add(Arc(endAngle, _radius, 0, _sweepAngle, SweepDirection.Clockwise));
                wedge.Segments.Add(new LineSegment(At(endAngle, _innerRadius, 0), true));
                if (_innerRadius > 0)
                {
                    // With no hole, both inner points are the centre, and closing the figure
                    // finishes the wedge.
                    wedge.Segments.Add(Arc(_startAngle, _innerRadius, 0, _sweepAngle, SweepDirection.Counterclockwise));
                }
                face = new PathGeometry(new PathFigure[] { wedge });
            }
            drawingContext.DrawGeometry(_fill, _outlinePen, face);
        }
    }
}
