/*
 * Defines an abstract draw layer that a text view paints in order. Each layer carries a non-null
 * key and an optional sequence of orderings, both set once by the constructor. Subclasses supply
 * Draw, which receives the shared draw context.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	
	internal abstract class TextViewDrawLayer : dnn, IOrderable, IKeyedObject
	{
		
		//Fields
		private string key;
		private IEnumerable<Ordering> orderings;

		//Constructors
		protected TextViewDrawLayer(string a, IEnumerable<Ordering> e)
		{
			RuntimeInitializer.Initialize();
			// Only the key is checked; a null orderings sequence is stored as given.
			if ((a == null))
			{
				throw new ArgumentNullException(EncodedStrings.Get(29266));
			}
			Key = a;
			Orderings = e;
		}

		//Properties
		public string Key
		{
			get
			{
				return key;
			}
			private set
			{
				key = value;
			}
		}
		public IEnumerable<Ordering> Orderings
		{
			get
			{
				return orderings;
			}
			private set
			{
				orderings = value;
			}
		}
		/// <summary>
		/// Returns null unless a subclass overrides it to supply an element.
		/// </summary>
		public virtual IUIElement VisualElement
		{
			get
			{
				return null;
			}
		}

		//Methods
		public abstract void Draw(TextViewDrawContext context);
	}

}
