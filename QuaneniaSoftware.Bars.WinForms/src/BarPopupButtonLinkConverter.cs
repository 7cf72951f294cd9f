namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a type converter for <see cref="BarPopupButtonLink"/> objects.
    /// </summary>
    internal class BarPopupButtonLinkConverter : TypeConverter {

        /// <summary>
        /// Returns a value indicating whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destType">A <see cref="Type"/> that represents the type you want to convert to.</param>
        /// <returns>
        ///     <c>true</c> if this converter can perform the conversion; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            // InstanceDescriptor lets the form designer emit a constructor call that recreates the
            // link.
            if (destType == typeof(InstanceDescriptor)) {
                return true;
            }
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destType">A <see cref="Type"/> that represents the type to convert the value to.</param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> current culture.</param>
        /// <returns>
        /// An <see cref="Object"/> that represents the converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
            try {
                if (destType == typeof(InstanceDescriptor)) {
                    BarPopupButtonLink thisItem = ((BarPopupButtonLink)(value));
                    if ((thisItem != null)) {
                        // The constructor is looked up on the runtime type, so derived links need
                        // a constructor taking BarPopupButtonCommand, or GetConstructor returns
                        // null.
                        return new InstanceDescriptor(value.GetType().GetConstructor(new Type[] {
                                typeof(BarPopupButtonCommand)}), new object[] {
                                thisItem.Command}, false);
                    }
                }
            }
            catch (Exception ex) {
                // Designer exceptions are shown in a message box before being rethrown, so they
                // are visible during code generation.
                System.Windows.Forms.MessageBox.Show(("An exception has occurred in BarPopupButtonLinkConverter.ConvertTo" + (System.Environment.NewLine 
                                + (ex.Message + (System.Environment.NewLine + (ex.StackTrace + (System.Environment.NewLine + "Please send detailed steps that caused this exception to occur to support@componentvendor.example.")))))), "Exception");
                // throw ex resets the stack trace at this line. The trace shown in the message box
                // still has the original frames.
                throw ex;
            }
            // Other target types, and a null value, go to the base converter.
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
