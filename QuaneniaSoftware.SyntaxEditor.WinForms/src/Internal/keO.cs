/*
 * Pairs a text range with a highlighting style. The style must be non-null, the range is stored as
 * given, and Shift moves the range by an offset delta while keeping its length.
 */
using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
    internal class keO
    {
        #region Constructors

        public keO(TextRange textRange, IHighlightingStyle style)
        {
            if (style == null) throw new ArgumentNullException("style");

            TextRange = textRange;
            Style = style;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the <see cref="IHighlightingStyle"/>.
        /// </summary>
        /// <value>The <see cref="IHighlightingStyle"/>.</value>
        public IHighlightingStyle Style
        {
            get { return styleValue; }
            private set { styleValue = value; }
        }

        /// <summary>
        /// Gets/sets the range of <see cref="TextRange"/>.
        /// </summary>
        /// <value>The range of <see cref="TextRange"/>.</value>
        public TextRange TextRange
        {
            get { return range; }
            private set { range = value; }
        }

        #endregion

        #region Public Methods

        public void Shift(int delta)
        {
            TextRange textRange = TextRange;
            // Both ends move by the same delta, so the length is kept: 10..15 shifted by -3
            // becomes 7..12.
            TextRange = new TextRange(textRange.StartOffset + delta, textRange.EndOffset + delta);
        }

        #endregion

    	/// <summary>
    	/// Backing fields, assigned only through the private setters.
    	/// </summary>
    	private IHighlightingStyle styleValue;

    	private TextRange range;
    }
}
