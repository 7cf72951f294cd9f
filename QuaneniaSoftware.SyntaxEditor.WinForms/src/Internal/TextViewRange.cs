namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

	/// <summary>
	/// Represents a range of characters in a text view.
	/// </summary>
	internal class TextViewRange
	{
		/// <summary>
		/// Returns a boolean value indicating whether th specified object is equal to this instance.
		/// </summary>
		/// <param name="obj">The object to compare to this instance.</param>
		/// <returns><see langword="true"/> if the objects are equal; otherwise, <see langword="false"/>.</returns>
		public override bool Equals(object obj)
		{
			if ((obj != null) && (obj is TextViewRange))
			{
				var range = (TextViewRange)obj;
				// Two ranges are equal when both offsets match.
				return ((this.StartOffset == range.StartOffset) && (this.EndOffset == range.EndOffset));
			}

			return false;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for the object.</returns>
		public override int GetHashCode()
		{
			// A range with equal start and end offsets always hashes to zero.
			return this.StartOffset ^ this.EndOffset;
		}

		public TextViewRange(int startOffset, int endOffset)
		{
			this.StartOffset = startOffset;
			this.EndOffset = endOffset;
		}

		/// <summary>
		/// Gets the end offset of the text view range.
		/// </summary>
		/// <value>The end offset of the text view range.</value>
		public int EndOffset { get; private set; }

		/// <summary>
		/// Gets the start offset of the text view range.
		/// </summary>
		/// <value>The start offset of the text view range.</value>
		public int StartOffset { get; private set; }

		/// <summary>
		/// Returns a <see cref="string"/> that represents the current object.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return "StartOffset=" + this.StartOffset.ToString() + ", EndOffset=" + this.EndOffset.ToString() + ".";
		}
	}
}
