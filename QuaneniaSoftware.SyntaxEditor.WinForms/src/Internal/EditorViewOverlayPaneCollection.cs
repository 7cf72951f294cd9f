/*
 * Keeps the ordered overlay panes of one editor view, sending every add, remove, replace and clear
 * through InsertItem and RemoveItem. Those two methods hook or unhook each pane's Closed event,
 * add it to or drop it from the overlay-pane adornment layer, and pass event args to the view's
 * SyntaxEditor. A pane with a non-empty key displaces other panes with that key, in this view or
 * in every view depending on its instance kind. A listener for close requests exists only while
 * the collection is non-empty, and closing the view clears everything.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewOverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection, IOverlayPaneCollection
	{
		// Fields
		EditorView view;
		/// <summary>
		/// Set when the first pane is inserted and detached when the last one is removed.
		/// </summary>
		WeakEventListener<EditorViewOverlayPaneCollection, uD2> closeRequestListener;

		// Constructors
		public EditorViewOverlayPaneCollection(EditorView view)
		{
			if (view == null) {
				throw new ArgumentNullException(EncodedStrings.Get(534));
			}
			this.view = view;
			view.Closed += new EventHandler(OnViewClosed);
		}

		// Methods
		void UpdateCloseRequestListener(bool attach)
		{
			// Detaching any earlier listener first means a repeated attach never leaves two
			// subscriptions.
			if (closeRequestListener != null) {
				closeRequestListener.Detach();
				closeRequestListener = null;
			}
			if (!attach) {
				return;
			}
			this.closeRequestListener = new WeakEventListener<EditorViewOverlayPaneCollection, uD2>(
				this,
				(instance, source, eventArgs) => {
					// A null or empty key closes all panes in this view; otherwise only the pane
					// with that key goes.
					if (string.IsNullOrEmpty(eventArgs.Key)) {
						instance.Clear();
					}
					else {
						instance.Remove(eventArgs.Key);
					}
				},
				listener => SyntaxEditor.aaD(new EventHandler<uD2>(listener.OnEvent)));
			SyntaxEditor.aaC(new EventHandler<uD2>(this.closeRequestListener.OnEvent));
		}
		void OnOverlayPaneClosed(object sender, EventArgs e)
		{
			IOverlayPane pane = (IOverlayPane)sender;
			// base.Remove reaches RemoveItem, which does the unhooking and cleanup.
			base.Remove(pane);
		}
		void OnViewClosed(object sender, object e)
		{
			this.Clear();
		}
		public IOverlayPane AddSearch(bool isReplaceVisible)
		{
			// Clearing first leaves the new search pane as the only pane.
			this.Clear();
			SearchOverlayPane pane = new SearchOverlayPane(view);
			pane.IsReplaceVisible = isReplaceVisible;
			pane.G9d();
			Add(pane);
			return pane;
		}
		protected override void ClearItems()
		{
			// Removing from the end one at a time runs each pane through RemoveItem, so each is
			// unhooked, closed and reported.
			while (base.Count > 0) {
				this.RemoveItem(base.Count - 1);
			}
		}
		public bool Contains(string key)
		{
			return (IndexOf(key) != -1);
		}
		public int IndexOf(string key)
		{
			for (int i = 0; i < base.Count; i++) {
				if (base[i].Key == key) {
					return i;
				}
			}
			return -1;
		}
		protected override void InsertItem(int index, IOverlayPane item)
		{
			if (item == null) {
				throw new ArgumentNullException(EncodedStrings.Get(39254));
			}
			item.Closed += new EventHandler(OnOverlayPaneClosed);
			if (!string.IsNullOrEmpty(item.Key)) {
				switch (item.InstanceKind) {
					case OverlayPaneInstanceKind.SinglePerApplication:
						SyntaxEditor.CloseOverlayPanes(item.Key);
						break;
					case OverlayPaneInstanceKind.SinglePerView:
						// Example: the existing pane is at index 1 and the insert is at 3;
						// removing index 1 shifts later items down, so the index becomes 2.
						int existingIndex = this.IndexOf(item.Key);
						if (existingIndex != -1 && existingIndex < index) {
							index--;
						}
						this.Remove(item.Key);
						break;
				}
			}
			// Checked before base insertion, so this fires only for the first pane.
			if (base.Count == 0) {
				this.UpdateCloseRequestListener(true);
			}
			base.InsertItem(index, item);
			oDL overlayPanes = view.IOj().UOy(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<VDX>(() => new oDL())) as oDL;
			if (overlayPanes != null) {
				overlayPanes.bnw(item);
			}
			OverlayPaneEventArgs args = new OverlayPaneEventArgs(view, item);
			view.SyntaxEditor.D4h(args);
		}
		public bool Remove(string key)
		{
			int index = this.IndexOf(key);
			if (index != -1) {
				this.RemoveAt(index);
			}
			return (index != -1);
		}
		protected override void RemoveItem(int index)
		{
			IOverlayPane item = base[index];
			base.RemoveItem(index);
			Control control = item.VisualElement;
			if (control != null && IDy.ScV(control)) {
				this.view.Focus();
			}
			oDL overlayPanes = this.view.IOj().UOy(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<VDX>(() => new oDL())) as oDL;
			if (overlayPanes != null) {
				overlayPanes.SnW(item);
			}
			// Unhooking before Close keeps any Closed raised during closing from calling back into
			// this collection.
			item.Closed -= new EventHandler(OnOverlayPaneClosed);
			if (this.Count == 0) {
				this.UpdateCloseRequestListener(false);
			}
			item.Close();
			OverlayPaneEventArgs args = new OverlayPaneEventArgs(this.view, item);
			this.view.SyntaxEditor.L4S(args);
		}
		protected override void SetItem(int index, IOverlayPane item)
		{
			// A replacement takes the full remove path and then the full insert path, so the old
			// pane is closed and the key rules apply to the new one.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}

		// Properties
		public IOverlayPane this[string key]
		{
			get
			{
				int index = IndexOf(key);
				if (index != -1) {
					return base[index];
				}
				return null;
			}
		}
	}
}
