using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Drawing
{

	/// <summary>
	/// Provides a type converter to convert <see cref="LinearGradientColorPosition"/> objects to and from
	/// various other representations.
	/// </summary>
	internal class LinearGradientColorPositionConverter : ExpandableNullableObjectConverter
	{

		/// <summary>
		/// Gets whether this converter can convert an object to the given type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/>, which provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns>True if this converter can convert the object to the specified type; otherwise false.</returns>
		[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designer determines whether arguments are valid.")]
		public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destType) {
			// Advertising InstanceDescriptor lets the designer serializer write each stop as a
			// constructor call.
			if (destType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given object to the specified type using the given context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> that specifies the culture to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>
		[SuppressMessage("Style", "IDE0019:Use pattern matching", Justification = "Keep in same style for this family of classes.")]
		[SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designer determines whether arguments are valid.")]
		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destType) {
			if (destType == typeof(InstanceDescriptor)) {
				// Null and non-stop values fall through to the base converter.
				if (value is LinearGradientColorPosition) {
					var position = (LinearGradientColorPosition)value;
					// The argument order must match the (Color, Single) constructor signature: the
					// color first, then the position. Passing true marks the descriptor as
					// complete, so the serializer emits no further property assignments after the
					// constructor call.
					return new InstanceDescriptor(typeof(LinearGradientColorPosition).GetConstructor(new Type[] { typeof(System.Drawing.Color), typeof(Single) })!, new object[] { position.Color, position.Position }, true);
				}
			}
			// Other destination types, and values not handled above, go to the base converter.
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
