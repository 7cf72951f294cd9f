using System;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

/// <summary>Represents extension methods for the <see cref="Control"/> class.</summary>
public static partial class ControlExtensions {
    /// <summary>Searches for and returns the nearest ancestor of the specified type.</summary>
    /// <typeparam name="T">The type to find.</typeparam>
    /// <param name="source">The source control.</param>
    /// <returns>The nearest ancestor to the specified <see cref="Control"/> that matches the specified type, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static T FindAncestor<T>(this Control source) => source.FindAncestor<T>((Predicate<T>?)null);

    /// <summary>Searches for and returns the nearest ancestor of the specified type.</summary>
    /// <typeparam name="T">The type to find.</typeparam>
    /// <param name="source">The source control.</param>
    /// <param name="predicate">A method used to verify that the current parent control is an acceptable instance.</param>
    /// <returns>The nearest ancestor to the specified <see cref="Control"/> that matches the specified type, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static T FindAncestor<T>(this Control source, Predicate<T>? predicate) {
        // Checked explicitly because an extension method can be called on a null reference without
        // an immediate failure.
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        // Find immediate parent
        var parent = source.Parent;
        // The search starts at the parent, so source itself is never returned. A control with no
        // parent yields default(T), which is null for reference types.
        if (parent == null)
            return default!;

        // Search
        return parent.FindAncestorOrSelf(predicate);
    }

    /// <summary>Searches for and returns the nearest ancestor of the specified type.</summary>
    /// <typeparam name="T">The type to find.</typeparam>
    /// <param name="source">The source <see cref="Control"/>.</param>
    /// <returns>The nearest ancestor or self to the specified <see cref="Control"/> that matches the specified type, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static T FindAncestorOrSelf<T>(this Control source) => source.FindAncestorOrSelf<T>((Predicate<T>?)null);

    /// <summary>Searches for and returns the nearest ancestor or self of the specified type.</summary>
    /// <typeparam name="T">The type to find.</typeparam>
    /// <param name="source">The source <see cref="Control"/>.</param>
    /// <param name="predicate">A method used to verify that the current control is an acceptable instance.</param>
    /// <returns>The nearest ancestor or self to the specified <see cref="Control"/> that matches the specified type, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static T FindAncestorOrSelf<T>(this Control source, Predicate<T>? predicate) {
        if (source == null)
            throw new ArgumentNullException(nameof(source));

        for (Control? current = source; current != null; current = current.Parent) {
            if ((current is T match) && ((predicate == null) || predicate(match)))
                return match;
        }
        return default!;
    }

    /// <summary>Searches for and returns the nearest ancestor or self that the predicate accepts.</summary>
    /// <param name="source">The source <see cref="Control"/>.</param>
    /// <param name="predicate">A method used to verify that the current control is an acceptable instance.</param>
    /// <returns>The nearest ancestor or self to the specified <see cref="Control"/> that the predicate accepts, or <see langword="null"/> if none is found.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="source"/> is <see langword="null"/>.</exception>
    public static Control? FindAncestorOrSelf(this Control source, Predicate<Control>? predicate) => source.FindAncestorOrSelf<Control>(predicate);
}
