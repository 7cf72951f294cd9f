/*
 * Keeps the overlay panes of one editor view in an observable list and ties each add and removal
 * to the view's overlay adornment layer, focus, transparency manager and editor notifications.
 * Every insert, remove, replace and clear runs through InsertItem and RemoveItem, which do the
 * setup and teardown in mirrored order. While at least one pane is present, a weak listener on
 * SyntaxEditor lets key-based close requests empty the list or remove one pane. Closing the view
 * clears all panes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal {
	internal class EditorViewOverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection {
		private EditorView view;
		/// <summary>
		/// Attached when the first pane is inserted and detached once the last one is removed.
		/// </summary>
		private WeakEventListener<EditorViewOverlayPaneCollection, NYf> closeOverlayPanesListener;
		public EditorViewOverlayPaneCollection(EditorView view) {
			VlX.mTH7Jz();
			if (view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(366));
			}
			this.view = view;
			// Closing the view empties the list, so each pane is torn down and closed.
			view.Closed += this.OnViewClosed;
		}
		/// <summary>
		/// Any existing listener is detached first, so at most one is attached; passing false only
		/// detaches.
		/// </summary>
		private void AttachCloseOverlayPanesListener(bool attach) {
			if (this.closeOverlayPanesListener != null)
			{
				this.closeOverlayPanesListener.Detach();
				this.closeOverlayPanesListener = null;
			}
			if (attach)
			{
				this.closeOverlayPanesListener = new WeakEventListener<EditorViewOverlayPaneCollection, NYf>(this,
					(instance, source, eventArgs) => {
						// An empty or null key closes every pane; otherwise only the pane with
						// that key is removed.
						if (string.IsNullOrEmpty(eventArgs.Key))
						{
							instance.Clear();
						}
						else
						{
							instance.Remove(eventArgs.Key);
						}
					},
					weakEventListener => SyntaxEditor.NTc(new EventHandler<NYf>(weakEventListener.OnEvent)));
				SyntaxEditor.JTC(new EventHandler<NYf>(this.closeOverlayPanesListener.OnEvent));
			}
		}
		/// <summary>
		/// A pane that closes itself is removed through the normal RemoveItem teardown.
		/// </summary>
		private void OnOverlayPaneClosed(object sender, EventArgs e) {
			IOverlayPane item = (IOverlayPane)sender;
			base.Remove(item);
		}
		private void OnViewClosed(object sender, object e) {
			this.Clear();
		}
		public IOverlayPane AddSearch(bool isReplaceVisible) {
			SearchOverlayPane searchOverlayPane = new SearchOverlayPane(this.view);
			searchOverlayPane.IsReplaceVisible = isReplaceVisible;
			searchOverlayPane.Tq1();
			base.Add(searchOverlayPane);
			return searchOverlayPane;
		}
		/// <summary>
		/// Removes from the end one at a time so each pane gets RemoveItem's teardown and remaining
		/// indices stay valid.
		/// </summary>
		protected override void ClearItems() {
			while (this.Count > 0)
			{
				this.RemoveItem(this.Count - 1);
			}
		}
		public bool Contains(string key) {
			return this.IndexOf(key) != -1;
		}
		/// <summary>
		/// Linear scan returning the first match, so with keys a, b, b the call IndexOf("b") gives
		/// 1.
		/// </summary>
		public int IndexOf(string key) {
			int i = 0;
			while (i < base.Count)
			{
				if (base[i].Key == key)
				{
					return i;
				}
				i++;
			}
			return -1;
		}
		protected override void InsertItem(int index, IOverlayPane item) {
			if (item == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(29726));
			}
			item.Closed += this.OnOverlayPaneClosed;
			// Panes with an empty key are never deduplicated.
			if (!string.IsNullOrEmpty(item.Key))
			{
				OverlayPaneInstanceKind overlayPaneInstanceKind = item.InstanceKind;
				// SinglePerEditor closes same-key panes across the whole editor, while
				// SinglePerView removes them only from this view.
				if (overlayPaneInstanceKind == OverlayPaneInstanceKind.SinglePerEditor)
				{
					SyntaxEditor.CloseOverlayPanes(item.Key);
				}
				else if (overlayPaneInstanceKind == OverlayPaneInstanceKind.SinglePerView)
				{
					this.Remove(item.Key);
				}
			}
			// A count of zero here means this is the first pane.
			if (this.Count == 0)
			{
				this.AttachCloseOverlayPanesListener(true);
			}
			// Removing a duplicate can shrink the list; for example, if index 3 is given and the
			// count drops to 2, the index becomes 2.
			if (index > this.Count)
			{
				index = this.Count;
			}
			base.InsertItem(index, item);
			PYI overlayLayer = this.view.xeH().be6(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<sYY>(() => new PYI())) as PYI;
			if (overlayLayer != null)
			{
				overlayLayer.NSs(item);
			}
			OverlayPaneEventArgs e = new OverlayPaneEventArgs(this.view, item);
			this.view.SyntaxEditor.y2K(e);
			this.view.SyntaxEditor.ElementTransparencyManager.GAZ(item.VisualElement, item.ControlKeyDownOpacity);
		}
		public bool Remove(string key) {
			int index = this.IndexOf(key);
			if (index != -1)
			{
				this.RemoveAt(index);
			}
			return index != -1;
		}
		protected override void RemoveItem(int index) {
			IOverlayPane overlayPane = base[index];
			base.RemoveItem(index);
			Control visualElement = overlayPane.VisualElement;
			// Focus goes back to the view when the pane's control passes the XYi.HlD check.
			if (visualElement != null && XYi.HlD(visualElement))
			{
				this.view.Focus();
			}
			PYI overlayLayer = this.view.xeH().be6(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<sYY>(() => new PYI())) as PYI;
			var flag = overlayLayer != null;
			if (flag)
			{
				overlayLayer.uSk(overlayPane);
			}
			this.view.SyntaxEditor.ElementTransparencyManager.DAG(overlayPane.VisualElement);
			// Unhooked before Close so that closing does not route back into OnOverlayPaneClosed.
			overlayPane.Closed -= this.OnOverlayPaneClosed;
			bool flag2 = this.Count == 0;
			if (flag2)
			{
				this.AttachCloseOverlayPanesListener(false);
			}
			overlayPane.Close();
			OverlayPaneEventArgs e = new OverlayPaneEventArgs(this.view, overlayPane);
			this.view.SyntaxEditor.B23(e);
		}
		/// <summary>
		/// A replacement gets full teardown of the old pane and full setup of the new one.
		/// </summary>
		protected override void SetItem(int index, IOverlayPane item) {
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}
		/// <summary>
		/// Returns null when no pane has the key.
		/// </summary>
		public IOverlayPane this[string key] {
			get {
				int index = this.IndexOf(key);
				if (index != -1)
				{
					return base[index];
				}
				return null;
			}
		}
	}
}
