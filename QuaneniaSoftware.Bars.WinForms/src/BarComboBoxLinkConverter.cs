using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using QuaneniaSoftware.UI.WinForms.Controls.Bars;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for generating code for <see cref="BarComboBoxLink"/> objects.
	/// </summary>
	internal class BarComboBoxLinkConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert an object to the given type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type" /> that represents the type to convert this object to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// InstanceDescriptor support lets the designer serialize the link as a constructor
			// call, not as property assignments.
			if (destType == typeof(InstanceDescriptor))
				return true;

			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given value object to the specified destination type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo" /> object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="Object" /> to convert.</param>
		/// <param name="destType">The <see cref="Type" /> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object" /> that represents the converted value.</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "3")]
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				// The cast throws when the value is a different type and lets null fall through to
				// the base converter.
				BarComboBoxLink targetButton = (BarComboBoxLink)value;
				if (targetButton != null)
				{
					// The runtime type of the value is used, so a derived link must also declare a
					// public constructor taking a BarComboBoxCommand. If it does not, info is null.
					ConstructorInfo info = value.GetType().GetConstructor(new Type[] {typeof(BarComboBoxCommand)});
					// The final false marks the descriptor as incomplete, so the serializer also
					// emits the remaining properties after the constructor call.
					return new InstanceDescriptor(info, new object[] {targetButton.Command}, false);
				}
			}

			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
