using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Provides a base implementation for a <see cref="IPrinterViewMargin"/>.
/// </summary>
public abstract class PrinterViewMarginBase : UIElement, IPrinterViewMargin {

	// Members
	private IPrinterView             viewValue;
	private string                   keyName;
	private IEnumerable<Ordering>    orderings;
	private PrinterViewMarginPlacement placement;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PrinterViewMarginBase"/> class.
	/// </summary>
	/// <param name="view">The <see cref="IPrinterView"/> that owns this element.</param>
	/// <param name="key">The key for the margin.</param>
	/// <param name="placement">The placement of the margin.</param>
	/// <param name="orderings">The order constraints for the margin.</param>
	/// <exception cref="ArgumentNullException"><paramref name="view" /> is <see langword="null" />.</exception>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	protected PrinterViewMarginBase(IPrinterView view, string key, PrinterViewMarginPlacement placement, IEnumerable<Ordering> orderings) {
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		
		// The view is the only argument that is checked; key and orderings are stored as given and
		// may be null.
		this.viewValue = view;
		
		this.keyName = key;
		this.placement = placement;
		this.orderings = orderings;
		
		// Update the visibility of this element based on the view
		this.UpdateVisibility();
	}
	
	/// <summary>
	/// Draws any visual content to the specified drawing context.
	/// </summary>
	/// <param name="context">The <see cref="TextViewDrawContext "/> describing the context in which to perform any drawing.</param>
	public virtual void Draw(TextViewDrawContext context) {
	}

	/// <summary>
	/// Gets the key for this element.
	/// </summary>
	/// <value>The key.</value>
	public string Key {
		get { return keyName; }
		// The private setters are never used; these values are fixed once the constructor has run.
		private set { keyName = value; }
	}
	
	/// <summary>
	/// Gets the collection of ordering constraints.
	/// </summary>
	/// <value>An <see cref="IEnumerable{T}"/> of <see cref="Ordering"/> objects.</value>
	public IEnumerable<Ordering> Orderings {
		get { return orderings; }
		private set { orderings = value; }
	}

	/// <summary>
	/// Gets the margin's placement.
	/// </summary>
	/// <value>A <see cref="PrinterViewMarginPlacement"/> value.</value>
	public PrinterViewMarginPlacement Placement {
		get { return placement; }
		private set { placement = value; }
	}
	
	/// <summary>
	/// Updates the visibility of this margin.
	/// </summary>
	public virtual void UpdateVisibility() {
	}

	/// <summary>
	/// Gets the <see cref="IPrinterView"/> that owns this instance.
	/// </summary>
	public IPrinterView View {
		get { return this.viewValue; }
	}
	
	/// <summary>
	/// Gets the actual instance of the margin as an instance of the generic <see cref="IUIElement "/> interface.
	/// </summary>
	/// <value>The actual instance of the margin as an instance of the generic <see cref="IUIElement "/> interface.</value>
	public IUIElement VisualElement {
		// The margin is its own visual element, so this never returns null.
		get { return this; }
	}
	
	/// <summary>
	/// Gets the visibility applied to the <see cref="ITextViewMargin"/>.
	/// </summary>
	public Visibility Visibility {
		// Goes through the IUIElement interface, since this property hides the inherited
		// visibility member with the same name.
		get { return ((IUIElement)this).Visibility; }
		internal set { ((IUIElement)this).Visibility = value; }
	}
}
