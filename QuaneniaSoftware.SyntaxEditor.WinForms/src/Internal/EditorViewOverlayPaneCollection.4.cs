/*
 * Keeps the overlay panes shown on one editor view and ties each pane's lifetime to the
 * collection. Inserting a pane subscribes to its Closed event, evicts any pane with the same key
 * according to its instance kind, registers it with the overlay adornment layer and the
 * transparency manager, and raises an editor notification. Removing a pane reverses those steps
 * and then closes the pane. While the collection is non-empty, a weak listener handles close
 * requests for the whole editor, and closing the view empties the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewOverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection, IOverlayPaneCollection, global::System.Collections.Generic.IList<IOverlayPane>, global::System.Collections.Generic.ICollection<IOverlayPane>, global::System.Collections.Generic.IEnumerable<IOverlayPane>, global::System.Collections.IEnumerable, INotifyCollectionChanged
	{
		public EditorViewOverlayPaneCollection(EditorView editorView)
		{
			if (editorView == null)
			{
				throw new ArgumentNullException("editorView");
			}
			this.view = editorView;
			editorView.Closed += this.OnViewClosed;
		}

		/// <summary>
		/// Any existing listener is detached first, so at most one is ever registered. Attaching
		/// registers through SyntaxEditor.p0J, and the listener's detach callback unregisters
		/// through A04.
		/// </summary>
		private void UpdateCloseRequestListener(bool attach)
		{
			if (this.closeRequestListener != null)
			{
				this.closeRequestListener.Detach();
				this.closeRequestListener = null;
			}
			if (attach)
			{
				this.closeRequestListener = new WeakEventListener<EditorViewOverlayPaneCollection, ul4>(this, delegate(EditorViewOverlayPaneCollection instance, object source, ul4 eventArgs)
				{
					// A null or empty key closes every pane in this view; otherwise only the first
					// pane with that key is removed.
					if (string.IsNullOrEmpty(eventArgs.Key))
					{
						instance.Clear();
						return;
					}
					instance.Remove(eventArgs.Key);
				}, delegate(WeakEventListener<EditorViewOverlayPaneCollection, ul4> weakEventListener)
				{
					SyntaxEditor.A04(new EventHandler<ul4>(weakEventListener.OnEvent));
				});
				SyntaxEditor.p0J(new EventHandler<ul4>(this.closeRequestListener.OnEvent));
			}
		}

		private void OnOverlayPaneClosed(object sender, EventArgs e)
		{
			IOverlayPane overlayPane = (IOverlayPane)sender;
			// Collection.Remove still routes through the RemoveItem override, so a pane that
			// closed itself gets the full teardown.
			base.Remove(overlayPane);
		}

		private void OnViewClosed(object sender, object e)
		{
			this.Clear();
		}

		public IOverlayPane AddSearch(bool isReplaceVisible)
		{
			SearchOverlayPane searchOverlayPane = new SearchOverlayPane(this.view);
			searchOverlayPane.IsReplaceVisible = isReplaceVisible;
			searchOverlayPane.Nnb();
			base.Add(searchOverlayPane);
			return searchOverlayPane;
		}

		protected override void ClearItems()
		{
			// Removing one item at a time from the end sends every pane through RemoveItem, so
			// each pane is unhooked and closed.
			while (this.Count > 0)
			{
				this.RemoveItem(this.Count - 1);
			}
		}

		public bool Contains(string key)
		{
			return this.IndexOf(key) != -1;
		}

		public int IndexOf(string key)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (base[i].Key == key)
				{
					return i;
				}
			}
			return -1;
		}

		protected override void InsertItem(int index, IOverlayPane item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			item.Closed += this.OnOverlayPaneClosed;
			// Panes with an empty key never displace others. SinglePerEditor evicts same-key panes
			// in all views, while SinglePerView evicts only the same-key pane in this collection.
			if (!string.IsNullOrEmpty(item.Key))
			{
				OverlayPaneInstanceKind instanceKind = item.InstanceKind;
				if (instanceKind == OverlayPaneInstanceKind.SinglePerEditor)
				{
					SyntaxEditor.CloseOverlayPanes(item.Key);
				}
				else if (instanceKind == OverlayPaneInstanceKind.SinglePerView)
				{
					this.Remove(item.Key);
				}
			}
			// Count is checked before the base insert, so the listener is attached only for the
			// first pane.
			if (this.Count == 0)
			{
				this.UpdateCloseRequestListener(true);
			}
			// The index is clamped because an eviction above can shrink the list. For example,
			// index 3 with three panes, one evicted, gives Count 2, so the pane is inserted at 2.
			base.InsertItem(Math.Min(index, this.Count), item);
			VlS vlS = this.view.wHe().wHB(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<tll>(() => new VlS())) as VlS;
			if (vlS != null)
			{
				vlS.aUc(item);
			}
			OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(this.view, item);
			this.view.SyntaxEditor.jk7(eventArgs);
			this.view.SyntaxEditor.ElementTransparencyManager.Vod(item.VisualElement, item.ControlKeyDownOpacity);
		}

		public bool Remove(string key)
		{
			int num = this.IndexOf(key);
			if (num != -1)
			{
				this.RemoveAt(num);
			}
			return num != -1;
		}

		protected override void RemoveItem(int index)
		{
			IOverlayPane overlayPane = base[index];
			base.RemoveItem(index);
			// When zlE.yYo accepts the pane's visual element, focus is moved back to the view.
			Control visualElement = overlayPane.VisualElement;
			if (visualElement != null && zlE.yYo(visualElement))
			{
				this.view.Focus();
			}
			VlS vlS = this.view.wHe().wHB(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<tll>(() => new VlS())) as VlS;
			if (vlS != null)
			{
				vlS.EU6(overlayPane);
			}
			this.view.SyntaxEditor.ElementTransparencyManager.ToG(overlayPane.VisualElement);
			// Unsubscribing before Close keeps the pane's own Closed event from re-entering
			// OnOverlayPaneClosed.
			overlayPane.Closed -= this.OnOverlayPaneClosed;
			if (this.Count == 0)
			{
				this.UpdateCloseRequestListener(false);
			}
			overlayPane.Close();
			OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(this.view, overlayPane);
			this.view.SyntaxEditor.hkV(eventArgs);
		}

		protected override void SetItem(int index, IOverlayPane item)
		{
			// Replacement is a full removal followed by a full insertion, so the old pane is
			// closed and the new one passes the key checks.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}

		public IOverlayPane this[string key]
		{
			get
			{
				int num = this.IndexOf(key);
				if (num != -1)
				{
					return this[num];
				}
				return null;
			}
		}

		private EditorView view;

		private WeakEventListener<EditorViewOverlayPaneCollection, ul4> closeRequestListener;
	}
}
