using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Drawing
{
	/// <summary>
	/// Provides a type converter to convert <see cref="LinearGradientColorPosition"/> array objects to and from
	/// various other representations.
	/// </summary>
	internal class LinearGradientColorPositionArrayConverter : ExpandableObjectConverter
	{

		/// <summary>
		/// Gets whether this converter can convert an object to the given type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/>, which provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>True if this converter can convert the object to the specified type; otherwise false.</returns>
		[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designer determines whether arguments are valid.")]
		public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destType) {
			// Strings are claimed here so the property grid shows this summary text and not the
			// base converter's default text.
			if (destType == typeof(String))
				return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the specified value to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">An optional <see cref="CultureInfo"/> that specifies the localized for the value.</param>
		/// <param name="value">The value to convert.</param>
		/// <param name="destType">The <see cref="Type"/> that <c>value</c> is being converted to.</param>
		/// <returns>The converted value.</returns>
		[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designer determines whether arguments are valid.")]
		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destType) {
			if (destType == typeof(String)) {
				// A null value casts to null, so both null and an empty array show the none
				// marker.
				var array = (LinearGradientColorPosition[])value!;
				if ((array == null) || (array.Length == 0))
					return Strings.None;
				// A three-stop array shows as Strings.Ellipsis, then "3", then
				// Strings.ArrayClosingBracket. The count is not padded.
				return Strings.Ellipsis + array.Length.ToString() + Strings.ArrayClosingBracket;
			}
			// Every destination type other than string is left to the base converter.
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
