/*
 * Keeps up to two views of one SyntaxEditor: a default view and an optional upper view that exists
 * only while a horizontal split is shown. It also tracks which view is active. SynchronizeViews
 * creates or removes views as the editor comes and goes. UpdateHorizontalSplit turns the editor's
 * split percentage into creating, keeping or removing the upper view. Each creation or removal
 * calls the editor's host back and recomputes whether the default view may offer a split. Defining
 * CODE_ANALYSIS keeps the SuppressMessage attribute in the build, since that attribute is
 * conditional on this symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewManager
	{
		private double horizontalSplitPercentage;

		private EditorView defaultView;

		private EditorView upperView;

		/// <summary>
		/// Returns early when the placement already has a view. The first view ever created becomes
		/// the editor's active view directly, without the change event that ActivateView raises.
		/// </summary>
		private void CreateView(SyntaxEditor editor, EditorViewPlacement placement)
		{
			if (HasView(placement))
			{
				return;
			}
			EditorView view = new EditorView(editor, placement);
			if (!HasAnyView())
			{
				editor.ActiveView = view;
				view.IsActive = true;
			}
			if (placement == EditorViewPlacement.Default)
			{
				defaultView = view;
			}
			else if (placement == EditorViewPlacement.Upper)
			{
				upperView = view;
			}
			EditorViewHost host = editor.ocZ();
			if (host != null)
			{
				host.Ud2(editor, false);
			}
			UpdateSplitAvailability(editor);
			editor.rEM(new TextViewEventArgs(view));
		}

		/// <summary>
		/// Before the view is closed, the active role passes to the default view if the upper view
		/// is being removed. Removing the default view leaves the editor with no active view.
		/// </summary>
		private void RemoveView(SyntaxEditor editor, EditorViewPlacement placement)
		{
			if (!HasView(placement))
			{
				return;
			}
			EditorView view = GetView(placement);
			view.IsActive = false;
			if (view.Placement != EditorViewPlacement.Default)
			{
				ActivateView(defaultView, true);
			}
			else
			{
				editor.ActiveView = null;
			}
			view.Close();
			if (placement == EditorViewPlacement.Default)
			{
				defaultView = null;
			}
			else if (placement == EditorViewPlacement.Upper)
			{
				upperView = null;
			}
			EditorViewHost host = editor.ocZ();
			if (host != null)
			{
				host.Ud2(editor, false);
			}
			UpdateSplitAvailability(editor);
		}

		private bool HasAnyView()
		{
			return (object)defaultView != null || (object)upperView != null;
		}

		/// <summary>
		/// Exchanges the two fields and rewrites each view's Placement so it matches the field that
		/// now holds it.
		/// </summary>
		private void SwapViews()
		{
			EditorView editorView = upperView;
			upperView = defaultView;
			defaultView = editorView;
			if (upperView != null)
			{
				upperView.Placement = EditorViewPlacement.Upper;
			}
			if (defaultView != null)
			{
				defaultView.Placement = EditorViewPlacement.Default;
			}
		}

		private bool HasView(EditorViewPlacement placement)
		{
			return (object)GetView(placement) != null;
		}

		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void ActivateView(EditorView view, bool focus = true)
		{
			if ((object)view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(366));
			}
			// The previous active view is read from the incoming view's own editor. Nothing
			// happens when it is already that view, so the changed event is not raised twice.
			EditorView editorView = view.SyntaxEditor.ActiveView as EditorView;
			if ((object)editorView != (object)view)
			{
				if ((object)editorView != null)
				{
					editorView.IsActive = false;
					// The focus calls on the old and new views run only while the editor contains
					// focus.
					if (view.SyntaxEditor.ContainsFocus)
					{
						editorView.L0J();
					}
				}
				view.SyntaxEditor.ActiveView = view;
				view.IsActive = true;
				if (view.SyntaxEditor.ContainsFocus)
				{
					view.w0v();
				}
				view.SyntaxEditor.nEp(new EditorViewChangedEventArgs(editorView, view));
			}
		}

		public EditorView GetView(EditorViewPlacement placement)
		{
			switch (placement)
			{
			case EditorViewPlacement.Default:
				return defaultView;
			case EditorViewPlacement.Upper:
				return upperView;
			default:
				return null;
			}
		}

		public bool HasHorizontalSplit => HasView(EditorViewPlacement.Upper);

		public double HorizontalSplitPercentage
		{
			get
			{
				return horizontalSplitPercentage;
			}
			private set
			{
				// Clamps the value to 0..1, so 1.4 becomes 1.0 and -0.2 becomes 0.0.
				horizontalSplitPercentage = Math.Max(0.0, Math.Min(1.0, value));
			}
		}

		public void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			using IEnumerator<EditorView> enumerator = GetViews().GetEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.f00(e);
			}
		}

		/// <summary>
		/// The percentage is stored before the early return, so it stays current even when no view
		/// exists yet. Zero removes the upper view. If the editor cannot split, its percentage is
		/// reset and the method returns before calling the host.
		/// </summary>
		public void UpdateHorizontalSplit(SyntaxEditor editor)
		{
			if ((object)editor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27590));
			}
			HorizontalSplitPercentage = editor.HorizontalSplitPercentage;
			if (!HasAnyView())
			{
				return;
			}
			if (horizontalSplitPercentage == 0.0)
			{
				RemoveView(editor, EditorViewPlacement.Upper);
				editor.xE5();
			}
			else if (!editor.CanSplitHorizontally)
			{
				editor.HorizontalSplitPercentage = 0.0;
				return;
			}
			else if (HasHorizontalSplit)
			{
				editor.dEL();
			}
			else
			{
				CreateView(editor, EditorViewPlacement.Upper);
				// Copies the default view's scroll state so the new upper view opens at the same
				// position.
				GetView(EditorViewPlacement.Upper).Yfy(GetView(EditorViewPlacement.Default).ScrollState);
				editor.VEO();
			}
			EditorViewHost host = editor.ocZ();
			if (host != null)
			{
				host.Xdx();
			}
		}

		public void RemoveHorizontalSplit(SyntaxEditor editor, bool keepLowerView)
		{
			if ((object)editor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27590));
			}
			// When the lower view is not kept, the upper view is swapped into the default slot
			// before the split flag is cleared.
			if (!keepLowerView && (object)upperView != null)
			{
				SwapViews();
			}
			editor.HasHorizontalSplit = false;
		}

		/// <summary>
		/// With no views, a default view is created unless the editor is disposed. Otherwise the
		/// upper view is always dropped, and the default view is dropped too once the editor is
		/// disposed.
		/// </summary>
		public void SynchronizeViews(SyntaxEditor editor)
		{
			if ((object)editor == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(27590));
			}
			if (!HasAnyView())
			{
				if (!editor.IsDisposed)
				{
					CreateView(editor, EditorViewPlacement.Default);
				}
				return;
			}
			if (HasView(EditorViewPlacement.Upper))
			{
				RemoveView(editor, EditorViewPlacement.Upper);
			}
			if (editor.IsDisposed && HasView(EditorViewPlacement.Default))
			{
				RemoveView(editor, EditorViewPlacement.Default);
			}
		}

		public void UpdateSplitAvailability(SyntaxEditor editor)
		{
			if (defaultView != null)
			{
				// The default view may offer a split only if the editor allows splitting, is
				// multi-line and has a split percentage of zero.
				defaultView.CanSplitHorizontally = editor.CanSplitHorizontally && editor.HorizontalSplitPercentage == 0.0 && editor.IsMultiLine;
			}
			if (!editor.CanSplitHorizontally && HasHorizontalSplit)
			{
				editor.HorizontalSplitPercentage = 0.0;
			}
		}

		/// <summary>
		/// Lazily yields the upper view and then the default view, reading the fields at
		/// enumeration time. It yields nothing when there are no views.
		/// </summary>
		public IEnumerable<EditorView> GetViews()
		{
			if (upperView != null)
			{
				yield return upperView;
			}
			if (defaultView != null)
			{
				yield return defaultView;
			}
		}
	}
}
