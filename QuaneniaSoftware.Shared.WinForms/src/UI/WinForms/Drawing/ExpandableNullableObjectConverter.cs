using System;
using System.ComponentModel;
using System.Globalization;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Provides an expandable type converter that also accepts and shows a <see langword="null"/> value.
/// </summary>
public class ExpandableNullableObjectConverter : ExpandableObjectConverter
{
	/// <summary><inheritdoc /></summary>
	public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
	{
		// The none marker is typed as text.
		if (sourceType == typeof(string))
			return true;
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary><inheritdoc /></summary>
	public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destType)
	{
		if (destType == typeof(string))
			return true;
		return base.CanConvertTo(context, destType);
	}

	/// <summary><inheritdoc /></summary>
	public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
	{
		// Empty text and the none marker both clear the value.
		if (value is string text)
		{
			text = text.Trim();
			if ((text.Length == 0) || string.Equals(text, Strings.None, StringComparison.OrdinalIgnoreCase))
				return null;
		}
		return base.ConvertFrom(context, culture, value);
	}

	/// <summary><inheritdoc /></summary>
	public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destType)
	{
		if ((destType == typeof(string)) && (value == null))
			return Strings.None;
		return base.ConvertTo(context, culture, value, destType);
	}

	/// <summary><inheritdoc /></summary>
	public override PropertyDescriptorCollection? GetProperties(ITypeDescriptorContext? context, object? value, Attribute[]? attributes)
	{
		// A null value has nothing to expand.
		if (value == null)
			return null;
		return base.GetProperties(context, value, attributes);
	}

	/// <summary><inheritdoc /></summary>
	public override bool GetPropertiesSupported(ITypeDescriptorContext? context)
		=> true;
}
