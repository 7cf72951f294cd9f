namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Searching;
	using QuaneniaSoftware.Text.Utility;
	
	/// <summary>
	/// Represents a typed and read-only collection of <see cref="ISearchCapture"/> objects.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	internal class CaptureList : KeyedObservableCollection<ISearchCapture>, ISearchCaptureCollection
	{
		private bool isReadOnly;
		
		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="CaptureList"/> class.
		/// </summary>
		/// <param name="items">The initial items to initialize in the collection.</param>
		internal CaptureList(IEnumerable<ISearchCapture> items)
		{
			// A null sequence throws, and an empty one gives an empty list.
			if (items == null)
				throw new ArgumentNullException("items");
			// Items are added while IsReadOnly still reports false. The flag is set only after the
			// last one.
			foreach (var item in items)
				this.Add(item);
			
			// Indicate we're done as we always use readonly
			this.isReadOnly = true;
		}
	
		#endregion

		#region Public Properties

		/// <inheritdoc/>
		public override bool IsReadOnly => isReadOnly;

		#endregion
	}
}
