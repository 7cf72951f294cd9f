using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

public static partial class ControlExtensions {
    /// <summary>Searches the control itself and then its ancestors for the nearest one of the specified type.</summary>
    /// <typeparam name="T">The type to find.</typeparam>
    /// <param name="source">The source <see cref="Control"/>.</param>
    /// <param name="predicate">A method used to verify that a matching control is an acceptable instance, or <see langword="null"/>.</param>
    /// <returns>The control or its nearest ancestor that matches, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static T FindAncestorOrSelf<T>(this Control source, Predicate<T>? predicate) {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        for (var control = source; control != null; control = control.Parent) {
            if ((control is T match) && ((predicate == null) || predicate(match)))
                return match;
        }
        return default!;
    }
}
