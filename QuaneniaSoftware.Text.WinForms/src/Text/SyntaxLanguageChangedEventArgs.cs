using System;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides data for the event raised after the syntax language of a document changed.
	/// </summary>
	public class SyntaxLanguageChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SyntaxLanguageChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldLanguage">The language before the change.</param>
		/// <param name="newLanguage">The language after the change.</param>
		public SyntaxLanguageChangedEventArgs(ISyntaxLanguage oldLanguage, ISyntaxLanguage newLanguage)
		{
			this.OldLanguage = oldLanguage;
			this.NewLanguage = newLanguage;
		}

		/// <summary>
		/// Gets the language after the change.
		/// </summary>
		public ISyntaxLanguage NewLanguage { get; private set; }

		/// <summary>
		/// Gets the language before the change.
		/// </summary>
		public ISyntaxLanguage OldLanguage { get; private set; }
	}
}
