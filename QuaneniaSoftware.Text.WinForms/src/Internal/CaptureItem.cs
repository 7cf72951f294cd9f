namespace QuaneniaSoftware.Internal
{
	using System;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Searching;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a single capture that was made during a search.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	internal class CaptureItem : ISearchCapture, ITextRangeProvider, IKeyedObject
	{
		private string key;
		private string text;
		private TextRange textRange;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CaptureItem"/> class.
		/// </summary>
		/// <param name="key">The key of the capture.</param>
		/// <param name="textRange">The text range of the capture.</param>
		/// <param name="text">The captured text.</param>
		internal CaptureItem(string key, TextRange textRange, string text)
		{
			this.Key = key;
			// The range is set only here, through the private setter, so after construction a
			// capture's key, range and text never change.
			this.SetTextRange(textRange);
			this.Text = text;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the text range of the capture.
		/// </summary>
		TextRange ITextRangeProvider.TextRange
		{
			// Reading through the interface returns the same value as GetTextRange.
			get => this.GetTextRange();
			set
			{
				// Assigning the range through ITextRangeProvider always throws, because a capture
				// keeps the range it was built with.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the key of the capture.
		/// </summary>
		/// <value>The key of the capture.</value>
		public string Key
		{
			get => key;
			private set => key = value;
		}

		/// <summary>
		/// Gets the captured text.
		/// </summary>
		/// <value>The captured text.</value>
		public string Text
		{
			get => text;
			private set => text = value;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the text range of the capture.
		/// </summary>
		/// <returns>The text range of the capture.</returns>
		public TextRange GetTextRange()
		{
			return textRange;
		}

		#endregion

		#region Non-Public Methods

		private void SetTextRange(TextRange value)
		{
			textRange = value;
		}

		#endregion
	}
}
