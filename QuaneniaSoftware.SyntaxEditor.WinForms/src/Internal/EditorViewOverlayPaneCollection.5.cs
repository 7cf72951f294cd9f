/*
 * Tracks the overlay panes open in one editor view as an observable list and ties each pane's
 * lifetime to the view, the overlay adornment layer and the editor's transparency handling.
 * InsertItem subscribes to the pane, enforces key uniqueness, attaches the pane and raises the
 * opened event. RemoveItem undoes those steps, closes the pane and raises the closed event. A
 * listener for the editor-wide close request exists only while the list holds panes, and closing
 * the view empties the list.
 */
namespace QuaneniaSoftware.Internal
{
	internal class EditorViewOverlayPaneCollection : System.Collections.ObjectModel.ObservableCollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane>, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorViewOverlayPaneCollection, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPaneCollection, System.Collections.Generic.IList<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane>, System.Collections.Generic.ICollection<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane>, System.Collections.Generic.IEnumerable<QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged
	{
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view;
		/// <summary>
		/// Non-null only while at least one pane is present; it routes SyntaxEditor's static
		/// close-panes requests to this instance.
		/// </summary>
		private QuaneniaSoftware.Text.Utility.WeakEventListener<EditorViewOverlayPaneCollection, CloseOverlayPanesEventArgs> closeRequestListener;

		public EditorViewOverlayPaneCollection(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.EditorView view)
		{
			if (view == null)
			{
				throw new System.ArgumentNullException("View");
			}
			this.view = view;
			view.Closed += new System.EventHandler(this.OnViewClosed);
		}

		/// <summary>
		/// Any existing listener is detached first, so calling this with true twice never leaves
		/// two subscriptions. The second delegate is the detach action, which unhooks the listener
		/// from SyntaxEditor's handler list.
		/// </summary>
		private void UpdateCloseRequestListener(bool isEnabled)
		{
			if (this.closeRequestListener != null)
			{
				this.closeRequestListener.Detach();
				this.closeRequestListener = null;
			}
			if (isEnabled)
			{
				this.closeRequestListener = new QuaneniaSoftware.Text.Utility.WeakEventListener<EditorViewOverlayPaneCollection, CloseOverlayPanesEventArgs>(this, delegate(EditorViewOverlayPaneCollection instance, object source, CloseOverlayPanesEventArgs eventArgs)
				{
					// An empty or null key closes every pane in this view; otherwise only the
					// first pane with that key is removed.
					if (string.IsNullOrEmpty(eventArgs.Key))
					{
						instance.Clear();
					}
					else
					{
						instance.Remove(eventArgs.Key);
					}
				}, delegate(QuaneniaSoftware.Text.Utility.WeakEventListener<EditorViewOverlayPaneCollection, CloseOverlayPanesEventArgs> weakEventListener)
				{
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.RemoveCloseOverlayPanesHandler(new System.EventHandler<CloseOverlayPanesEventArgs>(weakEventListener.OnEvent));
				});
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.AddCloseOverlayPanesHandler(new System.EventHandler<CloseOverlayPanesEventArgs>(this.closeRequestListener.OnEvent));
			}
		}

		private void OnOverlayPaneClosed(object sender, System.EventArgs e)
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane iOverlayPane = (QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane)sender;
			// base.Remove still runs the overridden RemoveItem, so a pane that closes itself gets
			// the same cleanup as an explicit removal.
			base.Remove(iOverlayPane);
		}

		private void OnViewClosed(object sender, object e)
		{
			this.Clear();
		}

		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane AddSearch(bool isReplaceVisible)
		{
			// IsReplaceVisible is set before Initialize, and the pane is added only once
			// initialized.
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.SearchOverlayPane searchOverlayPane = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives.SearchOverlayPane(this.view);
			searchOverlayPane.IsReplaceVisible = isReplaceVisible;
			searchOverlayPane.Initialize();
			base.Add(searchOverlayPane);
			return searchOverlayPane;
		}

		protected override void ClearItems()
		{
			while (true)
			{
				if (this.Count <= 0)
				{
					break;
				}
				// Removing one by one from the end routes each pane through RemoveItem, so each is
				// detached, closed and reported. The base clear would skip that per-item cleanup.
				this.RemoveItem(this.Count - 1);
			}
		}

		public bool Contains(string key)
		{
			return !(this.IndexOf(key) == -1);
		}

		public int IndexOf(string key)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Plain string equality with the first match winning, so a null key matches a pane
				// whose Key is null.
				if (base[i].Key == key)
				{
					return i;
				}
			}
			return -1;
		}

		protected override void InsertItem(int index, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane item)
		{
			if (item == null)
			{
				throw new System.ArgumentNullException("Item");
			}
			item.Closed += new System.EventHandler(this.OnOverlayPaneClosed);
			// The first pane turns the close-request listener on.
			if (this.Count == 0)
			{
				this.UpdateCloseRequestListener(true);
			}
			if (!string.IsNullOrEmpty(item.Key))
			{
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneInstanceKind instanceKind = item.InstanceKind;
				// SingletonAcrossAllInstances asks every editor to close panes with this key, this
				// view included. SinglePerView removes only this view's pane with the same key.
				// Other kinds allow duplicates.
				switch (instanceKind)
				{
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneInstanceKind.SingletonAcrossAllInstances:
					QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.CloseOverlayPanes(item.Key);
					break;
				case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneInstanceKind.SinglePerView:
					this.Remove(item.Key);
					break;
				}
			}
			// The uniqueness step may have emptied the list, and RemoveItem then turned the
			// listener off, so it is turned back on here.
			if (this.closeRequestListener == null)
			{
				this.UpdateCloseRequestListener(true);
			}
			// The removals above may have shrunk the list. For example, inserting at 3 into three
			// panes where one same-key pane was removed leaves Count at 2, so the pane goes in at
			// 2.
			base.InsertItem(System.Math.Min(index, this.Count), item);
			// The overlay-pane adornment manager is created on first use for this view.
			QuaneniaSoftware.Internal.OverlayPaneAdornmentManager adornmentManager = this.view.GetAdornmentManagers().GetOrCreate(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.AdornmentLayerDefinitions.OverlayPanes.Key, new System.Lazy<QuaneniaSoftware.Internal.AdornmentManagerBase>(() => new QuaneniaSoftware.Internal.OverlayPaneAdornmentManager())) as QuaneniaSoftware.Internal.OverlayPaneAdornmentManager;
			if (adornmentManager != null)
			{
				adornmentManager.AddOverlayPane(item);
			}
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneEventArgs overlayPaneEventArgs = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneEventArgs(this.view, item);
			this.view.SyntaxEditor.RaiseOverlayPaneOpened(overlayPaneEventArgs);
			this.view.SyntaxEditor.ElementTransparencyManager.AddElement(item.VisualElement, item.ControlKeyDownOpacity);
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
			// The pane is read before removal because the index is invalid afterwards.
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane overlayPane = base[index];
			base.RemoveItem(index);
			System.Windows.Forms.Control control = overlayPane.VisualElement;
			// When focus is inside the pane being removed, it moves back to the view so it does
			// not remain in a control that is leaving.
			if (control != null && ControlHelper.IsFocusWithin(control))
			{
				this.view.Focus();
			}
			QuaneniaSoftware.Internal.OverlayPaneAdornmentManager adornmentManager = this.view.GetAdornmentManagers().GetOrCreate(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.AdornmentLayerDefinitions.OverlayPanes.Key, new System.Lazy<QuaneniaSoftware.Internal.AdornmentManagerBase>(() => new QuaneniaSoftware.Internal.OverlayPaneAdornmentManager())) as QuaneniaSoftware.Internal.OverlayPaneAdornmentManager;
			if (adornmentManager != null)
			{
				adornmentManager.RemoveOverlayPane(overlayPane);
			}
			this.view.SyntaxEditor.ElementTransparencyManager.RemoveElement(overlayPane.VisualElement);
			// Unsubscribing before Close keeps the pane's own Closed event from re-entering
			// OnOverlayPaneClosed and removing again.
			overlayPane.Closed -= new System.EventHandler(this.OnOverlayPaneClosed);
			// The last removal turns the listener off.
			if (this.Count == 0)
			{
				this.UpdateCloseRequestListener(false);
			}
			overlayPane.Close();
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneEventArgs overlayPaneEventArgs = new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.OverlayPaneEventArgs(this.view, overlayPane);
			this.view.SyntaxEditor.RaiseOverlayPaneClosed(overlayPaneEventArgs);
		}

		protected override void SetItem(int index, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane item)
		{
			// Replacement is a full remove and insert, so the old pane is closed and the new one
			// gets the whole setup, including key uniqueness checks.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}

		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IOverlayPane this[string key]
		{
			get
			{
				int num = this.IndexOf(key);
				if (num != -1)
				{
					return base[num];
				}
				return null;
			}
		}
	}
}
