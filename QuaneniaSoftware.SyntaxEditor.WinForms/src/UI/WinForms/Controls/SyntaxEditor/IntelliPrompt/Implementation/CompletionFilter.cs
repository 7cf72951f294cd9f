using System;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Input;
using EncodedStrings = QuaneniaSoftware.Internal.EncodedStrings;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation{
	/// <summary>
	/// Implements a filter that may be added to the completion list.
	/// </summary>
	public class CompletionFilter : ICompletionFilter, IKeyedObject{
		private object content;
		private CompletionFilterDisplayMode displayMode;
		private String groupName;
		private String key;
		private KeyGesture keyGesture;
		private CompletionFilterPredicate predicate;
		private bool isActive;
		private object toolTip;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CompletionFilter"/> class.
		/// </summary>
		/// <param name="key">A <see cref="String"/> value that represents the identifier used to uniquely identify the filter.</param>
		/// <param name="predicate">A <see cref="CompletionFilterPredicate"/> value used to filter a completion item collection.</param>
		public CompletionFilter(String key, CompletionFilterPredicate predicate){
		    // A null key is rejected because Key is the filter's identity and cannot be set later.
		    // A null predicate is allowed and makes Filter include every item.
		    if (key == null)
		        throw new ArgumentNullException(EncodedStrings.Get(38794));    this.Key = key;			this.predicate = predicate;
		}

		#endregion

		#region utility property and methods
		/// <summary>
		/// Gets or sets the content.
		/// </summary>
		/// <value>The object to use as the content.</value>
		public object Content{
			get{ return this.content; }
			set{ this.content = value; }
		}

		/// <summary>
		/// Gets and sets the display mode of the filter item.
		/// </summary>
		/// <value>A <see cref="CompletionFilterDisplayMode"/> representing the display mode of the filter item.</value>
		public CompletionFilterDisplayMode DisplayMode{
			get{ return this.displayMode; }
			set{ this.displayMode = value; }
		}

		/// <summary>
		/// Filters the specified <see cref="ICompletionItem"/> based on the current filter application state.
		/// </summary>
		/// <param name="session">A <see cref="ICompletionSession"/> being used to filter items.</param>
		/// <param name="item">A <see cref="ICompletionItem"/> being considered by the filter.</param>
		/// <returns>A <see cref="CompletionFilterResult"/> value.</returns>
		public virtual CompletionFilterResult Filter(ICompletionSession session, ICompletionItem item){
			// The predicate is consulted only outside the AllTab display mode. With no predicate,
			// or in AllTab mode, every item is Included, so such a filter never hides anything.
			if ((this.predicate != null) && (this.DisplayMode != CompletionFilterDisplayMode.AllTab))
				return this.predicate(session, item);
			return CompletionFilterResult.Included;
		}

		/// <summary>
		/// Gets the group name.
		/// </summary>
		/// <value>A <see cref="String"/> value representing the group name to which the filter belongs.</value>
		public String GroupName{
			get{ return this.groupName; }
			set{ this.groupName = value; }
		}

		/// <summary>
		/// Gets whether the filter is active.
		/// </summary>
		/// <value><c>true</c> if the filter is active; otherwise, <c>false</c>.</value>
		public bool IsActive{
			get{ return this.isActive;}
			set{this.isActive = value;}
		}

		#endregion

		#region IKeyedObject Interface Implementation

		/// <summary>
		/// Gets the key that uniquely identifies whether the current instance equals another instance of the same type.
		/// </summary>
		/// <value>A <see cref="String"/> value that represents the unique key of the current object.</value>
		public String Key{
			get{ return key; }
			// The setter is private, so the key given to the constructor stays the same for the
			// object's whole lifetime.
			private set{ key = value; }
		}

		#endregion

		#region Public Properties (CompletionFilter)

		/// <summary>
		/// Gets and sets the <see cref="KeyGesture"/> that triggers the action corresponding with the filter.
		/// </summary>
		/// <value>A <see cref="KeyGesture"/> value that triggers the action corresponding with the filter.</value>
		public KeyGesture KeyGesture{
			get{ return this.keyGesture; }
			set{ this.keyGesture = value; }
		}

		/// <summary>
		/// Gets the tool tip.
		/// </summary>
		/// <value>The object to use as the tool tip.</value>
		public object ToolTip{
			get{ return this.toolTip; }
			set{ this.toolTip = value; }
		}

		#endregion
	}
}
