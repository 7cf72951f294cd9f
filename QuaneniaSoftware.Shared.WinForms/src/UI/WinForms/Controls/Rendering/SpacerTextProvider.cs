using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents an <see cref="ITextProvider"/> that wraps another provider and inserts spaces.
/// </summary>
internal class SpacerTextProvider : ITextProvider {
	private ITextSpacer[] _spacers;
	private readonly ITextProvider _wrappedProvider;
	internal const string SpacerText = "_";

	/// <summary>
	/// Initializes a new instance of the <see cref="SpacerTextProvider"/> class.
	/// </summary>
	/// <param name="wrappedProvider">The provider to wrap.</param>
	/// <param name="spacers">An <see cref="IEnumerable{ITextSpacer}"/> containing the spacers to insert.</param>
	public SpacerTextProvider(ITextProvider wrappedProvider, IEnumerable<ITextSpacer> spacers) {
		// The wrapped provider is required; every member forwards to it.
		if (wrappedProvider == null)
			throw new ArgumentNullException("spacerText");
		
		_wrappedProvider = wrappedProvider;

		// A null sequence leaves _spacers null, which every member treats as having no spacers.
		if (spacers != null)
			foreach (var textSpacer in spacers)
				AddSpacer(textSpacer);
	}

	/// <summary>
	/// Adds the specified spacer.
	/// </summary>
	/// <param name="spacer">The spacer to add.</param>
	private void AddSpacer(ITextSpacer spacer) {
		if (spacer == null)
			throw new ArgumentNullException("spacer");
			
		// Add the spacer
		if (_spacers == null)
			_spacers = new ITextSpacer[] { spacer };
		else {
			// Each addition copies the whole array, so adding n spacers costs quadratic time.
			Array.Resize<ITextSpacer>(ref _spacers, _spacers.Length + 1);
			_spacers[_spacers.Length - 1] = spacer;
		}
		
		// Order the spacers
		Array.Sort<ITextSpacer>(_spacers, delegate(ITextSpacer x, ITextSpacer y) { return x.CharacterIndex.CompareTo(y.CharacterIndex); });
	}

	#region GetSubstring

	/// <summary>
	/// Returns a substring.
	/// </summary>
	/// <param name="characterIndex">The start character index.</param>
	/// <param name="characterCount">The number of characters to include.</param>
	/// <returns>An substring of this instance starting at the character index and continuing for the specified number of characters.</returns>
	public string GetSubstring(int characterIndex, int characterCount) {
		if (_spacers == null)
			return _wrappedProvider.GetSubstring(characterIndex, characterCount);

		var result = new StringBuilder();
		var spacerCount = 0;

		for (var spacerIndex = 0; spacerIndex < _spacers.Length; spacerIndex++) {
			var currSpacer = _spacers[spacerIndex];
			// Input positions count spacers as characters; the wrapped provider's index is
			// characterIndex minus the spacers already passed. With a spacer at 2, shown index 5
			// maps to source index 4.
			if (characterIndex < currSpacer.CharacterIndex) {
				// Append the text before the spacer
				var length = Math.Min(characterCount, currSpacer.CharacterIndex - characterIndex);
				result.Append(_wrappedProvider.GetSubstring(characterIndex - spacerCount, length));
				characterIndex += length;
				characterCount -= length;
			}

			if (characterCount <= 0)
				break;

			// Counts this spacer as passed even when the range started after it, so later reads
			// from the wrapped provider subtract it too.
			spacerCount++;
			// The shown character at the spacer's own index is the spacer, so a single SpacerText
			// is appended and one unit of the count is used.
			if (characterIndex == currSpacer.CharacterIndex) {
				// Insert spacer text
				result.Append(SpacerText);
				characterIndex++;
				if (--characterCount <= 0)
					break;
			}
		}

		// Whatever remains after the last spacer is read straight from the wrapped text, shifted
		// back by all spacers passed.
		if (characterCount > 0)
			result.Append(_wrappedProvider.GetSubstring(characterIndex - spacerCount, characterCount));
		return result.ToString();
	}

	#endregion

	#region FirstNonWhitespaceCharacterIndex

	/// <summary>
	/// Gets the index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.
	/// </summary>
	/// <value>The index of the first non-whitespace character or <see cref="Length"/> if the content contains only whitespace.</value>
	public int FirstNonWhitespaceCharacterIndex {
		get {
			// Starts from Length so that text which is entirely whitespace, with no spacers,
			// yields Length.
			var result = Length;
			result = Math.Min(result, Translate(_wrappedProvider.FirstNonWhitespaceCharacterIndex, TextProviderTranslateModes.ToSourceText));
			if (_spacers != null)
				result = Math.Min(result, _spacers[0].CharacterIndex);
			return result;
		}
	}

	#endregion

	#region Length

	/// <summary>
	/// Gets the number of characters contained within this instance.
	/// </summary>
	/// <value>The number of characters contained within this instance.</value>
	public int Length {
		// Every spacer adds exactly one shown character.
		get { return _wrappedProvider.Length + (_spacers?.Length ?? 0); }
	}

	#endregion

	#region Spacers

	/// <summary>
	/// Gets the <see cref="IList{ITextSpacer}"/> that overlay the text.
	/// </summary>
	/// <value>The <see cref="IList{ITextSpacer}"/> that overlay the text.</value>
	public IList<ITextSpacer> Spacers {
		// Returns the live sorted array, or null when no spacers were given.
		get { return _spacers; }
	}

	#endregion

	#region Translate

	/// <summary>
	/// Translates the specified character index to or from source text.
	/// </summary>
	/// <param name="characterIndex">The 0 based character index.</param>
	/// <param name="modes">A bit-coded set of <see cref="TextProviderTranslateModes"/> values.</param>
	/// <returns>
	/// The translatedCharacterIndex based character index. If the character index is equal to Length, however, the
	/// position is actually beyond the bounds, but still considered "in bounds" as an EOF. If the character index is less
	/// than 0 or exceeds Length, the character index is out of bounds. In this case the index minus 1 is
	/// subtracted from ~0 and returned. Note that in this scenario, adding 1 and then using the | operator to combine
	/// with ~0 properly returns a negative value.
	/// </returns>
	public int Translate(int characterIndex, TextProviderTranslateModes modes) {
		ITextSpacer[] spacers;
		modes &= ~TextProviderTranslateModes.PositiveTracking;

		if ((spacers = _spacers) == null)
			return _wrappedProvider.Translate(characterIndex, modes);

		switch (modes) {
			case TextProviderTranslateModes.ToSourceText:
			case TextProviderTranslateModes.ToSourceText | TextProviderTranslateModes.PositiveTracking:
				var spacerBefore = false;
				var sourceIndex = characterIndex;

				for (var index = 0; index < spacers.Length; index++) {
					var spacer = spacers[index];

					if (spacer.CharacterIndex >= characterIndex)
						break;
					// Records a spacer just before the position; the wrapped lookup is then asked
					// to track forward, past the spacer.
					spacerBefore |= spacer.CharacterIndex == characterIndex - 1;
					// Each spacer before the position shifts the source index back by one, e.g.
					// spacers at 1 and 3 map shown index 5 to source 3.
					sourceIndex--;
				}

				if (spacerBefore)
					modes |= TextProviderTranslateModes.PositiveTracking;
				return _wrappedProvider.Translate(sourceIndex, modes);

			default:
				return _wrappedProvider.Translate(characterIndex, modes);

			case TextProviderTranslateModes.FromSourceText:
			case TextProviderTranslateModes.PositiveTracking:
				// A negative result is the complement of an out-of-bounds index; it is undone so
				// spacers can still be counted.
				characterIndex = _wrappedProvider.Translate(characterIndex, modes | TextProviderTranslateModes.PositiveTracking);
				var inBounds = characterIndex >= 0;
				characterIndex = inBounds ? characterIndex : ~characterIndex;

				for (var index = 0; index < spacers.Length; index++) {
					var spacer = spacers[index];

					// For in-bounds positions a spacer at exactly the mapped index also pushes it
					// forward, so the shown position lands after the spacer.
					if (spacer.CharacterIndex >= characterIndex + (inBounds ? 1 : 0))
						break;
					characterIndex++;
				}

				return inBounds ? characterIndex : ~characterIndex;
		}
	}

	#endregion
}
