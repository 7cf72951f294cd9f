namespace QuaneniaSoftware.Text.Searching.Implementation
{
	using System;
	using System.Text;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Products.Text;

	/// <summary>
	/// Represents a result set that contains the positions of found text.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <threadsafety>Static members of this type are safe for multi-threaded operations.</threadsafety>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	public class SearchResultSet : ISearchResultSet
	{
		#region Private Members
		
		private ISearchOptions options;
		private SearchOperationType operationType;
		private ISearchResultCollection results;
		private bool wrapped;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResultSet"/> class.
        /// </summary>
        /// <param name="operationType">The <see cref="SearchOperationType"/>.</param>
        /// <param name="options">The options for the search.</param>
        /// <param name="wrapped">Indicates the search operation was wrapped.</param>
        public SearchResultSet(SearchOperationType operationType, ISearchOptions options, bool wrapped)
            : this(operationType, options, null, wrapped)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResultSet"/> class.
        /// </summary>
        /// <param name="operationType">The <see cref="SearchOperationType"/>.</param>
        /// <param name="options">The options for the search.</param>
        /// <param name="results">The <see cref="ISearchResultCollection"/> containing the results.</param>
        /// <param name="wrapped">Indicates the search operation was wrapped.</param>
        internal SearchResultSet(SearchOperationType operationType, ISearchOptions options, ISearchResultCollection results, bool wrapped)
		{
			this.OperationType = operationType;
			this.Options = options;
			// A null results collection is replaced by an empty one, so Results is never null
			// after construction and ToString can always enumerate it.
			this.Results = results ?? new SearchResultCollection();
			this.Wrapped = wrapped;
		}
		
		#endregion
		
		#region Public Properties
		
		/// <summary>
		/// Gets or sets the options.
		/// </summary>
		/// <value>An options object.</value>
		public ISearchOptions Options
		{
			get => options;
			set => options = value;
		}
		
		/// <summary>
		/// Gets or sets the operation type.
		/// </summary>
		/// <value>A <see cref="SearchOperationType"/> value.</value>
		public SearchOperationType OperationType
		{
			get => operationType;
			set => operationType = value;
		}
		
		/// <summary>
		/// Gets or sets the collection of results.
		/// </summary>
		/// <value>An <see cref="ISearchResultCollection"/> containing the results.</value>
		public ISearchResultCollection Results
		{
			get => results;
			private set => results = value;
		}
		
		/// <summary>
		/// Returns a <see cref="String"/> that represents the search operation.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the search operation.</returns>
		public override string ToString()
		{
			// The output is a caption line followed by one line per result. For example, a match
			// at line 0, character 4 gives a detail line of "  (1, 5) " followed by that line's
			// text.
			StringBuilder sb = new StringBuilder();
			
			// Build caption text
			switch (this.OperationType)
			{
				// Operation types not listed here add no caption prefix.
				case SearchOperationType.ReplaceAll:
					sb.Append(SR.GetString(SRName.UISearchOperationTypeReplaceAll));
					sb.Append("  ");
					break;
				case SearchOperationType.ReplaceNext:
					sb.Append(SR.GetString(SRName.UISearchOperationTypeReplaceNext));
					sb.Append("  ");
					break;
				case SearchOperationType.FindNext:
					sb.Append(SR.GetString(SRName.UISearchOperationTypeFindNext));
					sb.Append("  ");
					break;
				case SearchOperationType.FindAll:
					sb.Append(SR.GetString(SRName.UISearchOperationTypeFindAll));
					sb.Append("  ");
					break;
			}

			sb.Append(ResourceStrings.GetString(5564));
			// Only the text before the first CR or LF is shown, so "foo\r\nbar" shows as "foo".
			// Split always returns at least one element, so [0] exists even for empty text.
			sb.Append(this.options.FindText.Split(new char[] { '\r', '\n' })[0]);
			// The replace text is shown only for the two replace operations.
			if ((this.OperationType == SearchOperationType.ReplaceAll) || (this.OperationType == SearchOperationType.ReplaceNext))
			{
				sb.Append("  >>  ");
				sb.Append(this.options.ReplaceText.Split(new char[] { '\r', '\n' })[0]);
			}
			sb.Append(ResourceStrings.GetString(5564));

			// Wrapped
			if (this.Wrapped)
			{
				sb.Append("  ");
				sb.AppendLine(SR.GetString(SRName.UISearchResultWrapped));
			}
			sb.AppendLine(string.Empty);

			// Detail text
			foreach (ISearchResult result in this.Results) 
			{
				// When the replace-side range is deleted, the position and line are taken from the
				// find-side range instead. Lines and characters are both shown one-based and
				// formatted with the invariant culture.
				if (!result.ReplaceSnapshotRange.IsDeleted)
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  ({0}, {1}) {2}", result.ReplaceSnapshotRange.StartPosition.Line + 1, result.ReplaceSnapshotRange.StartPosition.Character + 1, result.ReplaceSnapshotRange.StartLine.Text);
				else
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  ({0}, {1}) {2}", result.FindSnapshotRange.StartPosition.Line + 1, result.FindSnapshotRange.StartPosition.Character + 1, result.FindSnapshotRange.StartLine.Text);
				sb.AppendLine();
			}

            return sb.ToString();
		}

		/// <summary>
		/// Gets or sets if the operation wrapped at least once.
		/// </summary>
		/// <value>A Boolean value indicating if the operation wrapped at least once.</value>
		public bool Wrapped
		{
			get => wrapped;
			set => wrapped = value;
		}
		
		#endregion
	}
}
