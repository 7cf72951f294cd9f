using System;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Provides data for the property changed event.
/// </summary>
/// <typeparam name="T">The data type of the property that changed.</typeparam>
public class PropertyChangedEventArgs<T> : EventArgs {
    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyChangedEventArgs{T}"/> class.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    public PropertyChangedEventArgs(T oldValue, T newValue) {
        // Both values are stored as given, with no equality check, so equal old and new values are
        // allowed. The private setters keep handlers from altering the pair.
        this.OldValue = oldValue;
        this.NewValue = newValue;
    }

    /// <summary>
    /// Gets the new value.
    /// </summary>
    /// <value>The new value.</value>
    public T NewValue { get; private set; }

    /// <summary>
    /// Gets the old value.
    /// </summary>
    /// <value>The old value.</value>
    public T OldValue { get; private set; }
}
