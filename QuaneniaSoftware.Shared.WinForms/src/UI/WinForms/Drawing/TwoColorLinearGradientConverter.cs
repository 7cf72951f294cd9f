using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace QuaneniaSoftware.UI.WinForms.Drawing
{
	/// <summary>
	/// Provides a type converter for the <see cref="TwoColorLinearGradient"/> class.
	/// </summary>
	internal class TwoColorLinearGradientConverter : ExpandableNullableObjectConverter
	{
		#region ConvertTo
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo" />. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object" /> that represents the converted value.</returns>
		public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destType)
		{
			// To code converter
			if ((destType == typeof(InstanceDescriptor)) && (value is TwoColorLinearGradient))
			{
				var obj = (TwoColorLinearGradient)value;
				// The full constructor is needed as soon as either Focus or Scale differs from its
				// default. Otherwise the shorter form keeps the generated code smaller.
				if (obj.ShouldSerializeFocus() || obj.ShouldSerializeScale())
				{
					// The type array must list the constructor's parameters in exact order, and
					// the value array must follow that same order. Passing true marks the
					// descriptor complete, so the designer emits no further property assignments
					// after the constructor call.
					return new InstanceDescriptor(typeof(TwoColorLinearGradient).GetConstructor(
						new Type[] { typeof(Color), typeof(Color), typeof(float), typeof(TwoColorLinearGradientStyle), typeof(float), typeof(float), typeof(BackgroundFillRotationType) }),
						new object[] { obj.StartColor, obj.EndColor, obj.Angle, obj.Style, obj.Focus, obj.Scale, obj.RotationType }, true);
				}
				else
				{
					// This branch is reached only when neither Focus nor Scale needs serializing,
					// so both are left out of the call.
					return new InstanceDescriptor(typeof(TwoColorLinearGradient).GetConstructor(
						new Type[] { typeof(Color), typeof(Color), typeof(float), typeof(TwoColorLinearGradientStyle), typeof(BackgroundFillRotationType) }),
						new object[] { obj.StartColor, obj.EndColor, obj.Angle, obj.Style, obj.RotationType }, true);
				}
			}

			// Default behavior
			return base.ConvertTo(context, culture, value, destType);
		}
		#endregion

		#region CanConvertTo
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destType">The <see cref="Type" /> to convert the value parameter to.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext? context, Type destType)
		{
			// To code converter
			if (destType == typeof(InstanceDescriptor))
				return true;

			// Default behavior
			return base.CanConvertTo(context, destType);
		}
		#endregion
	}
}
