namespace QuaneniaSoftware.Text.Utility {
	/// <summary>
	/// Provides data for the <see cref="System.ComponentModel.INotifyPropertyChanged.PropertyChanged"/> event based on <see cref="string"/> object values.
	/// </summary>
	public class StringPropertyChangedEventArgs : PropertyChangedEventArgs<string> {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="StringPropertyChangedEventArgs"/> class.
		/// </summary>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
		public StringPropertyChangedEventArgs(string oldValue, string newValue) : base(oldValue, newValue) {
		}
		
	}

}
