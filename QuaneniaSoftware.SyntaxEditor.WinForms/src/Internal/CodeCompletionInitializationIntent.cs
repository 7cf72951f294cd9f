using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// An intent object used to control how the code completion session should be initialized when triggered.
	/// </summary>
	internal class CodeCompletionInitializationIntent
	{
		private int startOffset;
		private int cursorOffset;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeCompletionInitializationIntent" /> class.
		/// </summary>
		/// <param name="startOffset">The document start offset to initialize the session with.</param>
		/// <param name="cursorOffset">The document cursor offset to initialize the session with.</param>
		public CodeCompletionInitializationIntent(int startOffset, int cursorOffset)
		{
			RuntimeInitializer.Initialize();
			SetStartOffset(startOffset);
			SetCursorOffset(cursorOffset);
		}

		/// <summary>
		/// Returns a value indicating whether the specified object is equal to this object.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance.</param>
		/// <returns>True if the specified object has the same offsets; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			// Equal when both offsets match; subclasses also compare as equal to this type.
			if (obj == null || !(obj is CodeCompletionInitializationIntent))
			{
				return false;
			}
			CodeCompletionInitializationIntent other = (CodeCompletionInitializationIntent)obj;
			if (GetStartOffset() != other.GetStartOffset())
			{
				return false;
			}
			return GetCursorOffset() == other.GetCursorOffset();
		}

		/// <summary>
		/// Serves as a hash function for the type.
		/// </summary>
		/// <returns>The hash code for the current instance.</returns>
		public override int GetHashCode()
		{
			// Matches Equals: equal offsets give equal hashes. Swapped offsets, such as (3,5) and
			// (5,3), collide.
			return GetStartOffset() ^ GetCursorOffset();
		}

		/// <summary>
		/// Gets the document start offset to initialize the session with.
		/// </summary>
		/// <returns>Gets the document start offset to initialize the session with.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		public int GetStartOffset()
		{
			return startOffset;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetStartOffset(int value)
		{
			startOffset = value;
		}

		/// <summary>
		/// Gets the document cursor offset to initialize the session with.
		/// </summary>
		/// <returns>Gets the document cursor offset to initialize the session with.</returns>
		[System.Runtime.CompilerServices.SpecialName]
		public int GetCursorOffset()
		{
			return cursorOffset;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private void SetCursorOffset(int value)
		{
			cursorOffset = value;
		}

		/// <summary>
		/// Converts the value of the current <see cref="CodeCompletionInitializationIntent" /> object to its equivalent string representation.
		/// </summary>
		/// <returns>A string representation of value of the current <see cref="CodeCompletionInitializationIntent" /> object.</returns>
		public override string ToString()
		{
			// Text is built from the two offsets only.
			return EncodedStrings.Get(223600) + GetStartOffset().ToString() + EncodedStrings.Get(223618) + GetCursorOffset().ToString() + EncodedStrings.Get(4718);
		}
	}
}
