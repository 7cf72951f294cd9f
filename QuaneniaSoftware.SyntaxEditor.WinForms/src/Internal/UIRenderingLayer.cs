using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a rendering layer that contains an <see cref="IUIElement"/>.
	/// </summary>
	internal partial class UIRenderingLayer : RenderingLayer {

		private IUIElement uiElement;

		/// <summary>
		/// Initializes a new instance of the <see cref="UIRenderingLayer"/> class.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="orderings">A semicolon-delimited list of <see cref="Ordering"/> instances, each storing information about a relative ordering to another object..</param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected UIRenderingLayer(string key, System.Collections.Generic.IEnumerable<Ordering> orderings) : base(key, orderings) {
			// This is a virtual call in the constructor, so an override runs before the derived
			// constructor body has set any of its own fields.
			this.uiElement = this.CreateUIElement();
		}

		/// <summary>
		/// Attaches the visual element of the <see cref="IOverlayPane"/> to the owning syntax editor.
		/// </summary>
		/// <param name="overlayPane">The <see cref="IOverlayPane"/> that owns the visual element.</param>
		public void AttachOverlayPane(IOverlayPane overlayPane) {
			var element = overlayPane.VisualElement;
			if (element == null)
				return;

			var controlElement = (element as System.Windows.Forms.Control);
			if (controlElement == null)
				return;

			// Find the parent syntax editor
			var logicalNode = (ILogicalTreeNode)this.uiElement;
			// Without a SyntaxEditor ancestor the pane is not attached at all, and neither tree is
			// changed.
			var syntaxEditor = logicalNode.FindAncestor(typeof(SyntaxEditor)) as SyntaxEditor;
			if (syntaxEditor == null)
				return;

			// Add to the syntax editor
			logicalNode.Children.Add(overlayPane);
			syntaxEditor.Controls.Add(controlElement);
		}		
		
		/// <summary>
		/// Detaches the visual element of the <see cref="IOverlayPane"/> from its parent control.
		/// </summary>
		/// <param name="overlayPane">The <see cref="IOverlayPane"/> that owns the visual element.</param>
		public void DetachOverlayPane(IOverlayPane overlayPane) {
			var element = overlayPane.VisualElement;
			if (element == null)
				return;

			var controlElement = (element as System.Windows.Forms.Control);
			if (controlElement == null)
				return;

			// A control that has no parent is treated as already detached, and the logical tree is
			// left untouched.
			var parent = controlElement.Parent;
			if (parent == null)
				return;

			// The control is removed from whatever its current parent is, which may not be the
			// editor.
			parent.Controls.Remove(controlElement);

			// Remove from the syntax editor
			((ILogicalTreeNode)this.uiElement).Children.Remove(overlayPane);
		}
		
		/// <summary>
		/// Draws the rendering layer content.
		/// </summary>
		/// <remarks>A rendering layer is responsible for drawing a single type of user interface artifact over a view.  
		/// Artifacts such as error underlines, matching brace highlighting, etc. are drawn using rendering layers.</remarks>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that provides drawing context information.</param>
		public override void Draw(TextViewDrawContext drawContext) {
		}
		
		/// <summary>
		/// Gets the visual of the rendering layer to be displayed in the user interface. 
		/// This is typically used by UI layers to add visibility options.
		/// </summary>
		/// <value>The <see cref="IUIElement"/>.</value>
		public override IUIElement VisualElement {
			get { return this.uiElement; }
		}
	}
}
