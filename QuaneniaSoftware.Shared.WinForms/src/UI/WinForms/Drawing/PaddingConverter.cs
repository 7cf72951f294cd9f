using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Custom converter for a <c>Padding</c>.
/// </summary>
internal class PaddingConverter : ExpandableNullableObjectConverter
{
	/// <summary><inheritdoc /></summary>
	public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
	{
		// Accepting strings lets the property grid show and edit the padding as plain text.
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	/// <summary><inheritdoc /></summary>
	public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destType)
	{
		if (destType == typeof(string))
		{
			return true;
		}
		// InstanceDescriptor support lets the designer serializer write a constructor call into
		// generated code.
		if (destType == typeof(InstanceDescriptor))
		{
			return true;
		}
		return base.CanConvertTo(context, destType);
	}

	/// <summary><inheritdoc /></summary>
	public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
	{
		// A single integer gives a padding with equal sides: "5" becomes Padding(5). A four-value
		// list is read as Left, Top, Right, Bottom. Any other text makes int.Parse throw. The
		// exception is discarded and the value goes to the base converter.
		if (value is string)
		{
			string wholeString = value.ToString()!;
			try
			{
				string[] parts = wholeString.Split(',');
				if (parts.Length == 4)
					return new Padding(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
				return new Padding(int.Parse(wholeString));
			}
			catch { }
		}
		return base.ConvertFrom(context, culture, value);
	}

	/// <summary><inheritdoc /></summary>
	public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destType)
	{
		if (destType == typeof(string) && (value is Padding))
		{
			Padding padding = (Padding)value;
			// An empty padding shows as "0" and equal sides show as one number, so ConvertFrom can
			// read both back. Unequal sides show as "Left, Top, Right, Bottom".
			if (padding.IsEmpty)
			{
				return "0";
			}
			else if (padding.AllSidesEqual)
				return padding.All.ToString();
			else
				return padding.Left.ToString() + ", " + padding.Top.ToString() + ", " + padding.Right.ToString() + ", " + padding.Bottom.ToString();
		}
		if ((destType == typeof(InstanceDescriptor)) && (value is Padding))
		{
			Padding padding = (Padding)value;
			// When all sides match, the one-argument constructor is emitted with Left standing for
			// every side. Otherwise the four arguments keep the Left, Top, Right, Bottom
			// constructor order.
			if (padding.AllSidesEqual)
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(int) })!, new object[] { padding.Left }, true);
			else
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) })!, new object[] { padding.Left, padding.Top, padding.Right, padding.Bottom }, true);
		}
		return base.ConvertTo(context, culture, value, destType);
	}

	/// <summary><inheritdoc /></summary>
	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext? context, object value, Attribute[]? attributes)
	{
		// All comes first, followed by the sides in the same order used by the string form and the
		// constructor.
		return TypeDescriptor.GetProperties(typeof(Padding), attributes).Sort(new string[] { "All", "Left", "Top", "Right", "Bottom" });
	}

	/// <summary><inheritdoc /></summary>
	public override bool GetPropertiesSupported(ITypeDescriptorContext? context)
	{
		return true;
	}
}
