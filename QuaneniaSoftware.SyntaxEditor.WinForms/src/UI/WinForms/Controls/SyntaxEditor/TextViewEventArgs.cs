using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

/// <summary>
/// Provides data for events that pertain to an <see cref="ITextView"/>.
/// </summary>
/// <remarks>This class inherits from <see cref="EventArgs"/> and represents common event arguments pertaining to the <see cref="ITextView"/> associated with an event.</remarks>
public class TextViewEventArgs : EventArgs
{
	private ITextView m_View;

	/// <summary>Initializes a new instance of the TextViewEventArgs class.</summary>
	/// <param name="view">An <see cref="ITextView" />.</param>
	/// <exception cref="ArgumentNullException"><paramref name="view" /> is <c>null</c>.</exception>
	public TextViewEventArgs(ITextView view)
	{
		// Rejecting null here means the View property is never null for any event handler.
		if (view == null)
		{
			throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.Get(534));
		}
		View = view;
	}

	/// <summary>Gets the <see cref="ITextView" /> associated with this instance.</summary>
	/// <value>
	///   <para><see cref="P:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextViewEventArgs.View" /> is read-only.</para>
	/// </value>
	public ITextView View
	{
		get
		{
			return m_View;
		}
		// The setter is private and only the constructor calls it, so the view stays fixed for the
		// life of the event data.
		private set
		{
			m_View = value;
		}
	}
}
