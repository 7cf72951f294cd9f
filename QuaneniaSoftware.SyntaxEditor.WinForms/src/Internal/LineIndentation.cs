using System;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// An immutable indentation level for a position.
    /// </summary>
    internal class LineIndentation
    {
        /// <summary>
        /// The setters are private and called only from the constructor, so instances never change.
        /// That keeps Equals and GetHashCode stable as dictionary keys.
        /// </summary>
        private Int32 _lineIndex;
        private Int32 _indentAmount;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LineIndentation"/> class.
        /// </summary>
        /// <param name="lineIndex">The line index.</param>
        /// <param name="indentAmount">The indentation amount.</param>
        public LineIndentation(Int32 lineIndex, Int32 indentAmount)  {
            this.LineIndex = lineIndex;
            this.IndentAmount = indentAmount;
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns><c>true</c> if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, <c>false</c>.</returns>
        public override Boolean Equals(Object obj)  {
            // Two instances are equal when both the line index and the amount match, whatever
            // their reference.
            return (obj is LineIndentation other) && (this.LineIndex == other.LineIndex) && (this.IndentAmount == other.IndentAmount);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.</returns>
        public override Int32 GetHashCode() {
            // XOR lets equal instances hash alike but causes collisions: (3, 3) and (5, 5) both
            // hash to 0.
            return this.LineIndex ^ this.IndentAmount;
        }
        
        /// <summary>
        /// Gets the line index.
        /// </summary>
        /// <value>The line index.</value>
        public Int32 LineIndex {
            get { return _lineIndex; }
            private set { _lineIndex = value; }
        }
        
        /// <summary>
        /// Gets the indentation amount.
        /// </summary>
        /// <value>The indentation amount.</value>
        public Int32 IndentAmount {
            get { return _indentAmount; }
            private set { _indentAmount = value; }
        }
        
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString() {
            return EncodedStrings.Get(35816) + this.LineIndex.ToString() + EncodedStrings.Get(35834) + this.IndentAmount.ToString() + EncodedStrings.Get(4606);
        }
    }
}
