/*
 * Turns a page collection into a short summary string for display, and leaves every other
 * conversion to the base TypeConverter. CanConvertTo claims string as a target, and ConvertTo
 * picks the wording from the collection's count.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Converts an object between different types.
	/// </summary>
	internal class TabStripPageCollectionConverter : TypeConverter
	{

		//======================================================
		//		Public Methods 
		//======================================================

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			if (destType == typeof(string))
				return true;
			else
				return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(string)) {
				// The value has to be an IList or null here, because any other non-null object
				// makes this cast throw.
				IList collection = (IList)value;
				// When the value is null, no summary is made and the base converter handles it.
				if (collection != null) {
					// For example, a count of 3 falls past both checks and formats as "3 pages".
					if (collection.Count == 0)
						return "Empty collection";
					else if (collection.Count == 1)
						return "One page";
					else
						return String.Format("{0} pages", collection.Count);
				}
			}
			
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
