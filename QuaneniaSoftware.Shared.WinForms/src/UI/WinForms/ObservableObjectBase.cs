using System;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms;

/// <summary>
/// Represents a base object that implements <see cref="INotifyPropertyChanged"/>.
/// </summary>
public abstract class ObservableObjectBase : INotifyPropertyChanged {

    private PropertyChangedEventHandler? propertyChanged;

    /// <summary>
    /// Occurs when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged {
        // The handler list is updated in a compare-and-swap loop so that concurrent subscribers
        // are not lost. A pass retries whenever another thread replaced the list between the read
        // and the swap.
        add {
            var current = propertyChanged;
            PropertyChangedEventHandler? original;
            do {
                original = current;
                var combined = (PropertyChangedEventHandler?)Delegate.Combine(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, combined, original);
            } while (current != original);
        }
        // This uses the same loop as add. Removing a handler that was never added returns the same
        // list, so the swap succeeds and the loop ends after one pass.
        remove {
            var current = propertyChanged;
            PropertyChangedEventHandler? original;
            do {
                original = current;
                var removed = (PropertyChangedEventHandler?)Delegate.Remove(original, value);
                current = System.Threading.Interlocked.CompareExchange(ref propertyChanged, removed, original);
            } while (current != original);
        }
    }

    /// <summary>
    /// Signals a <see cref="PropertyChangedEventHandler"/> to notify that
    /// a property value has changed.
    /// </summary>
    /// <param name="propertyName">The name of the property that changed.</param>
    protected void NotifyPropertyChanged(string propertyName) {
        this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="PropertyChangedEventArgs"/>.</param>
    protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
        // Handlers are read into a local once, so a handler removed on another thread after this
        // read cannot turn the invoke into a null call.
        var handlers = propertyChanged;
        handlers?.Invoke(this, e);
    }
}
