namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a reader that moves forward and backward over the characters of a text.
	/// </summary>
	public interface ITextBufferReader
	{
		/// <summary>
		/// Gets whether the reader is past the last character.
		/// </summary>
		bool IsAtEnd { get; }

		/// <summary>
		/// Gets whether the reader is at the first character.
		/// </summary>
		bool IsAtStart { get; }

		/// <summary>
		/// Gets the number of characters in the text.
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Gets or sets the offset of the next character to read.
		/// </summary>
		int Offset { get; set; }

		/// <summary>
		/// Gets the offset of the text's first character in the text it was taken from.
		/// </summary>
		int OffsetDelta { get; }

		/// <summary>
		/// Gets the line and character position of <see cref="Offset"/>.
		/// </summary>
		TextPosition Position { get; }

		/// <summary>
		/// Returns the text from the offset for the length.
		/// </summary>
		string GetSubstring(int offset, int length);

		/// <summary>
		/// Returns the next character without moving, or <c>'\0'</c> at the end.
		/// </summary>
		char Peek();

		/// <summary>
		/// Returns the previous character without moving, or <c>'\0'</c> at the start.
		/// </summary>
		char PeekReverse();

		/// <summary>
		/// Restores the offset saved by the last <see cref="Push"/>.
		/// </summary>
		void Pop();

		/// <summary>
		/// Saves the offset, to be restored by <see cref="Pop"/>.
		/// </summary>
		void Push();

		/// <summary>
		/// Returns the next character and moves past it, or returns <c>'\0'</c> at the end.
		/// </summary>
		char Read();

		/// <summary>
		/// Moves back one character and returns it, or returns <c>'\0'</c> at the start.
		/// </summary>
		char ReadReverse();

		/// <summary>
		/// Reads characters up to and including the first occurrence of the character, stopping at the end offset.
		/// </summary>
		/// <returns><c>true</c> if the character was found.</returns>
		bool ReadThrough(char character, int endOffset);
	}
}
