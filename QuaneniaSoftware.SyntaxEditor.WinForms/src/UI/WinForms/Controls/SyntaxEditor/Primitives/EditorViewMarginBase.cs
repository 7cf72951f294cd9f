namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.Text.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides a base class for a margin displayed within an editor view.
/// </summary>
public abstract class EditorViewMarginBase : UIElement, IEditorViewMargin, ITextViewMargin, IOrderable, IKeyedObject {

	private IEditorView view;
	private string key;
	private IEnumerable<Ordering> orderings;
	private EditorViewMarginPlacement placement;

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewMarginBase"/> class.
	/// </summary>
	/// <param name="view">The view to which the margin belongs.</param>
	/// <param name="key">The key with which to identify the margin.</param>
	/// <param name="placement">The placement of the margin.</param>
	/// <param name="orderings">A collection of <see cref="Ordering"/> objects.</param>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	protected EditorViewMarginBase(IEditorView view, string key, EditorViewMarginPlacement placement, IEnumerable<Ordering> orderings) : base() {
		// The view is required because it is exposed through View and is never reassigned.
		if (view == null) throw new ArgumentNullException(nameof(view));

		this.view = view;
		this.Key = key;
		this.Placement = placement;
		this.Orderings = orderings;

		// This virtual call runs before a derived constructor body. An override therefore sees
		// only base state and its own field initializers.
		this.UpdateVisibility();
	}

	/// <summary>
	/// Draws the margin using information contained with the <see cref="TextViewDrawContext"/>.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext"/> that provides graphics information for drawing the margin.</param>
	public virtual void Draw(TextViewDrawContext context) {
	}

	/// <summary>
	/// Gets a key that identifies the margin.
	/// </summary>
	/// <value>A key that identifies the margin.</value>
	public string Key {
		get { return this.key; }
		private set { this.key = value; }
	}

	/// <summary>
	/// Gets a collection of <see cref="Ordering"/> objects.
	/// </summary>
	/// <value>A collection of <see cref="Ordering"/> objects.</value>
	public IEnumerable<Ordering> Orderings {
		get { return this.orderings; }
		private set { this.orderings = value; }
	}

	/// <summary>
	/// Gets the placement of the margin.
	/// </summary>
	/// <value>The placement of the margin.</value>
	public EditorViewMarginPlacement Placement {
		get { return this.placement; }
		private set { this.placement = value; }
	}

	/// <summary>
	/// Updates the visibility of the margin.
	/// </summary>
	public virtual void UpdateVisibility() {
	}

	/// <summary>
	/// Gets the <see cref="IEditorView"/> that contains the margin.
	/// </summary>
	/// <value>The <see cref="IEditorView"/> that contains the margin.</value>
	public IEditorView View => this.view;

	/// <summary>
	/// Gets the underlying visual element for the margin.
	/// </summary>
	/// <value>The underlying visual element instance.</value>
	public IUIElement VisualElement => this;

	/// <summary>
	/// Gets or sets the visibility of the margin.
	/// </summary>
	/// <value>The visibility of the margin.</value>
	public Visibility Visibility { get => ((IUIElement)this).Visibility; internal set => ((IUIElement)this).Visibility = value; }

}
