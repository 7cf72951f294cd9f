using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Provides a type converter for <see cref="OfficeClassicDocumentWindowTabStripRenderer"/> values.
	/// </summary>
	internal class OfficeClassicDocumentWindowTabStripRendererConverter : TypeConverter {
		/// <summary>
		/// Returns a value indicating if this converter can convert an object in the given source type to the native type of the converter.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><see langword="true"/> if this converter can perform the conversion; otherwise, <see langword="false"/>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Advertising InstanceDescriptor lets the designer emit a constructor call instead of
			// a property-by-property object.
			if (destType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destType">The <see cref="Type"/> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object"/> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(InstanceDescriptor) && value is OfficeClassicDocumentWindowTabStripRenderer) {
				OfficeClassicDocumentWindowTabStripRenderer renderer = (OfficeClassicDocumentWindowTabStripRenderer)value;
				// The constructor is looked up on the concrete type, so the converter also serves
				// the obsolete alias class, which declares a WindowsColorSchemeType constructor.
				ConstructorInfo constructor = value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) });
				// False means incomplete. Non-default properties are still serialized after
				// construction, which is why BaseColorSchemeType itself is hidden from
				// serialization.
				return new InstanceDescriptor(constructor, new object[] { renderer.BaseColorSchemeType }, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}

}
