using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	using System.ComponentModel;
	using System.Globalization;

	/// <summary>
	/// Gives the designer a count summary in place of the item list, for example "(3 items)".
	/// </summary>
	internal class BarModeCollectionConverter : TypeConverter {

		#region CanConvertTo Method

		/// <summary>
		/// Advertises string conversion so the property grid shows the summary text.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// Let the base class handle all calls except string conversions
			if (destType == typeof(string)) return true;

			return base.CanConvertTo(context, destType);
		}

		#endregion

		#region ConvertTo Method

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			// Let the base class handle all calls except string conversions
			if (destType != typeof(string))
				return base.ConvertTo(context, culture, value, destType);

			// Get as collection of string
			BarModeCollection collection = (BarModeCollection)value;

			// Depending on the number of items in the collection,
			//  return a corresponding text string

			if (collection.Count == 0)
				return "(None)";
			else if (collection.Count == 1)
				return "(1 item)";
			else
				return "(" + collection.Count.ToString() + " items)";
		}

		#endregion

	}

}
