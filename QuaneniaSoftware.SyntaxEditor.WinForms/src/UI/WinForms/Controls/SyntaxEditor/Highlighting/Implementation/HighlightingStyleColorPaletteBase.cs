namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

/// <summary>
/// Represents a base for implementing an <see cref="IHighlightingStyleColorPalette"/> through pluggable methods.
/// </summary>
public abstract class HighlightingStyleColorPaletteBase : IHighlightingStyleColorPalette {
	/// <summary>
	/// All five dictionaries share the ordinal ignore-case comparer, so "Keyword" and "KEYWORD"
	/// address one entry. Keys and ContainsKey use the same comparer to merge entries across the
	/// dictionaries, so changing it here alone would let one style appear twice in Keys.
	/// </summary>
	private Dictionary<string, Color> backgrounds = new(StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, Color> borders = new(StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, Color> foregrounds = new(StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, Color> strikethroughs = new(StringComparer.OrdinalIgnoreCase);
	private Dictionary<string, Color> underlines = new(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Set once by the constructor and never null, so Name always returns a non-null string.
	/// </summary>
	private readonly string name;	// Public constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightingStyleColorPaletteBase"/> class.
	/// </summary>
	/// <param name="name">The name of the palette.</param>
	public HighlightingStyleColorPaletteBase(string name) => this.name = name ?? throw new ArgumentNullException(nameof(name));
	/// <summary>
	/// Returns null both when the key has no entry and when the dictionary itself is null, so
	/// callers cannot tell those cases apart.
	/// </summary>
	private static Color? GetDictionaryValue(string key, ref Dictionary<string, Color> dictionary) {
		// The key is checked before the lookup, so a null key throws even when the dictionary is
		// null.
		if (key == null)
			throw new ArgumentNullException(nameof(key));

		// The null-conditional call yields bool?, so the comparison with true treats a missing
		// dictionary as "no color".
		if (dictionary?.TryGetValue(key, out Color color) == true)
			return color;
		return null;
	}
	/// <summary>
	/// Returns true only when the dictionary actually changed: a color was stored, or an existing
	/// entry was removed.
	/// </summary>
	private static bool UpdateDictionary(string key, Color? value, bool overwriteExisting, ref Dictionary<string, Color> dictionary) {
		if (key == null)
			throw new ArgumentNullException(nameof(key));

		// When overwriting is off, an existing entry blocks every change, clearing included. The
		// two-argument Set overloads pass false, so Set(key, null) never removes anything and
		// always returns false. For example, Set("Comment", null) on an existing entry leaves it
		// in place.
		if ((!overwriteExisting) && (dictionary?.ContainsKey(key) == true))
			return false;

		// A null color means "clear". Clearing a key that has no entry returns false.
		if (!value.HasValue)
			return dictionary?.Remove(key) == true;

		// A dictionary created here is written back through the ref parameter, so later reads and
		// Keys see it in the owning field.
		dictionary ??= new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
		dictionary[key] = value!.Value;
		return true;
	}
	/// <summary>
	/// Clears all key/value associations.
	/// </summary>
	public void ClearAll() {
		// Only the entries are emptied and the dictionaries themselves are kept, so Keys is empty
		// afterwards and later sets reuse them.
		this.backgrounds.Clear();
		this.borders.Clear();
		this.foregrounds.Clear();
		this.strikethroughs.Clear();
		this.underlines.Clear();
	}
	/// <summary>
	/// Clears the key/value associations for the specified highlighting style key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public void ClearKey(string key) {
		// Validating up front raises the exception before any of the five dictionaries is touched,
		// so a null key never leaves a partial clear.
		if (key == null)
			throw new ArgumentNullException(nameof(key));

		// Removing a key that has no entry is a no-op, so ClearKey on an unknown key succeeds
		// silently.
		this.backgrounds.Remove(key);
		this.borders.Remove(key);
		this.foregrounds.Remove(key);
		this.strikethroughs.Remove(key);
		this.underlines.Remove(key);
	}
	/// <summary>
	/// Determines whether the <see cref="IHighlightingStyleColorPalette"/> contains a specific highlighting style key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// <see langword="true"/> if the palette contains an element
	/// with the highlighting style key; otherwise, <see langword="false"/>.
	/// </returns>
	public bool ContainsKey(string key) {
		// Unlike the getters and setters, a null key yields false here instead of throwing.
		if (key == null)
			return false;

		// This walks the merged Keys sequence, so the cost grows with the total number of entries
		// across all five dictionaries. A key set only as a foreground, for example "Comment",
		// still matches "COMMENT".
		return this.Keys.Contains(key, StringComparer.OrdinalIgnoreCase);
	}
	/// <summary>
	/// Gets the background color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// The background color for the specified element or <see langword="null"/> if no color is defined.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public virtual Color? GetBackground(string key) => GetDictionaryValue(key, ref this.backgrounds);

	/// <summary>
	/// Gets the border color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// The border color for the specified element or <see langword="null"/> if no color is defined.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public virtual Color? GetBorder(string key) => GetDictionaryValue(key, ref this.borders);

	/// <summary>
	/// Gets the foreground color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// The foreground color for the specified element or <see langword="null"/> if no color is defined.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public virtual Color? GetForeground(string key) => GetDictionaryValue(key, ref this.foregrounds);

	/// <summary>
	/// Gets the strikethrough color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// The strikethrough color for the specified element or <see langword="null"/> if no color is defined.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public virtual Color? GetStrikethrough(string key) => GetDictionaryValue(key, ref this.strikethroughs);

	/// <summary>
	/// Gets the underline color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <returns>
	/// The underline color for the specified element or <see langword="null"/> if no color is defined.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public virtual Color? GetUnderline(string key) => GetDictionaryValue(key, ref this.underlines);

	/// <summary>
	/// Gets an enumeration of highlighting style keys.
	/// </summary>
	/// <value>An enumeration of highlighting style keys.</value>
	public IEnumerable<string> Keys => this.backgrounds.Keys.Concat(this.borders.Keys).Concat(this.foregrounds.Keys).Concat(this.strikethroughs.Keys).Concat(this.underlines.Keys).Distinct(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Gets the name of the highlighting style color palette.
	/// </summary>
	/// <value>The name of the highlighting style color palette.</value>
	public string Name => this.name;

	/// <summary>
	/// Sets the background color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <returns>
	/// <see langword="true"/> if the specified background color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetBackground(string key, Color? color) => SetBackground(key, color, false);

	/// <summary>
	/// Sets the background color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <param name="overwriteExisting">
	/// <see langword="true"/> to overwrite an existing explicit entry; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the specified background color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetBackground(string key, Color? color, bool overwriteExisting) => UpdateDictionary(key, color, overwriteExisting, ref this.backgrounds);

	/// <summary>
	/// Sets the border color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <returns>
	/// <see langword="true"/> if the specified border color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetBorder(string key, Color? color) => SetBorder(key, color, false);

	/// <summary>
	/// Sets the border color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <param name="overwriteExisting">
	/// <see langword="true"/> to overwrite an existing explicit entry; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the specified border color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetBorder(string key, Color? color, bool overwriteExisting) => UpdateDictionary(key, color, overwriteExisting, ref this.borders);

	/// <summary>
	/// Sets the foreground color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <returns>
	/// <see langword="true"/> if the specified foreground color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetForeground(string key, Color? color) => SetForeground(key, color, false);

	/// <summary>
	/// Sets the foreground color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <param name="overwriteExisting">
	/// <see langword="true"/> to overwrite an existing explicit entry; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the specified foreground color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetForeground(string key, Color? color, bool overwriteExisting) => UpdateDictionary(key, color, overwriteExisting, ref this.foregrounds);

	/// <summary>
	/// Sets the strikethrough color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <returns>
	/// <see langword="true"/> if the specified strikethrough color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetStrikethrough(string key, Color? color) => SetStrikethrough(key, color, false);

	/// <summary>
	/// Sets the strikethrough color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <param name="overwriteExisting">
	/// <see langword="true"/> to overwrite an existing explicit entry; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the specified strikethrough color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetStrikethrough(string key, Color? color, bool overwriteExisting) => UpdateDictionary(key, color, overwriteExisting, ref this.strikethroughs);

	/// <summary>
	/// Sets the underline color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <returns>
	/// <see langword="true"/> if the specified underline color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetUnderline(string key, Color? color) => SetUnderline(key, color, false);

	/// <summary>
	/// Sets the underline color for the specified element key.
	/// </summary>
	/// <param name="key">The highlighting style key.</param>
	/// <param name="color">The specified color.</param>
	/// <param name="overwriteExisting">
	/// <see langword="true"/> to overwrite an existing explicit entry; otherwise, <see langword="false"/>.
	/// </param>
	/// <returns>
	/// <see langword="true"/> if the specified underline color is successfully applied.
	/// </returns>
	/// <exception cref="ArgumentNullException">
	///   <para><paramref name="key"/> is <see langword="null"/>.</para>
	/// </exception>
	public bool SetUnderline(string key, Color? color, bool overwriteExisting) => UpdateDictionary(key, color, overwriteExisting, ref this.underlines);
}
