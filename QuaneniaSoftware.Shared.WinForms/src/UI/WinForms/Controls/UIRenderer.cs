using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Microsoft.Win32;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace QuaneniaSoftware.UI.WinForms.Controls {
  /////////////////////////////////////////////////////////////////////////////////////////////////
  // UIRenderer
  /////////////////////////////////////////////////////////////////////////////////////////////////

  /// <summary>
  /// Represents a core shared renderer base.
  /// </summary>
  [TypeConverter(typeof(GenericExpandableNullableObjectConverter))]
  [ToolboxBitmap(typeof(ScrollBarRenderer))]
  public abstract class UIRenderer : DisposableObject, IUIRenderer {

    // Fields
    private IWindowsColorScheme colorScheme;

    /// <summary>
    /// Occurs after a property is changed.
    /// </summary>
    [Category("Action")]
    [Description("Occurs after a property is changed.")]
    public event EventHandler? PropertyChanged;

    /// <summary>
    /// Initializes a new instance of the <see cref="UIRenderer"/> class.
    /// </summary>
    /// <param name="colorScheme">The color scheme to use.</param>
    protected UIRenderer(IWindowsColorScheme colorScheme) {
      // This virtual property runs before any derived constructor body, so an override must not
      // depend on derived fields.
      if (IsSystemUserPreferenceColorChangeMonitored)
        SystemEvents.UserPreferenceChanged += OnSystemUserPreferenceColorChanging;

      // A null scheme is stored as given here, with no fallback to the manager's scheme.
      this.colorScheme = colorScheme;
    }

    /// <inheritdoc />
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IWindowsColorScheme ColorScheme {
      get {
        return colorScheme;
      }

      set {
        // Assigning null restores the manager-wide scheme rather than leaving the renderer without
        // one.
        var newValue = value ?? UIRendererManager.ColorScheme;
        // This is a reference comparison, so assigning the same instance raises no notifications.
        if (colorScheme != newValue) {
          colorScheme = newValue;
          // Derived state is updated before PropertyChanged listeners run, so they observe the new
          // scheme.
          OnColorSchemeChanged();
          OnPropertyChanged(EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Disposes the object.
    /// </summary>
    /// <param name="disposing">Whether both managed and unmanaged resources are being disposed; otherwise, <see langword="false"/> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);

      if (disposing) {
        // SystemEvents is static and keeps the handler's target alive until removal. The monitored
        // flag must return the same value here as in the constructor, or the handler stays
        // attached.
        if (IsSystemUserPreferenceColorChangeMonitored)
          SystemEvents.UserPreferenceChanged -= OnSystemUserPreferenceColorChanging;
      }
    }

    /// <summary>
    /// Returns a value indicating whether this instance is equal to the specified object.
    /// </summary>
    /// <param name="obj">An object to compare to this instance.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="obj" /> is equal to this instance; otherwise, <see langword="false"/>.
    /// </returns>
    public override bool Equals(object? obj) {
      return ReferenceEquals(this, obj);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer that is the hash code for this instance.
    /// </returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="SystemEvents.UserPreferenceChanged"/> color changes are being monitored.
    /// </summary>
    /// <remarks>
    /// By default, <see cref="SystemEvents.UserPreferenceChanged"/> color changes are monitored.  Normally this property only needs to be shadowed in special-use implementations, and instead, in most cases, the <see cref="OnSystemUserPreferenceColorChanged"/> method should be overridden instead.
    /// </remarks>
    protected virtual bool IsSystemUserPreferenceColorChangeMonitored {
      get { return true; }
    }

    /// <summary>
    /// Occurs when the <see cref="ColorScheme"/> property value is changed.
    /// </summary>
    /// <remarks>
    /// This method gives derived classes a chance to react to the change.
    /// </remarks>
    protected virtual void OnColorSchemeChanged() {
    }

    /// <summary>
    /// Raises the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    /// <remarks>
    /// This method gives derived classes a chance to handle the event without attaching a delegate. This is the preferred technique for handling the event in a derived class.
    /// </remarks>
    protected virtual void OnPropertyChanged(EventArgs e) {
      // The handlers are read once, so a handler removed during the call still runs for this
      // raise.
      PropertyChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when a system color preference is changed.
    /// </summary>
    protected virtual void OnSystemUserPreferenceColorChanged() {
    }

    /// <summary>
    /// Handles the system preference changing, only invoking <see cref="OnSystemUserPreferenceColorChanged"/> if a color change preference is modified.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="UserPreferenceChangedEventArgs"/> that describes the event.</param>
    /// <remarks>
    /// This method is called when any <see cref="SystemEvents.UserPreferenceChanged"/> event is detected.  Only color-related <see cref="SystemEvents.UserPreferenceChanged"/> preference changes will invoke the <see cref="OnSystemUserPreferenceColorChanged"/> method.
    /// </remarks>
    private void OnSystemUserPreferenceColorChanging(object sender, UserPreferenceChangedEventArgs e) {
      // Other preference categories, such as fonts or desktop changes, are ignored here.
      if (e.Category == UserPreferenceCategory.Color)
        OnSystemUserPreferenceColorChanged();
    }
  }
}
