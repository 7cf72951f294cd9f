/*
 * Implements IUIRendererFactory explicitly, so CreateRenderer returns a new SyntaxEditorRenderer
 * on each call and is reachable only through the interface.
 */
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.UI.WinForms.Controls;
	
	internal class SyntaxEditorRendererFactory : IUIRendererFactory
	{

		//Constructors
		public SyntaxEditorRendererFactory()
		{
			RuntimeInitializer.Initialize();
		}

		//Methods
		IUIRenderer IUIRendererFactory.CreateRenderer()
		{
			return new SyntaxEditorRenderer();
		}
	}
}
