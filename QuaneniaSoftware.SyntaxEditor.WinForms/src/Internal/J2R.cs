/*
 * Holds the overlay panes of one editor view and routes every add, replace, remove and clear
 * through InsertItem and RemoveItem. Those two methods keep each pane's Closed subscription, the
 * overlay-pane adornment layer and the SyntaxEditor notifications in step. A close-request
 * listener is attached only while the collection holds at least one pane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

internal class J2R : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection, IOverlayPaneCollection, IList<IOverlayPane>, ICollection<IOverlayPane>, IEnumerable<IOverlayPane>, IEnumerable, INotifyCollectionChanged
{
	private EditorView editorView;

	private WeakEventListener<J2R, C2Y> closeRequestListener;

	public J2R(EditorView view)
	{
		if (view == null)
		{
			throw new ArgumentNullException("editorView");
		}
		editorView = view;
		view.Closed += OnViewClosed;
	}

	private void SetListening(bool listen)
	{
		// Any existing listener is detached first, so at most one subscription exists at a time.
		if (closeRequestListener != null)
		{
			closeRequestListener.Detach();
			closeRequestListener = null;
		}
		if (listen)
		{
			closeRequestListener = new WeakEventListener<J2R, C2Y>(this, delegate(J2R instance, object _, C2Y eventArgs)
			{
				// A request with an empty key closes every pane; otherwise only the pane with that
				// key is removed.
				if (string.IsNullOrEmpty(eventArgs.Key))
				{
					instance.Clear();
				}
				else
				{
					instance.Remove(eventArgs.Key);
				}
			}, delegate(WeakEventListener<J2R, C2Y> weakEventListener)
			{
				SyntaxEditor.mam(weakEventListener.OnEvent);
			});
			SyntaxEditor.Hav(closeRequestListener.OnEvent);
		}
	}

	private void OnOverlayPaneClosed(object sender, EventArgs e)
	{
		// A pane closing itself is removed through RemoveItem like any other removal.
		Remove((IOverlayPane)sender);
	}

	private void OnViewClosed(object sender, object e)
	{
		Clear();
	}

	public IOverlayPane AddSearch(bool isReplaceVisible)
	{
		// Existing panes are cleared first, so the search pane ends up as the only pane.
		Clear();
		SearchOverlayPane searchOverlayPane = new SearchOverlayPane(editorView)
		{
			IsReplaceVisible = isReplaceVisible
		};
		searchOverlayPane.CFB();
		Add(searchOverlayPane);
		return searchOverlayPane;
	}

	protected override void ClearItems()
	{
		// Removes from the end through RemoveItem so each pane gets full removal handling, which
		// the base ClearItems would skip.
		while (base.Count > 0)
		{
			RemoveItem(base.Count - 1);
		}
	}

	public bool Contains(string key)
	{
		return IndexOf(key) != -1;
	}

	public int IndexOf(string key)
	{
		for (int i = 0; i < base.Count; i++)
		{
			// Keys are compared by ordinal string equality and the first match wins.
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
		item.Closed += OnOverlayPaneClosed;
		// For a Single pane, SyntaxEditor.CloseOverlayPanes is called with the key; for
		// SinglePerView, any pane with that key is removed from this collection only.
		if (!string.IsNullOrEmpty(item.Key))
		{
			switch (item.InstanceKind)
			{
			case OverlayPaneInstanceKind.Single:
				SyntaxEditor.CloseOverlayPanes(item.Key);
				break;
			case OverlayPaneInstanceKind.SinglePerView:
				Remove(item.Key);
				break;
			}
		}
		if (base.Count == 0)
		{
			SetListening(listen: true);
		}
		// Index is clamped because the removal above can shrink the list: inserting at 3 after the
		// count drops to 2 inserts at 2.
		base.InsertItem(Math.Min(index, base.Count), item);
		if (editorView.hmv().tvQ(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<m2c>(() => new A29())) is A29 overlayPaneLayer)
		{
			overlayPaneLayer.KD1(item);
		}
		OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(editorView, item);
		editorView.SyntaxEditor.J1o(eventArgs);
	}

	public bool Remove(string key)
	{
		int num = IndexOf(key);
		if (num != -1)
		{
			RemoveAt(num);
		}
		return num != -1;
	}

	protected override void RemoveItem(int index)
	{
		IOverlayPane overlayPane = base[index];
		base.RemoveItem(index);
		Control visualElement = overlayPane.VisualElement;
		if (visualElement != null && H2C.aKD(visualElement))
		{
			editorView.Focus();
		}
		if (editorView.hmv().tvQ(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<m2c>(() => new A29())) is A29 overlayPaneLayer)
		{
			overlayPaneLayer.iDa(overlayPane);
		}
		// Detached before Close so the pane's own Closed notification no longer reaches
		// OnOverlayPaneClosed.
		overlayPane.Closed -= OnOverlayPaneClosed;
		if (base.Count == 0)
		{
			SetListening(listen: false);
		}
		overlayPane.Close();
		OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(editorView, overlayPane);
		editorView.SyntaxEditor.V1p(eventArgs);
	}

	protected override void SetItem(int index, IOverlayPane item)
	{
		// Replacement is a full removal then insertion, so the old pane is closed and the new one
		// gets all insert handling.
		RemoveItem(index);
		InsertItem(index, item);
	}

	public IOverlayPane this[string key]
	{
		get
		{
			int num = IndexOf(key);
			if (num == -1)
			{
				// A missing key yields null rather than an exception.
				return null;
			}
			return base[num];
		}
	}
}
