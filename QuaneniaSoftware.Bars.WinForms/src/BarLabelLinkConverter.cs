namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Globalization;
	using System.Reflection;

	/// <summary>Provides a type converter to convert <see cref="BarLabelLink"/> objects to and from various other representations.</summary>
	internal class BarLabelLinkConverter : TypeConverter
	{

		/// <summary>Returns whether this converter can convert the object to the specified type, using the specified context.</summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><see langword="true"/> if this converter can perform the conversion; otherwise, <see langword="false"/>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// Check types
			if (destType == typeof(InstanceDescriptor))
				return true;

			// Call base
			return base.CanConvertTo(context, destType);
		}


		/// <summary>Converts the given value object to the specified type, using the specified context and culture information.</summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/>. If <see langword="null"/> is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			// InstanceDescriptor
			if (destType == typeof(InstanceDescriptor))
			{
				// A null value skips the descriptor and falls through to the base converter.
				var link = (BarLabelLink)value;
				if (link != null)
				{
					// Generated designer code calls the constructor that takes the command, on the
					// value's runtime type; a derived label link lacking that constructor gets a
					// descriptor with a null constructor.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(BarLabelCommand) }), new object[] { link.Command }, false);
				}
			}

			// Call base
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
