using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Provides property-to-string/string-to-property conversions for the <see cref="PopupMenu"/> class.
	/// </summary>
	internal class PopupMenuConverter : TypeConverter {
		
		/// <summary>
		/// Returns whether this converter can convert an object to the given destination type using the context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type to which to convert the value.</param>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Lets the designer emit code that constructs the menu through its key-only
			// constructor.
			if (destType == typeof(InstanceDescriptor)) 
				return true;
			else
				return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts the given object to another type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context that can be used to extract additional information about the environment from which this converter is invoked.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> that specifies the culture to which to convert.</param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destType">A <see cref="Type"/> that represents the type to which to convert the value.</param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			// Only the key is passed to the constructor, so the bar manager, links and style
			// settings must be emitted separately. For a null value it falls through to the base
			// conversion.
			if (destType == typeof(InstanceDescriptor)) {
				PopupMenu menu = (PopupMenu)value;
				if (menu != null)
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] {typeof(string)}), new object [] {menu.Key}, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}

	}

}
