using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlvaTro.Windows.Core;

namespace AlvaTro.Windows.Pie
{
    /// <summary>
    /// A pie chart: one slice per object of <see cref="DataItemsSource" />.
    /// </summary>
    public class PieChart : DeveloperPropertiesChart
    {
        /// <summary>
        /// Identifies the <see cref="Outline" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty OutlineProperty =
            DependencyProperty.Register("Outline", typeof(Brush), typeof(PieChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="OutlineThickness" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty OutlineThicknessProperty =
            DependencyProperty.Register("OutlineThickness", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="OutlineOpacity" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty OutlineOpacityProperty =
            DependencyProperty.Register("OutlineOpacity", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelText" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelTextProperty =
            DependencyProperty.Register("LabelText", typeof(string), typeof(PieChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LegendValueText" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LegendValueTextProperty =
            DependencyProperty.Register("LegendValueText", typeof(string), typeof(PieChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="Radius" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="InnerRadius" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PullOutRadius" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PullOutRadiusProperty =
            DependencyProperty.Register("PullOutRadius", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelRadius" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelRadiusProperty =
            DependencyProperty.Register("LabelRadius", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PieHeight" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PieHeightProperty =
            DependencyProperty.Register("PieHeight", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PieAngle" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PieAngleProperty =
            DependencyProperty.Register("PieAngle", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="CenterX" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register("CenterX", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="CenterY" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register("CenterY", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PieOpacity" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PieOpacityProperty =
            DependencyProperty.Register("PieOpacity", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="UseGradientMask" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty UseGradientMaskProperty =
            DependencyProperty.Register("UseGradientMask", typeof(bool), typeof(PieChart),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="HideLabelPercent" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty HideLabelPercentProperty =
            DependencyProperty.Register("HideLabelPercent", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="HoverBrightness" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty HoverBrightnessProperty =
            DependencyProperty.Register("HoverBrightness", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(20.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PullOutOnClick" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PullOutOnClickProperty =
            DependencyProperty.Register("PullOutOnClick", typeof(bool), typeof(PieChart),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PullOutEffect" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PullOutEffectProperty =
            DependencyProperty.Register("PullOutEffect", typeof(PieAnimationEffect), typeof(PieChart),
            new FrameworkPropertyMetadata(PieAnimationEffect.Bounce, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="PullOutDuration" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty PullOutDurationProperty =
            DependencyProperty.Register("PullOutDuration", typeof(Duration), typeof(PieChart),
            new FrameworkPropertyMetadata(new Duration(TimeSpan.FromSeconds(1)), FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelTextForeground" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelTextForegroundProperty =
            DependencyProperty.Register("LabelTextForeground", typeof(Brush), typeof(PieChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelTextFontSize" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelTextFontSizeProperty =
            DependencyProperty.Register("LabelTextFontSize", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelMaxWidth" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelMaxWidthProperty =
            DependencyProperty.Register("LabelMaxWidth", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelShowLines" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelShowLinesProperty =
            DependencyProperty.Register("LabelShowLines", typeof(bool), typeof(PieChart),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelLineForeground" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelLineForegroundProperty =
            DependencyProperty.Register("LabelLineForeground", typeof(Brush), typeof(PieChart),
            new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="LabelLineOpacity" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty LabelLineOpacityProperty =
            DependencyProperty.Register("LabelLineOpacity", typeof(double), typeof(PieChart),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsArrange));

        /// <summary>
        /// Identifies the <see cref="DataItemsSource" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty DataItemsSourceProperty =
            DependencyProperty.Register("DataItemsSource", typeof(IEnumerable), typeof(PieChart),
            new FrameworkPropertyMetadata(null, DataItemsSourceProperty_Changed));

        /// <summary>
        /// Identifies the <see cref="ValueMemberPath" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueMemberPathProperty =
            DependencyProperty.Register("ValueMemberPath", typeof(string), typeof(PieChart),
            new FrameworkPropertyMetadata(null, BindingRelated_PropertyChanged));

        /// <summary>
        /// Identifies the <see cref="TitleMemberPath" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty TitleMemberPathProperty =
            DependencyProperty.Register("TitleMemberPath", typeof(string), typeof(PieChart),
            new FrameworkPropertyMetadata(null, BindingRelated_PropertyChanged));

        /// <summary>
        /// The brush of the slices' outline; null draws none.
        /// </summary>
        [Category("Brushes")]
        public Brush Outline
        {
            get { return (Brush)GetValue(OutlineProperty); }
            set { SetValue(OutlineProperty, value); }
        }

        /// <summary>
        /// The thickness of the slices' outline.
        /// </summary>
        [Category("Brushes")]
        public double OutlineThickness
        {
            get { return (double)GetValue(OutlineThicknessProperty); }
            set { SetValue(OutlineThicknessProperty, value); }
        }

        /// <summary>
        /// The opacity of the slices' outline.
        /// </summary>
        [Category("Brushes")]
        public double OutlineOpacity
        {
            get { return (double)GetValue(OutlineOpacityProperty); }
            set { SetValue(OutlineOpacityProperty, value); }
        }

        /// <summary>
        /// The text of the slices' labels; a binding set here is copied onto each slice, with the slice's object as its source.
        /// </summary>
        [Category("Data labels")]
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        /// <summary>
        /// The text beside each slice's title in the legend; a binding set here is copied onto each slice.
        /// </summary>
        [Category("Legend")]
        public string LegendValueText
        {
            get { return (string)GetValue(LegendValueTextProperty); }
            set { SetValue(LegendValueTextProperty, value); }
        }

        /// <summary>
        /// The radius of the pie; NaN fits the pie in the chart.
        /// </summary>
        [Category("Layout")]
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// The radius of the hole in the middle of the pie.
        /// </summary>
        [Category("Layout")]
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        /// <summary>
        /// How far a selected slice is pulled out.
        /// </summary>
        [Category("Layout")]
        public double PullOutRadius
        {
            get { return (double)GetValue(PullOutRadiusProperty); }
            set { SetValue(PullOutRadiusProperty, value); }
        }

        /// <summary>
        /// How far outside the pie the labels are.
        /// </summary>
        [Category("Layout")]
        public double LabelRadius
        {
            get { return (double)GetValue(LabelRadiusProperty); }
            set { SetValue(LabelRadiusProperty, value); }
        }

        /// <summary>
        /// The height of the pie's side wall when it is tilted.
        /// </summary>
        [Category("Layout")]
        public double PieHeight
        {
            get { return (double)GetValue(PieHeightProperty); }
            set { SetValue(PieHeightProperty, value); }
        }

        /// <summary>
        /// The tilt of the pie, in degrees: 0 is seen from above.
        /// </summary>
        [Category("Layout")]
        public double PieAngle
        {
            get { return (double)GetValue(PieAngleProperty); }
            set { SetValue(PieAngleProperty, value); }
        }

        /// <summary>
        /// The horizontal position of the pie's centre; NaN is the middle.
        /// </summary>
        [Category("Layout")]
        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        /// <summary>
        /// The vertical position of the pie's centre; NaN is the middle.
        /// </summary>
        [Category("Layout")]
        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        /// <summary>
        /// The opacity of the slices that have no SliceOpacity of their own.
        /// </summary>
        [Category("Brushes")]
        public double PieOpacity
        {
            get { return (double)GetValue(PieOpacityProperty); }
            set { SetValue(PieOpacityProperty, value); }
        }

        /// <summary>
        /// Fills the slices with a radial gradient, lighter at the centre.
        /// </summary>
        [Category("Brushes")]
        public bool UseGradientMask
        {
            get { return (bool)GetValue(UseGradientMaskProperty); }
            set { SetValue(UseGradientMaskProperty, value); }
        }

        /// <summary>
        /// Slices of this percentage or less have no label.
        /// </summary>
        [Category("Data labels")]
        public double HideLabelPercent
        {
            get { return (double)GetValue(HideLabelPercentProperty); }
            set { SetValue(HideLabelPercentProperty, value); }
        }

        /// <summary>
        /// How much brighter, in percent, a slice under the mouse is.
        /// </summary>
        [Category("Behavior")]
        public double HoverBrightness
        {
            get { return (double)GetValue(HoverBrightnessProperty); }
            set { SetValue(HoverBrightnessProperty, value); }
        }

        /// <summary>
        /// Pulls a selected slice out of the pie.
        /// </summary>
        [Category("Behavior")]
        public bool PullOutOnClick
        {
            get { return (bool)GetValue(PullOutOnClickProperty); }
            set { SetValue(PullOutOnClickProperty, value); }
        }

        /// <summary>
        /// The movement of a slice when it is pulled out or brought back.
        /// </summary>
        [Category("Behavior")]
        public PieAnimationEffect PullOutEffect
        {
            get { return (PieAnimationEffect)GetValue(PullOutEffectProperty); }
            set { SetValue(PullOutEffectProperty, value); }
        }

        /// <summary>
        /// The time a slice takes to be pulled out or brought back.
        /// </summary>
        [Category("Behavior")]
        public Duration PullOutDuration
        {
            get { return (Duration)GetValue(PullOutDurationProperty); }
            set { SetValue(PullOutDurationProperty, value); }
        }

        /// <summary>
        /// The brush of the labels' text; null keeps the default.
        /// </summary>
        [Category("Data labels")]
        public Brush LabelTextForeground
        {
            get { return (Brush)GetValue(LabelTextForegroundProperty); }
            set { SetValue(LabelTextForegroundProperty, value); }
        }

        /// <summary>
        /// The size of the labels' text; NaN keeps the default.
        /// </summary>
        [Category("Data labels")]
        public double LabelTextFontSize
        {
            get { return (double)GetValue(LabelTextFontSizeProperty); }
            set { SetValue(LabelTextFontSizeProperty, value); }
        }

        /// <summary>
        /// The maximum width of the labels' text; NaN keeps the default.
        /// </summary>
        [Category("Data labels")]
        public double LabelMaxWidth
        {
            get { return (double)GetValue(LabelMaxWidthProperty); }
            set { SetValue(LabelMaxWidthProperty, value); }
        }

        /// <summary>
        /// Draws a line from each slice to its label.
        /// </summary>
        [Category("Data labels")]
        public bool LabelShowLines
        {
            get { return (bool)GetValue(LabelShowLinesProperty); }
            set { SetValue(LabelShowLinesProperty, value); }
        }

        /// <summary>
        /// The brush of the label lines.
        /// </summary>
        [Category("Data labels")]
        public Brush LabelLineForeground
        {
            get { return (Brush)GetValue(LabelLineForegroundProperty); }
            set { SetValue(LabelLineForegroundProperty, value); }
        }

        /// <summary>
        /// The opacity of the label lines.
        /// </summary>
        [Category("Data labels")]
        public double LabelLineOpacity
        {
            get { return (double)GetValue(LabelLineOpacityProperty); }
            set { SetValue(LabelLineOpacityProperty, value); }
        }

        /// <summary>
        /// The collection of objects the slices are made from, one slice per object.
        /// </summary>
        [Category("Data")]
        public IEnumerable DataItemsSource
        {
            get { return (IEnumerable)GetValue(DataItemsSourceProperty); }
            set { SetValue(DataItemsSourceProperty, value); }
        }

        /// <summary>
        /// The path to the property of each object that gives the slice's value.
        /// </summary>
        [Category("Data")]
        public string ValueMemberPath
        {
            get { return (string)GetValue(ValueMemberPathProperty); }
            set { SetValue(ValueMemberPathProperty, value); }
        }

        /// <summary>
        /// The path to the property of each object that gives the slice's title.
        /// </summary>
        [Category("Data")]
        public string TitleMemberPath
        {
            get { return (string)GetValue(TitleMemberPathProperty); }
            set { SetValue(TitleMemberPathProperty, value); }
        }
        internal bool _processingData;
        private List<Slice> _displaySlices = new List<Slice>();

        /// <summary>
        /// The slices the chart shows, in order.
        /// </summary>
        [Browsable(false)]
        public List<Slice> DisplaySlices
        {
            get { return _displaySlices; }
        }

        /// <summary>
        /// The sum of the slices' values.
        /// </summary>
        [Browsable(false)]
        public double TotalValue
        {
            get { return DisplaySlices.Sum(s => s.Value); }
        }

        [Browsable(false)]
        public double RadiusInUnits { get; private set; }

        [Browsable(false)]
        public double InnerRadiusInUnits { get; private set; }

        [Browsable(false)]
        public double PullOutRadiusInUnits { get; private set; }

        [Browsable(false)]
        public double LabelRadiusInUnits { get; private set; }

        [Browsable(false)]
        public double PieHeightInUnits { get; private set; }

        [Browsable(false)]
        public double CenterXInUnits { get; private set; }

        [Browsable(false)]
        public double CenterYInUnits { get; private set; }

        private static void DataItemsSourceProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PieChart chart = (PieChart)d;
            if (e.OldValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)e.OldValue).CollectionChanged -= chart.DataItemsSource_CollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)e.NewValue).CollectionChanged += chart.DataItemsSource_CollectionChanged;
            }
            chart.ProcessDataItems();
        }

        private static void BindingRelated_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PieChart)d).ProcessDataItems();
        }

        private void DataItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ProcessDataItems();
        }

        /// <summary>
        /// Makes one slice per object of <see cref="DataItemsSource" />, its value and title bound by path.
        /// </summary>
        private void ProcessDataItems()
        {
            _processingData = true;
            foreach (Slice slice in DisplaySlices)
            {
                ChartCanvas.Children.Remove(slice);
            }
            DisplaySlices.Clear();
            SelectedItems.Clear();
            SelectedItem = null;

            if (DataItemsSource != null && !string.IsNullOrEmpty(ValueMemberPath))
            {
                foreach (object item in DataItemsSource)
                {
                    Slice slice = new Slice();
                    slice.Chart = this;
                    slice.DataContext = item;
                    slice.SetBinding(DataItem.ValueProperty, new Binding(ValueMemberPath) { Source = item });
                    if (!string.IsNullOrEmpty(TitleMemberPath))
                    {
                        slice.SetBinding(DataItem.TitleProperty, new Binding(TitleMemberPath) { Source = item });
                    }
                    DisplaySlices.Add(slice);
                    ChartCanvas.Children.Add(slice);
                }
            }
            SetLegendItems(DisplaySlices);
            _processingData = false;
            InvalidateVisual();
        }

        /// <summary>
        /// Where the slice starts, in degrees clockwise from twelve o'clock.
        /// </summary>
        public double GetSliceAngle(Slice slice)
        {
            return 3.6 * DisplaySlices.TakeWhile(s => s != slice).Sum(s => s.PercentValue);
        }

        /// <summary>
        /// The slice's brush, else the palette brush for its place.
        /// </summary>
        public Brush GetSliceFill(Slice slice)
        {
            return slice.Brush ?? Palette[Math.Max(0, DisplaySlices.IndexOf(slice)) % Palette.Count];
        }

        /// <summary>
        /// A radial gradient of a solid fill, lighter at the centre, where <see cref="UseGradientMask" /> is on; else the fill.
        /// </summary>
        public Brush ApplyGradientMask(Slice slice, Brush fill)
        {
            SolidColorBrush solid = fill as SolidColorBrush;
            if (!UseGradientMask || solid == null)
            {
                return fill;
            }
            RadialGradientBrush gradient = new RadialGradientBrush(Util.MultiplyColorRGB(solid.Color, 1.4f), solid.Color);
            gradient.MappingMode = BrushMappingMode.Absolute;
            gradient.Center = new Point(RadiusInUnits, RadiusInUnits);
            gradient.GradientOrigin = gradient.Center;
            gradient.RadiusX = RadiusInUnits;
            gradient.RadiusY = RadiusInUnits * (90 - PieAngle) / 90;
            gradient.Opacity = solid.Opacity;
            return gradient;
        }

        /// <summary>
        /// A darker fill for the side walls.
        /// </summary>
        public Brush GetSliceShadedFill(Brush fill)
        {
            SolidColorBrush solid = fill as SolidColorBrush;
            if (solid == null)
            {
                return fill;
            }
            SolidColorBrush shaded = new SolidColorBrush(Util.MultiplyColorRGB(solid.Color, 0.7f));
            shaded.Opacity = solid.Opacity;
            return shaded;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            // The pie is sized from the canvas before the slices are arranged, since they draw themselves in their arrange.
            double width = ChartCanvas.ActualWidth;
            double height = ChartCanvas.ActualHeight;
            double depth = PieHeight * PieAngle / 90;
            PieHeightInUnits = PieHeight;
            InnerRadiusInUnits = InnerRadius;
            PullOutRadiusInUnits = PullOutRadius;
            LabelRadiusInUnits = LabelRadius;
            RadiusInUnits = double.IsNaN(Radius)
                ? Math.Max(0, Math.Min(width, height - depth) / 2 - Math.Max(LabelRadius, 0) - PullOutRadius)
                : Radius;
            CenterXInUnits = double.IsNaN(CenterX) ? width / 2 : CenterX;
            CenterYInUnits = double.IsNaN(CenterY) ? (height - depth) / 2 : CenterY;

            foreach (Slice slice in DisplaySlices)
            {
                double left = CenterXInUnits - RadiusInUnits;
                double top = CenterYInUnits - RadiusInUnits;
                if (slice.IsSelected && PullOutOnClick)
                {
                    // A selected slice rests where its pull-out ends, along its bisector.
                    double bisector = (GetSliceAngle(slice) + slice.PercentValue * 1.8) * Math.PI / 180;
                    left += PullOutRadiusInUnits * Math.Sin(bisector);
                    top -= PullOutRadiusInUnits * Math.Cos(bisector) * (90 - PieAngle) / 90;
                }
                Canvas.SetLeft(slice, left);
                Canvas.SetTop(slice, top);
                slice.InvalidateVisual();
            }
            return base.ArrangeOverride(arrangeBounds);
        }
    }
}
