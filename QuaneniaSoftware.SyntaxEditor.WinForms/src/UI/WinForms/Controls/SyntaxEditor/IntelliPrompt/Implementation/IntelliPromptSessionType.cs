namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>Represents the type of an <see cref="IIntelliPromptSession" />.</summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Intelli")]
	public class IntelliPromptSessionType : IIntelliPromptSessionType, QuaneniaSoftware.Text.Utility.IKeyedObject {
		
		/// <summary>
		/// Both fields are set only by the constructor, so a type never changes after creation and
		/// its hash code stays stable.
		/// </summary>
		private bool areMultipleSessionsAllowed;
		private string key;
		
		/// <summary>Initializes a new instance of the <see cref="IntelliPromptSessionType" /> class.</summary>
		/// <param name="key">The key that serves as a unique identifier of the object within a collection.</param>
		public IntelliPromptSessionType(string key) : this(key, false) { }
		
		/// <summary>Initializes a new instance of the <see cref="IntelliPromptSessionType" /> class.</summary>
		/// <param name="key">The key that serves as a unique identifier of the object within a collection.</param>
		/// <param name="areMultipleSessionsAllowed">Determines whether multiple sessions of this type are allowed per completion-enabled view.</param>
		public IntelliPromptSessionType(string key, bool areMultipleSessionsAllowed) {
			// A null key would break GetHashCode; an empty key is still accepted.
			if (key == null)
				throw new System.ArgumentNullException("key");

			this.Key = key;
			// The one-argument constructor passes false, so by default adding a session of this
			// type closes the other open ones.
			this.AreMultipleSessionsAllowed = areMultipleSessionsAllowed;
		}
		
		/// <summary>Gets a value indicating whether multiple sessions of this type are allowed per completion-enabled view.</summary>
		/// <returns>True if multiple sessions of this type are allowed per completion-enabled view; otherwise, false.</returns>
		public bool AreMultipleSessionsAllowed {
			get => areMultipleSessionsAllowed;
			private set => areMultipleSessionsAllowed = value;
		}
		
		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>A hash code for the current <see cref="IntelliPromptSessionType" />.</returns>
		public override int GetHashCode() => this.Key.GetHashCode();
		
		#region Key

		/// <summary>Gets the key that serves as a unique identifier of the object within a collection.</summary>
		/// <returns>The key that serves as a unique identifier of the object within a collection.</returns>
		public string Key {
			// The hash comes from this key, but equality stays by reference since Equals is not
			// overridden.
			get => key;
			private set => key = value;
		}
		
		#endregion
		
	}

}
