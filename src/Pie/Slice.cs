/*
 * Models one slice of a pie chart as a WPF element that rebuilds its own drawing and label each
 * time it is arranged, deriving its geometry from the owning PieChart's radius, tilt angle and the
 * slice's share of the total. CalculateLines computes a set of helper lines along the slice's
 * bisector. Rendering, balloon placement and pull-out animation all read these lines. Mouse enter
 * and leave brighten the fill and show a balloon. A left click toggles IsSelected, whose callback
 * keeps the chart's selection lists in step, may animate the slice outward or back, and raises
 * SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AlvaTro.Windows.Core;


namespace AlvaTro.Windows.Pie
{
    [ToolboxItem(false)]
    [DefaultProperty("Value")]
    public class Slice : DataItem
    {
        /// <summary>
        /// Shares the chart's outline properties so a slice can override them; RenderSlice uses the
        /// slice's own thickness and opacity only when the slice has its own Outline brush.
        /// </summary>
        public static readonly DependencyProperty OutlineProperty =
            PieChart.OutlineProperty.AddOwner(typeof(Slice));
        public static readonly DependencyProperty OutlineThicknessProperty =
            PieChart.OutlineThicknessProperty.AddOwner(typeof(Slice));
        public static readonly DependencyProperty OutlineOpacityProperty =
            PieChart.OutlineOpacityProperty.AddOwner(typeof(Slice));
        /// <summary>
        /// NaN means unset; RenderSlice then falls back to the chart's PieOpacity.
        /// </summary>
        public static readonly DependencyProperty SliceOpacityProperty =
            DependencyProperty.Register("SliceOpacity", typeof(double), typeof(Slice),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender));

        [Category("Brushes")]
        public Brush Outline
        {
            get { return (Brush)GetValue(OutlineProperty); }
            set { SetValue(OutlineProperty, value); }
        }

        [Category("Brushes")]
        public double OutlineThickness
        {
            get { return (double)GetValue(OutlineThicknessProperty); }
            set { SetValue(OutlineThicknessProperty, value); }
        }

        [Category("Brushes")]
        public double OutlineOpacity
        {
            get { return (double)GetValue(OutlineOpacityProperty); }
            set { SetValue(OutlineOpacityProperty, value); }
        }

        [Category("Brushes")]
        public double SliceOpacity
        {
            get { return (double)GetValue(SliceOpacityProperty); }
            set { SetValue(SliceOpacityProperty, value); }
        }

        /// <summary>
        /// LabelRadius and LabelRadiusPercent are mutually exclusive: setting either one to a
        /// number resets the other to NaN through the change callbacks.
        /// </summary>
        public static readonly DependencyProperty LabelRadiusProperty =
            DependencyProperty.Register("LabelRadius", typeof(double), typeof(Slice),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender, LabelRadiusProperty_Changed));
        public static readonly DependencyProperty LabelRadiusPercentProperty =
            DependencyProperty.Register("LabelRadiusPercent", typeof(double), typeof(Slice),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender, LabelRadiusPercentProperty_Changed));

        [Category("Data")]
        public double LabelRadius
        {
            get { return (double)GetValue(LabelRadiusProperty); }
            set { SetValue(LabelRadiusProperty, value); }
        }

        /// <summary>
        /// Clearing the other property to NaN re-enters the other callback, but that callback does
        /// nothing for NaN, so the two callbacks cannot keep calling each other.
        /// </summary>
        private static void LabelRadiusProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Slice slice = (Slice)d;
            if (!double.IsNaN( slice.LabelRadius))
            {
                slice.LabelRadiusPercent = double.NaN;
            }
        }

        [Category("Data")]
        public double LabelRadiusPercent
        {
            get { return (double)GetValue(LabelRadiusPercentProperty); }
            set { SetValue(LabelRadiusPercentProperty, value); }
        }

        private static void LabelRadiusPercentProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Slice slice = (Slice)d;
            if (!double.IsNaN(slice.LabelRadiusPercent))
            {
                slice.LabelRadius = double.NaN;
            }
        }

        /// <summary>
        /// A percentage takes priority over an absolute radius. For example, RadiusInUnits 100 with
        /// LabelRadiusPercent 20 gives 20. When both are NaN the result is NaN, and CalculateLines
        /// then uses the chart's LabelRadiusInUnits.
        /// </summary>
        [Browsable(false)]
        public double LabelRadiusInUnits
        {
            get
            {
                double value = this.LabelRadius;
                if (!double.IsNaN(this.LabelRadiusPercent))
                {
                    value = this.Chart.RadiusInUnits * this.LabelRadiusPercent / 100.0;
                }
                return value;
            }
        }

        /// <summary>
        /// Share of the chart total as a percentage; Value 25 of a TotalValue of 200 gives 12.5.
        /// With a zero total, double division gives infinity or NaN rather than throwing.
        /// </summary>
        [Browsable(false)]
        public override double PercentValue
        {
            get
            {
                return (Value / Chart.TotalValue) * 100;
            }
        }

        /// <summary>
        /// Adds change callbacks to the inherited IsHighlighted and IsSelected properties for Slice
        /// instances only, so highlighting and selection drive the slice's visuals and the chart's
        /// selection state.
        /// </summary>
        static Slice()
        {
            FrameworkPropertyMetadata isHighlightedMetadata = new FrameworkPropertyMetadata();
            isHighlightedMetadata.PropertyChangedCallback = IsHighlightedProperty_Changed;

            DataItem.IsHighlightedProperty.OverrideMetadata(typeof(Slice), isHighlightedMetadata);

            FrameworkPropertyMetadata isSelectedMetadata = new FrameworkPropertyMetadata();
            isSelectedMetadata.PropertyChangedCallback = IsSelectedProperty_Changed;

            DataItem.IsSelectedProperty.OverrideMetadata(typeof(Slice), isSelectedMetadata);
        }

        /// <summary>
        /// Programmatic highlighting takes the same path as hovering with the mouse.
        /// </summary>
        private static void IsHighlightedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Slice slice = (Slice)d;

            if ((bool)e.NewValue)
            {
                slice.HighlightSlice();
            }
            else
            {
                slice.UnHighlightSlice();
            }
        }

        /// <summary>
        /// Looks up the property's metadata for this instance's type and requests a redraw only
        /// when that metadata is flagged AffectsRender.
        /// </summary>
        private static void Slice_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Slice slice = (Slice)d;

            if (((FrameworkPropertyMetadata)e.Property.GetMetadata(d)).AffectsRender)
            {
                slice.InvalidateVisual();
            }
        }

        /// <summary>
        /// Recreated on every RenderSlice; OnRender reads its ZIndex, so an arrange pass has to run
        /// before rendering.
        /// </summary>
        private SliceVisual _sliceVisual;
        private DataLabel _dataLabel;
        /// <summary>
        /// Non-null only while a balloon is on the chart canvas.
        /// </summary>
        private Balloon _balloon;

        /// <summary>
        /// Runs after IsSelected already holds the new value, which PullSlice relies on to choose
        /// its direction. Skipped while the chart is processing data or the slice has no chart.
        /// </summary>
        private static void IsSelectedProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Slice slice = (Slice)d;
            if (slice.Chart == null || slice.Chart._processingData)
            {
                return;
            }
            // In single-selection mode the chart list is cleared first; each other selected slice
            // is then set to false, which runs this callback for that slice and raises its own
            // SelectionChanged event.
            if ((bool)e.NewValue
                && slice.Chart.SelectionMode == SelectionMode.Single)
            {
                slice.Chart.SelectedItems.Clear();
                foreach (Slice s in slice.Chart.DisplaySlices)
                {
                    if (s != slice
                        && s.IsSelected)
                    {
                        s.IsSelected = false;
                    }
                }
            }
            // PullSlice reads the already-updated IsSelected: a selected slice moves out and a
            // deselected slice moves back to the centre.
            if (slice.Chart.PullOutOnClick)
            {
                slice.PullSlice();
            }

            List<Slice> unselectedItems = new List<Slice>();
            List<Slice> selectedItems = new List<Slice>();
            if ((bool)e.NewValue)
            {
                selectedItems.Add(slice);
                slice.Chart.SelectedItems.Add(slice);
            }
            else
            {
                unselectedItems.Add(slice);
                slice.Chart.SelectedItems.Remove(slice);
            }

            // SelectedItem always mirrors the first entry of SelectedItems, or null when the list
            // is empty.
            if (slice.Chart.SelectedItems.Count > 0)
            {
                slice.Chart.SelectedItem = slice.Chart.SelectedItems[0];
            }
            else
            {
                slice.Chart.SelectedItem = null;
            }

            // Each event carries just this one slice, in either the added list or the removed
            // list.
            var args = new System.Windows.Controls.SelectionChangedEventArgs(
                ChartBase.SelectionChangedEvent,
                unselectedItems,
                selectedItems);
            slice.RaiseEvent(args);
        }

        /// <summary>
        /// Each of the five lines is built together by CalculateLines, so every lazy getter uses
        /// this field as the shared "not yet computed" flag. If no chart is set, they all stay
        /// null.
        /// </summary>
        private LineGeometry _labelLineBase;

        [Browsable(false)]
        internal LineGeometry LabelLineBase
        {
            get
            {
                if (_labelLineBase == null)
                {
                    CalculateLines();
                }
                return (_labelLineBase);
            }
        }

        private LineGeometry _labelLine;

        [Browsable(false)]
        internal LineGeometry LabelLine
        {
            get
            {
                if (_labelLineBase == null)
                {
                    CalculateLines();
                }
                return (_labelLine);
            }
        }

        private LineGeometry _pullOutLine;

        [Browsable(false)]
        internal LineGeometry PullOutLine
        {
            get
            {
                if (_labelLineBase == null)
                {
                    CalculateLines();
                }
                return (_pullOutLine);
            }
        }

        private LineGeometry _bisectorLine;

        [Browsable(false)]
        internal LineGeometry BisectorLine
        {
            get
            {
                if (_labelLineBase == null)
                {
                    CalculateLines();
                }
                return (_bisectorLine);
            }
        }

        private LineGeometry _innerRadiusLine;

        [Browsable(false)]
        internal LineGeometry InnerRadiusLine
        {
            get
            {
                if (_labelLineBase == null)
                {
                    CalculateLines();
                }
                return (_innerRadiusLine);
            }
        }

        /// <summary>
        /// An explicitly assigned end point overrides the computed LabelLine end. Otherwise the
        /// computed end point is returned, or (0,0) if no lines exist.
        /// </summary>
        private bool _labelLineEndPointSet = false;
        private Point _labelLineEndPoint;

        [Browsable(false)]
        [DefaultValue(typeof(Point), "0,0")]
        internal Point LabelLineEndPoint
        {
            get
            {
                if (_labelLineEndPointSet)
                {
                    return _labelLineEndPoint;
                }
                else
                {
                    if (LabelLine != null)
                    {
                        return LabelLine.EndPoint;
                    }
                    else
                    {
                        return new Point(0, 0);
                    }
                }

            }
            set
            {
                _labelLineEndPoint = value;
                _labelLineEndPointSet = true;
            }
        }

        [Browsable(false)]
        internal DataLabel DataLabel
        {
            get
            {
                return _dataLabel;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            CalculateLines();
        }

        /// <summary>
        /// Casts the base chart, so a slice placed in a chart that is not a PieChart fails on this
        /// cast.
        /// </summary>
        internal new PieChart Chart
        {
            get
            {
                return (PieChart)base.Chart;
            }
            set
            {
                base.Chart = value;
            }
        }

        /// <summary>
        /// Draws nothing itself. It copies the slice visual's ZIndex onto the slice, then places
        /// the label one layer behind when the label line points upward on screen (end Y smaller
        /// than start Y) and one layer in front otherwise.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            SetValue(Panel.ZIndexProperty, _sliceVisual.GetValue(Panel.ZIndexProperty));
            if (LabelLine.EndPoint.Y < LabelLine.StartPoint.Y)
            {
                _dataLabel.SetValue(Panel.ZIndexProperty,
                (int)GetValue(Panel.ZIndexProperty) - 1);
            }
            else
            {
                _dataLabel.SetValue(Panel.ZIndexProperty,
                (int)GetValue(Panel.ZIndexProperty) + 1);
            }
        }

        /// <summary>
        /// The whole visual tree of the slice is rebuilt on every arrange pass.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            RenderSlice();
            return base.ArrangeOverride(arrangeBounds);
        }

        /// <summary>
        /// Works in the slice's local box, which is 2R by 2R with the pie centre at (R,R). Points
        /// are first placed along the slice's half-angle in an unrotated frame, then rotated to the
        /// slice's start angle, flattened for tilt, and for label lines shifted down.
        /// </summary>
        private void CalculateLines()
        {
            if (Chart != null)
            {
                Point center = new Point(Chart.RadiusInUnits, Chart.RadiusInUnits);

                double rotateAngle = Chart.GetSliceAngle(this);
                // Angles above 270 are moved into the negative range; for example 300 becomes -60,
                // giving a rotation of -150 degrees after the -90 below.
                rotateAngle = rotateAngle > 270 ? rotateAngle - 360 : rotateAngle;
                RotateTransform rotateTransform = new RotateTransform(rotateAngle - 90, center.X, center.Y);

                // Squashes the Y axis about the centre for the 3D tilt. A PieAngle of 0 keeps
                // scale 1, 45 gives 0.5, and 90 gives 0.
                ScaleTransform flattenTransform = new ScaleTransform(1,
                    (90 - Chart.PieAngle) / 90, Chart.RadiusInUnits, Chart.RadiusInUnits);

                // Vertical depth offset scaled by tilt; a PieHeight of 20 at a PieAngle of 45
                // gives 10.
                double yOffset = Chart.PieHeightInUnits * Chart.PieAngle / 90;
                TranslateTransform translateTransform = new TranslateTransform(0, yOffset);

                // Converts the slice's percentage to its sweep in radians (3.6 degrees per
                // percent), so 25% gives 90 degrees. The cos and sin of half of it point along the
                // bisector.
                double radian = this.PercentValue * 3.6 * Math.PI / 180;

                // The label radius is added on top of the pie radius, so a radius of 100 with a
                // label radius of 30 puts the label end 130 units from the centre.
                double roundedLabelRadiusInUnits = Chart.RadiusInUnits + (
                    double.IsNaN(LabelRadiusInUnits) ? Chart.LabelRadiusInUnits : LabelRadiusInUnits);
                Point labelLineEnd = new Point(
                    center.X + roundedLabelRadiusInUnits * Math.Cos(radian / 2),
                    center.Y + roundedLabelRadiusInUnits * Math.Sin(radian / 2));
                // Label lines are moved down by only a part of the depth offset; with a yOffset of
                // 10 and a PieAngle of 45 the shift is 10 / 5.5, about 1.82.
                TranslateTransform translateTransformLL = new TranslateTransform(
                    0, yOffset / (Chart.PieAngle / 10 + 1));
                _labelLineBase = new LineGeometry(
                    translateTransformLL.Transform(center),
                    translateTransformLL.Transform(flattenTransform.Transform(rotateTransform.Transform(labelLineEnd))));

                // The label line runs from the rim point on the bisector out to the label end.
                Point labelLineStart = new Point(
                    center.X + Chart.RadiusInUnits * Math.Cos(radian / 2),
                    center.Y + Chart.RadiusInUnits * Math.Sin(radian / 2));
                _labelLine = new LineGeometry(
                    translateTransformLL.Transform(flattenTransform.Transform(rotateTransform.Transform(labelLineStart))),
                    translateTransformLL.Transform(flattenTransform.Transform(rotateTransform.Transform(labelLineEnd))));

                // The pull-out, bisector and inner-radius lines all start at the unshifted centre
                // and differ only in the radius used along the bisector. PullSlice and
                // HighlightSlice use their end points.
                _pullOutLine = new LineGeometry(
                    center,
                    flattenTransform.Transform(
                        rotateTransform.Transform(
                            new Point(center.X + Chart.PullOutRadiusInUnits * Math.Cos(radian / 2),
                            center.Y + Chart.PullOutRadiusInUnits * Math.Sin(radian / 2))))
                    );

                _bisectorLine = new LineGeometry(
                    center,
                    flattenTransform.Transform(
                        rotateTransform.Transform(
                            new Point(center.X + Chart.RadiusInUnits * Math.Cos(radian / 2),
                            center.Y + Chart.RadiusInUnits * Math.Sin(radian / 2))))
                    );

                _innerRadiusLine = new LineGeometry(
                    center,
                    flattenTransform.Transform(
                        rotateTransform.Transform(
                            new Point(center.X + Chart.InnerRadiusInUnits * Math.Cos(radian / 2),
                            center.Y + Chart.InnerRadiusInUnits * Math.Sin(radian / 2))))
                    );
            }
        }


        /// <summary>
        /// Replaces Content with a fresh canvas holding a new SliceVisual and DataLabel, so any
        /// earlier visual, its MouseMove handler and the old label are dropped.
        /// </summary>
        private void RenderSlice()
        {
            Canvas chartItem = new Canvas();

            Content = chartItem;

            Pen outlinePen = null;
            // The brush is cloned before its opacity is changed, so the slice's or chart's own
            // Outline brush keeps its original opacity.
            if (Outline != null || Chart.Outline != null)
            {
                outlinePen = new Pen();
                outlinePen.Brush = (Outline != null ? Outline : Chart.Outline).Clone();
                if (outlinePen.Brush != null)
                {
                    outlinePen.Brush.Opacity = Outline != null ? OutlineOpacity : Chart.OutlineOpacity;
                }
                outlinePen.Thickness = Outline != null ? OutlineThickness : Chart.OutlineThickness;
                outlinePen.LineJoin = PenLineJoin.Round;
            }

            // A slice without its own Brush keeps the chart-assigned fill from its first render,
            // because that fill is stored as the slice's Brush.
            Brush fill = Chart.GetSliceFill(this);
            if (Brush == null)
            {
                Brush = fill;
            }

            // Lines are recalculated before the visual is built because the chart's radius, angle
            // or totals may have changed since the last arrange.
            CalculateLines();

            Brush appliedFill = Chart.ApplyGradientMask(this, fill);
            Brush shadedFill = Chart.ApplyGradientMask(this, Chart.GetSliceShadedFill(fill));

            // The full-circle flag is set when this is the only displayed slice or it holds 100%
            // of the total.
            _sliceVisual = new SliceVisual(
                Chart.RadiusInUnits, Chart.InnerRadiusInUnits, Chart.PieAngle,
                Chart.GetSliceAngle(this),
                appliedFill,
                double.IsNaN(SliceOpacity) ? Chart.PieOpacity : SliceOpacity,
                shadedFill,
                outlinePen,
                PercentValue,
                Chart.PieHeightInUnits,
                Chart.DisplaySlices.Count == 1 || PercentValue == 100,
                Chart.LabelRadiusInUnits,
                Chart.PullOutRadiusInUnits);
            _sliceVisual.MouseMove += _sliceVisual_MouseMove;

            chartItem.Children.Add(_sliceVisual);

            // Inherits label text from the chart only when the slice has neither its own binding
            // nor its own text. The chart's binding is copied in preference to its current string
            // value.
            if (BindingOperations.GetBindingBase(this, LabelTextProperty) == null &&
                string.IsNullOrEmpty(LabelText))
            {
                var binding = BindingOperations.GetBindingBase(Chart, PieChart.LabelTextProperty);
                if (binding != null)
                {
                    this.SetBinding(LabelTextProperty, binding);
                }
                else if (!string.IsNullOrEmpty(Chart.LabelText))
                {
                    LabelText = Chart.LabelText;
                }
            }
            // Same inheritance rule as the label text, applied to the legend value text.
            if (BindingOperations.GetBindingBase(this, LegendValueTextProperty) == null &&
                string.IsNullOrEmpty(LegendValueText))
            {
                var binding = BindingOperations.GetBindingBase(Chart, PieChart.LegendValueTextProperty);
                if (binding != null)
                {
                    this.SetBinding(LegendValueTextProperty, binding);
                }
                else if (!string.IsNullOrEmpty(Chart.LegendValueText))
                {
                    LegendValueText = Chart.LegendValueText;
                }
            }



            // The label is always created because OnRender sets its ZIndex, but it is shown only
            // above the chart's threshold. With HideLabelPercent 3, a 2.5% slice gets no visible
            // label.
            _dataLabel = new DataLabel(this);

            if (PercentValue > Chart.HideLabelPercent)
            {
                chartItem.Children.Add(_dataLabel);
            }
        }

        /// <summary>
        /// Keeps an open balloon following the pointer, using chart-canvas coordinates to match
        /// where ShowBalloon placed it.
        /// </summary>
        void _sliceVisual_MouseMove(object sender, MouseEventArgs e)
        {
            PositionBalloon(e.GetPosition(Chart.ChartCanvas));
        }

        /// <summary>
        /// Saved by HoverFill so RestoreFill can bring back either the original binding or the
        /// original brush.
        /// </summary>
        private Brush _originalFill;
        private BindingBase _originalFillBinding;

        /// <summary>
        /// Only solid colour brushes are brightened, by multiplying their RGB by HoverBrightness /
        /// 100 + 1. Assigning Brush replaces any binding on it, so the binding is saved first, and
        /// the original opacity is copied onto the new brush.
        /// </summary>
        private void HoverFill()
        {
            if (Chart.HoverBrightness != 0 && Brush is SolidColorBrush)
            {
                _originalFill = Brush;
                _originalFillBinding = BindingOperations.GetBindingBase(this, BrushProperty);
                Brush = new SolidColorBrush(
                    Util.MultiplyColorRGB(((SolidColorBrush)Brush).Color, (float)((Chart.HoverBrightness / 100 + 1))));
                Brush.Opacity = _originalFill.Opacity;
            }
        }

        /// <summary>
        /// A saved binding is restored in preference to the saved brush. Both are then cleared, so
        /// calling this again without a new HoverFill changes nothing.
        /// </summary>
        private void RestoreFill()
        {
            if (_originalFillBinding != null)
            {
                this.SetBinding(BrushProperty, _originalFillBinding);
            }
            else if (_originalFill != null)
            {
                Brush = _originalFill;
            }
            _originalFill = null;
            _originalFillBinding = null;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            HighlightSlice();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            UnHighlightSlice();
        }

        /// <summary>
        /// Shown only for a visible slice when the chart enables balloons. A chart-level background
        /// overwrites the slice's own BalloonBackground property before the calculated background
        /// is read.
        /// </summary>
        private void ShowBalloon(Point position)
        {
            if (Opacity > 0 && Chart.BalloonsEnabled)
            {
                _balloon = new Balloon();
                _balloon.DataContext = this;
                if (BalloonTemplate != null || Chart.BalloonTemplate != null)
                {
                    _balloon.Template = BalloonTemplate ?? Chart.BalloonTemplate;
                }
                if (Chart.BalloonBackground != null)
                {
                    BalloonBackground = Chart.BalloonBackground;
                }
                _balloon.Background = CalculatedBalloonBackground;
                _balloon.BalloonBackgroundOpacity = Chart.BalloonBackgroundOpacity;
                _balloon.Foreground = Chart.BalloonForeground;
                if (!double.IsNaN(Chart.BalloonFontSize))
                {
                    _balloon.FontSize = Chart.BalloonFontSize;
                }
                _balloon.MaxWidth = Chart.BalloonMaxWidth;
                _balloon.CornerRadius = Chart.BalloonCornerRadius;
                _balloon.BorderBrush = Chart.BalloonBorderBrush;
                _balloon.BorderThickness = new Thickness(Chart.BalloonBorderThickness);

                // Bounds cover the chart's full area in chart-canvas coordinates, so the balloon
                // can be kept inside the chart.
                _balloon.Bounds = new Rect(Chart.TranslatePoint(new Point(0, 0), Chart.ChartCanvas),
                    Chart.TranslatePoint(new Point(Chart.ActualWidth, Chart.ActualHeight), Chart.ChartCanvas));
                _balloon.Position = position;
                _balloon.SetValue(Panel.ZIndexProperty, int.MaxValue);
                Chart.ChartCanvas.Children.Add(_balloon);
            }
        }

        private void PositionBalloon(Point position)
        {
            if (_balloon != null)
            {
                _balloon.Position = position;
            }
        }

        private void HideBalloon()
        {
            if (_balloon != null)
            {
                Chart.ChartCanvas.Children.Remove(_balloon);
                _balloon = null;
            }
        }

        /// <summary>
        /// The balloon anchor is found by resizing the line from the inner-radius end to the rim
        /// end along the bisector with a factor of 0.5. It is then converted from slice coordinates
        /// to chart-canvas coordinates.
        /// </summary>
        private void HighlightSlice()
        {
            HoverFill();

            LineGeometry labelLine = Util.ResizeLine(
                new LineGeometry(InnerRadiusLine.EndPoint, BisectorLine.EndPoint), double.NaN, double.NaN, 0.5);

            ShowBalloon(TranslatePoint(labelLine.EndPoint, Chart.ChartCanvas));
        }

        private void UnHighlightSlice()
        {
            RestoreFill();

            HideBalloon();
        }


        /// <summary>
        /// Regular and Strong both last one second; Strong adds acceleration. Bounce and any value
        /// without its own case, None included, produce the bounce storyboard.
        /// </summary>
        public Storyboard GetAnimationStoryboard(PieAnimationEffect animationType,
            Point startPoint, Point endPoint)
        {
            Storyboard storyboard = null;
            switch (animationType)
            {
                case PieAnimationEffect.Regular:
                    storyboard = GetBaseAnimationStoryboard(startPoint, endPoint, TimeSpan.FromSeconds(1));
                    break;
                case PieAnimationEffect.Strong:
                    storyboard = GetBaseAnimationStoryboard(startPoint, endPoint, TimeSpan.FromSeconds(1));
                    storyboard.AccelerationRatio = 0.75d;
                    break;
                case PieAnimationEffect.Bounce:
                default:
                    storyboard = GetBounceAnimationStoryboard(startPoint, endPoint);
                    break;
            }

            return (storyboard);
        }

        /// <summary>
        /// The slice must have a registered name because the animations find their target by name
        /// in the chart's name scope. Left and Top are animated together over the same duration.
        /// </summary>
        private Storyboard GetBaseAnimationStoryboard(Point startPoint, Point endPoint, Duration duration)
        {
            EnsureNamed();

            DoubleAnimation daLeft = new DoubleAnimation();
            daLeft.From = startPoint.X;
            daLeft.To = endPoint.X;
            daLeft.Duration = duration;
            Storyboard.SetTargetName(daLeft, Name);
            Storyboard.SetTargetProperty(daLeft, new PropertyPath(Canvas.LeftProperty));

            DoubleAnimation daTop = new DoubleAnimation();
            daTop.From = startPoint.Y;
            daTop.To = endPoint.Y;
            daTop.Duration = daLeft.Duration;
            Storyboard.SetTargetName(daTop, Name);
            Storyboard.SetTargetProperty(daTop, new PropertyPath(Canvas.TopProperty));

            Storyboard board = new Storyboard
            {
                Children = { daLeft, daTop }
            };

            return (board);
        }

        /// <summary>
        /// Totals exactly one second: a base move of 4/11 s, then bounces of 4/11, 2/11 and 1/11 s
        /// starting at 4/11, 8/11 and 10/11 s. This lets PullSlice scale it with SpeedRatio just
        /// like the one-second storyboards.
        /// </summary>
        private Storyboard GetBounceAnimationStoryboard(Point startPoint, Point endPoint)
        {
            const double BASE_DURATION = (double)4 / 11; // 0.3636...

            Storyboard finalStoryboard = GetBaseAnimationStoryboard(startPoint, endPoint, TimeSpan.FromSeconds(BASE_DURATION));

            LineGeometry line = new LineGeometry(startPoint, endPoint);

            // Each bounce between this array is smaller than the one before. Duration is part of this.
            double[] durations = // in seconds
            {
                8.0 / 11 - BASE_DURATION,
                2.0 / 11,
                1.0 / 11,
            };
            // When line is resized, this array gives the portion new end Point is located at.
            double[] resizeFactors =
            {
                0.75,
                (double)15 / 16,
                (double)63 / 64,
            };

            // curTime runs 4/11, 8/11, 10/11 over the three passes, each pass beginning where the
            // previous bounce ended.
            double curTime = BASE_DURATION;
            for (int i = 0; i < 3; i++)
            {
                curTime += i > 0 ? durations[i - 1] : 0;

                // Part of cycle where next bounce starts, with next child being half of its length.
                var inner = new ParallelTimeline
                {
                    BeginTime = TimeSpan.FromSeconds(curTime)
                };

                // The outward animations have no From, so each starts from the current animated
                // position, which is the end point reached by the previous step.
                Point innerEnd = Util.ResizeLine(line, double.NaN, double.NaN, resizeFactors[i]).EndPoint;

                // Move to middle of next bounce.
                DoubleAnimation outLeft = new DoubleAnimation
                {
                    To = innerEnd.X,
                    Duration = TimeSpan.FromSeconds(durations[i] / 2),
                    DecelerationRatio = 0.6
                };
                Storyboard.SetTargetName(outLeft, Name);
                Storyboard.SetTargetProperty(outLeft, new PropertyPath(Canvas.LeftProperty));

                DoubleAnimation outTop = new DoubleAnimation
                {
                    To = innerEnd.Y,
                    Duration = outLeft.Duration,
                    DecelerationRatio = outLeft.DecelerationRatio
                };
                Storyboard.SetTargetName(outTop, Name);
                Storyboard.SetTargetProperty(outTop, new PropertyPath(Canvas.TopProperty));

                inner.Children.Add(outLeft);
                inner.Children.Add(outTop);

                // Move to end of next bounce.
                DoubleAnimation inLeft = new DoubleAnimation
                {
                    To = endPoint.X,
                    BeginTime = TimeSpan.FromSeconds(durations[i] / 2),
                    Duration = TimeSpan.FromSeconds(durations[i] / 2),
                    DecelerationRatio = outLeft.DecelerationRatio
                };
                Storyboard.SetTargetName(inLeft, Name);
                Storyboard.SetTargetProperty(inLeft, new PropertyPath(Canvas.LeftProperty));

                DoubleAnimation inTop = new DoubleAnimation
                {
                    To = endPoint.Y,
                    BeginTime = inLeft.BeginTime,
                    Duration = inLeft.Duration,
                    DecelerationRatio = outLeft.DecelerationRatio
                };
                Storyboard.SetTargetName(inTop, Name);
                Storyboard.SetTargetProperty(inTop, new PropertyPath(Canvas.TopProperty));

                inner.Children.Add(inLeft);
                inner.Children.Add(inTop);

                finalStoryboard.Children.Add(inner);
            }

            return (finalStoryboard);
        }

        /// <summary>
        /// Toggling IsSelected runs the selection callback, which handles pull-out and events.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            IsSelected = !IsSelected;
        }

        /// <summary>
        /// IsSelected already holds its new value here. Positions are Canvas Left/Top of the
        /// slice's 2R box, so the chart centre minus R is the resting top-left. When deselecting,
        /// the start is the current on-canvas position of the slice centre, minus R.
        /// </summary>
        private void PullSlice()
        {
            CalculateLines();
            Point startPoint;
            Point endPoint;

            if (!IsSelected)
            {
                // Bring slice to middle.
                startPoint = TranslatePoint(PullOutLine.StartPoint, this.Chart.ChartCanvas);
                startPoint = new Point(startPoint.X - Chart.RadiusInUnits, startPoint.Y - Chart.RadiusInUnits);

                endPoint = new Point(
                    Chart.CenterXInUnits - Chart.RadiusInUnits, Chart.CenterYInUnits - Chart.RadiusInUnits);
            }
            else
            {
                // Pull slice out.
                endPoint = new Point(PullOutLine.EndPoint.X - Chart.RadiusInUnits, PullOutLine.EndPoint.Y - Chart.RadiusInUnits);
                endPoint = new Point(Chart.CenterXInUnits - Chart.RadiusInUnits + endPoint.X,
                    Chart.CenterYInUnits - Chart.RadiusInUnits + endPoint.Y);

                startPoint = new Point(Chart.CenterXInUnits - Chart.RadiusInUnits,
                    Chart.CenterYInUnits - Chart.RadiusInUnits);
            }


            // The final position is set as the base value before animating. With FillBehavior.Stop
            // the slice stays there once the storyboard ends, and without an animation it simply
            // jumps.
            this.SetValue(Canvas.LeftProperty, endPoint.X);
            this.SetValue(Canvas.TopProperty, endPoint.Y);

            if (Chart.PullOutEffect != PieAnimationEffect.None)
            {
                if (Chart.PullOutDuration.TimeSpan.TotalSeconds > 0)
                {
                    Storyboard board = GetAnimationStoryboard(Chart.PullOutEffect,
                        startPoint, endPoint);
                    board.FillBehavior = FillBehavior.Stop;
                    // Stretches the one-second storyboards to the chart's duration; a
                    // PullOutDuration of 0.5 s gives speed 2. A zero duration skips the animation
                    // entirely.
                    board.SpeedRatio = 1 / Chart.PullOutDuration.TimeSpan.TotalSeconds;
                    board.Completed += board_Completed;
                    board.Begin(Chart);
                }
            }
        }

        /// <summary>
        /// Finds the animated slice through the target name of the first child animation and sets
        /// its final Left/Top again from this slice's selection state, once the storyboard has
        /// stopped holding values.
        /// </summary>
        void board_Completed(object sender, EventArgs e)
        {
            Storyboard board = (Storyboard)((ClockGroup)sender).Timeline;
            Slice slice = (Slice)Chart.FindName
                (Storyboard.GetTargetName(board.Children[0]));
            
            Point endPoint;

            if (!IsSelected)
            {
                endPoint = new Point(
                    Chart.CenterXInUnits - Chart.RadiusInUnits, Chart.CenterYInUnits - Chart.RadiusInUnits);
            }
            else
            {
                // Keep slice pulled out.
                endPoint = new Point(PullOutLine.EndPoint.X - Chart.RadiusInUnits, PullOutLine.EndPoint.Y - Chart.RadiusInUnits);
                endPoint = new Point(Chart.CenterXInUnits - Chart.RadiusInUnits + endPoint.X,
                    Chart.CenterYInUnits - Chart.RadiusInUnits + endPoint.Y);
            }

            slice.SetValue(Canvas.LeftProperty, endPoint.X);
            slice.SetValue(Canvas.TopProperty, endPoint.Y);
        }

        /// <summary>
        /// Sets up the chart's name scope and makes sure this slice is registered in it. An unnamed
        /// slice gets "slice" plus a GUID in hex without hyphens. Any existing registration of the
        /// name is removed before this slice is registered under it.
        /// </summary>
        internal void EnsureNamed()
        {
            Chart.SetNameScope();
            if (string.IsNullOrEmpty(Name) || Chart.FindName(Name) == null)
            {
                if (string.IsNullOrEmpty(Name))
                {
                    Name = "slice" + Guid.NewGuid().ToString("N");
                }
                if (Chart.FindName(Name) != null)
                {
                    Chart.UnregisterName(Name);
                }

                Chart.RegisterName(Name, this);
            }
        }

        /// <summary>
        /// Returns the chart-computed fill rather than the slice's Brush, which may hold a
        /// hover-brightened copy.
        /// </summary>
        public override Brush GetBrush()
        {
            return Chart.GetSliceFill(this);
        }
    }
}
