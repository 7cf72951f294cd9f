using System;
using System.ComponentModel;
using System.Globalization;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Provides an expandable, nullable type converter for a family of classes, showing each value by the name of its class.
/// </summary>
public class GenericExpandableNullableObjectConverter : ExpandableNullableObjectConverter
{
	/// <summary><inheritdoc /></summary>
	public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destType)
	{
		// A derived class such as a fill or a renderer is shown by its own class name.
		if ((destType == typeof(string)) && (value != null))
			return value.GetType().Name;
		return base.ConvertTo(context, culture, value, destType);
	}
}
