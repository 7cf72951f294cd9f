using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
    /// <summary>
    /// Represents a grouping of <see cref="FontFamilyMap"/> instances for a specified <see cref="UnicodeRange"/>.
    /// </summary>
    internal class FontFamilyMapSet
    {
        /// <summary>
        /// Both fields are set only in the constructor through the private setters; callers may
        /// still add to or reorder the returned list, which changes priority order.
        /// </summary>
        private UnicodeRange             _unicodeRange;
        private List<FontFamilyMap>	     _maps;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontFamilyMapSet"/> class.
        /// </summary>
        /// <param name="unicodeRange">The <see cref="UnicodeRange"/>.</param>
        /// <param name="maps">An array of <see cref="FontFamilyMap"/> objects.</param>
        public FontFamilyMapSet(UnicodeRange unicodeRange, params FontFamilyMap[] maps) {
            this.UnicodeRange = unicodeRange;
            this.Maps = new List<FontFamilyMap>();
            // A null maps array leaves an empty list rather than a null one, so Maps is never null
            // after construction and ToString can read its Count.
            if (maps != null) this.Maps.AddRange(maps);
        }

        /// <summary>
        /// Gets the <see cref="FontFamilyMap"/> objects of this instance in this instance's priority.
        /// </summary>
        /// <value>A list of <see cref="FontFamilyMap"/> objects.</value>
        public List<FontFamilyMap> Maps {
            get { return _maps; }
            private set { _maps = value; }
        }

        /// <summary>
        /// Returns a string that represents the current <see cref="FontFamilyMapSet"/>.
        /// </summary>
        /// <returns>A <see cref="String"/> that represents the current <see cref="FontFamilyMapSet"/>.</returns>
        public override string ToString() {
            // UnicodeRange may be null, in which case the null-conditional call yields null and
            // the concatenation prints nothing after the label instead of throwing.
            return "UnicodeRange: " + this.UnicodeRange?.ToString() + ", Maps: " + this.Maps.Count.ToString();
        }

        /// <summary>
        /// Gets the <see cref="UnicodeRange"/> for this instance.
        /// </summary>
        /// <value>A <see cref="UnicodeRange"/>.</value>
        public UnicodeRange UnicodeRange {
            get { return _unicodeRange; }
            private set { _unicodeRange = value; }
        }

    }
}
