using System;
using System.ComponentModel;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation
{
	/// <summary>
	/// Represents a basic editor search options implementation.
	/// </summary>
	#if !SilverlightFx
	[DesignerCategory("Code")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	#endif
	public class EditorSearchOptions : IEditorSearchOptions, ICloneable, INotifyPropertyChanged
	{

		private static readonly EditorSearchOptions sharedInstance = new EditorSearchOptions();

		private string findText;
		private bool matchCase;
		private bool matchWholeWord;
		private int maximumResultCount;
		private ISearchPatternProvider patternProvider;
		private string replaceText;
		private EditorSearchScope scope;
		private bool searchUp;

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorSearchOptions"/> class.
		/// </summary>
		public EditorSearchOptions()
		{
			maximumResultCount = int.MaxValue;
			patternProvider = SearchPatternProviders.Normal;
		}

		/// <summary>
		/// Creates a copy of this object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public virtual object Clone()
		{
			return new EditorSearchOptions
			{
				findText = this.findText,
				matchCase = this.matchCase,
				matchWholeWord = this.matchWholeWord,
				maximumResultCount = this.maximumResultCount,
				patternProvider = this.patternProvider ?? SearchPatternProviders.Normal,
				replaceText = this.replaceText,
				scope = this.scope,
				searchUp = this.searchUp,
			};
		}

		/// <summary>
		/// Gets the default search options.
		/// </summary>
		public static IEditorSearchOptions Default => sharedInstance;

		/// <summary>
		/// Determines whether the specified object is identical to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// <see langword="true"/> if the specified object is identical to the current object, otherwise <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj is EditorSearchOptions options)
			{
				return
					(this.findText == options.findText) &&
					(this.matchCase == options.matchCase) &&
					(this.matchWholeWord == options.matchWholeWord) &&
					(this.maximumResultCount == options.maximumResultCount) &&
					(this.patternProvider == options.patternProvider) &&
					(this.replaceText == options.replaceText) &&
					(this.scope == options.scope) &&
					(this.searchUp == options.searchUp);
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the text to search for.
		/// </summary>
		public string FindText
		{
			get => findText ?? String.Empty;
			set
			{
				if (findText != value)
				{
					findText = value;
					NotifyPropertyChanged("FindText");
				}
			}
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the <see cref="EditorSearchOptions"/> object.
		/// </returns>
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Gets or sets a value indicating whether a text search is case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get => matchCase;
			set
			{
				if (matchCase != value)
				{
					matchCase = value;
					NotifyPropertyChanged("MatchCase");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a text search is restricted to whole words and phrases.
		/// </summary>
		public bool MatchWholeWord
		{
			get => matchWholeWord;
			set
			{
				if (matchWholeWord != value)
				{
					matchWholeWord = value;
					NotifyPropertyChanged("MatchWholeWord");
				}
			}
		}
		/// <summary>
		/// Gets or sets a maximum number of results that are returned.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// <para>The property is set to a value less than 1.</para>
		/// </exception>
		public int MaximumResultCount
		{
			get => maximumResultCount;
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException("value");

				if (maximumResultCount != value)
				{
					maximumResultCount = value;
					NotifyPropertyChanged("MaximumResultCount");
				}
			}
		}

		/// <summary>
		/// Notifies the property changed event listeners.
		/// </summary>
		/// <param name="name">The name of the property for which the value was changed.</param>
		protected void NotifyPropertyChanged(string name)
		{
			var handlers = PropertyChanged;
			if (handlers != null)
				handlers.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Gets or sets a value indicating whether the search text is Normal (contains but not case sensitive), Regular Expression, or Wildcard.
		/// </summary>
		public ISearchPatternProvider PatternProvider
		{
			get => patternProvider;
			set
			{
				if (patternProvider != value)
				{
					patternProvider = value;
					NotifyPropertyChanged("PatternProvider");
				}
			}
		}

		/// <summary>
		/// Gets or sets the text to replace with.
		/// </summary>
		public string ReplaceText
		{
			get => replaceText ?? String.Empty;
			set
			{
				if (replaceText != value)
				{
					replaceText = value;
					NotifyPropertyChanged("ReplaceText");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the scope of results to return.
		/// </summary>
		public EditorSearchScope Scope
		{
			get => scope;
			set
			{
				if (scope != value)
				{
					scope = value;
					NotifyPropertyChanged("Scope");
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the search is performed in an up direction.
		/// </summary>
		public bool SearchUp
		{
			get => searchUp;
			set
			{
				if (searchUp != value)
				{
					searchUp = value;
					NotifyPropertyChanged("SearchUp");
				}
			}
		}

		//
		// Support for resetting properties in the design surface
		//
		/// <summary>
		/// Resets the <see cref="FindText"/> property to default.
		/// </summary>
		public void ResetFindText() => this.FindText = null;

		/// <summary>
		/// Gets a value indicating whether the <see cref="FindText"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeFindText() => !String.IsNullOrEmpty(this.FindText);

		/// <summary>
		/// Resets the <see cref="MatchCase"/> property to default.
		/// </summary>
		public void ResetMatchCase()
		{
			if (this.MatchCase)
				this.MatchCase = false;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="MatchCase"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeMatchCase() => this.MatchCase;

		/// <summary>
		/// Resets the <see cref="MatchWholeWord"/> property to default.
		/// </summary>
		public void ResetMatchWholeWord()
		{
			if (this.MatchWholeWord)
				this.MatchWholeWord = false;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="MatchWholeWord"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeMatchWholeWord() => this.MatchWholeWord;

		/// <summary>
		/// Resets the <see cref="MaximumResultCount"/> property to default.
		/// </summary>
		public void ResetMaximumResultCount()
		{
			if (this.MaximumResultCount != int.MaxValue)
				this.MaximumResultCount = int.MaxValue;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="MaximumResultCount"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeMaximumResultCount() => this.MaximumResultCount != int.MaxValue;

		/// <summary>
		/// Resets the <see cref="PatternProvider"/> property to default.
		/// </summary>
		public void ResetPatternProvider()
		{
			if (this.PatternProvider != SearchPatternProviders.Normal)
				this.PatternProvider = SearchPatternProviders.Normal;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="PatternProvider"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializePatternProvider() => this.PatternProvider != SearchPatternProviders.Normal;

		/// <summary>
		/// Resets the <see cref="ReplaceText"/> property to default.
		/// </summary>
		public void ResetReplaceText()
		{
			if (!String.IsNullOrEmpty(this.ReplaceText))
				this.ReplaceText = null;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ReplaceText"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeReplaceText() => !String.IsNullOrEmpty(this.ReplaceText);

		/// <summary>
		/// Resets the <see cref="Scope"/> property to default.
		/// </summary>
		public void ResetScope()
		{
			if (this.Scope != EditorSearchScope.Document)
				this.Scope = EditorSearchScope.Document;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="Scope"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeScope() => this.Scope != EditorSearchScope.Document;

		/// <summary>
		/// Resets the <see cref="SearchUp"/> property to default.
		/// </summary>
		public void ResetSearchUp() => this.SearchUp = false;

		/// <summary>
		/// Gets a value indicating whether the <see cref="SearchUp"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the property should be persisted, <see langword="false"/> otherwise.
		/// </returns>
		public bool ShouldSerializeSearchUp() => this.SearchUp;
	}

}
