using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Reflection;


namespace QuaneniaSoftware.UI.WinForms.Drawing
{
    /// <summary>
    /// Provides a custom type converter for <see cref="HatchedBackgroundFill"/> instances.
    /// </summary>
    internal class HatchedBackgroundFillConverter : ExpandableNullableObjectConverter
    {
        /// <summary>
        /// Returns a value indicating whether the type converter supports the specified destination type.
        /// </summary>
        /// <param name="context">Provides the context of the type descriptor.</param>
        /// <param name="destType">The <see cref="Type"/> to check.</param>
        /// <returns>
        /// <c>true</c> if the type converter supports the specified destination type.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            // Supporting InstanceDescriptor lets the designer serialize a fill into generated code
            // as a constructor call.
            if (destType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destType);
        }

        /// <summary>
        /// Converts the given object to a different type.
        /// </summary>
        /// <param name="context">Provides the context of the type descriptor.</param>
        /// <param name="culture">The current culture information.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destType">The target type to convert to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if ((destType == typeof(InstanceDescriptor)) && (value is HatchedBackgroundFill))
            {
                HatchedBackgroundFill info = (HatchedBackgroundFill)value;
                // Only Color1 and Color2 are passed, through the (Color, Color) constructor. The
                // true flag marks the descriptor as complete, so any state beyond these two colors
                // is not carried into generated code.
                return new InstanceDescriptor(typeof(HatchedBackgroundFill).GetConstructor(new Type[] { typeof(Color), typeof(Color) }), new object[] { info.Color1, info.Color2 }, true);
            }
            // Other destination types, and values that are not a HatchedBackgroundFill (including
            // null), are left to the base converter.
            return base.ConvertTo(context, culture, value, destType);
        }
    }
}
