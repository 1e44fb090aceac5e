using System.Windows;
namespace AlvaTro.Windows.Core;

/// <summary>
/// One category of a serial chart.
/// </summary>
public class SeriesItem : DependencyObject
{
	/// <summary>
	/// Identifies the <see cref="ID" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty IDProperty =
		DependencyProperty.Register("ID", typeof(object), typeof(SeriesItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="Text" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty TextProperty =
		DependencyProperty.Register("Text", typeof(string), typeof(SeriesItem), new FrameworkPropertyMetadata(null));

	/// <summary>
	/// Identifies the <see cref="AlwaysOn" /> dependency property.
	/// </summary>
	public static readonly DependencyProperty AlwaysOnProperty =
		DependencyProperty.Register("AlwaysOn", typeof(bool), typeof(SeriesItem), new FrameworkPropertyMetadata(false));

	/// <summary>
	/// The ID that the <see cref="SerialDataItem.SeriesID" /> of the category's data points match.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.StringConverter))]
	[System.ComponentModel.Category("Data")]
	public object ID
	{
		get { return GetValue(IDProperty); }
		set { SetValue(IDProperty, value); }
	}

	/// <summary>
	/// The text shown for the category on the category axis.
	/// </summary>
	[System.ComponentModel.Category("Data")]
	public string Text
	{
		get { return (string)GetValue(TextProperty); }
		set { SetValue(TextProperty, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the category is labelled and has a grid line even between grid steps.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
	public bool AlwaysOn
	{
		get { return (bool)GetValue(AlwaysOnProperty); }
		set { SetValue(AlwaysOnProperty, value); }
	}
}
