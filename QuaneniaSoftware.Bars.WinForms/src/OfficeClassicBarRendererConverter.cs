using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// OfficeClassicBarRendererConverter - <c>TypeConverter</c> subclass for the <c>OfficeClassicBarRenderer</c>.
	/// </summary>
	internal class OfficeClassicBarRendererConverter : TypeConverter {
		
		/// <summary>
		/// Returns a value indicating if a conversion to the destination type is possible.
		/// </summary>
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// InstanceDescriptor support lets the form designer write the renderer as a
			// constructor call in generated code.
			if (destType == typeof(InstanceDescriptor))
				return true;
            return base.CanConvertTo(context, destType);
		}
		
		/// <summary>
		/// Converts an object to the destination type.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType) {
			
			// Only OfficeClassicBarRenderer values and subclasses are described; anything else
			// falls back to the base converter.
			if (destType == typeof(InstanceDescriptor) && value is OfficeClassicBarRenderer) {
				OfficeClassicBarRenderer officeClassicBarRenderer = (OfficeClassicBarRenderer)value;
				// The constructor is looked up on the runtime type, so a subclass is saved with
				// its own type and must expose a public constructor taking a
				// WindowsColorSchemeType, or GetConstructor returns null. Only the base scheme
				// type is saved; the final false marks the description as incomplete.
				return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] { typeof(WindowsColorSchemeType) }), new Object[] {officeClassicBarRenderer.BaseColorSchemeType}, false);
            }
			return base.ConvertTo(context, culture, value, destType);
		}
    }
}
