#define CODE_ANALYSIS

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a helper for managing editor views.
	/// </summary>
	internal class Vrz
	{
		private double splitPercentage;
		private EditorView defaultView;
		private EditorView upperView;
		#region Private Methods

		/// <summary>
		/// Initializes an editor view.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		/// <param name="placement">An <see cref="EditorViewPlacement" />.</param>
		private void  CreateView( SyntaxEditor syntaxEditor,  EditorViewPlacement placement)
		{
			if ( HasView(placement))
			{
				return;
			}

			EditorView lEditorView = new EditorView( syntaxEditor,  placement);

			// The first view created becomes the active one; a later upper view does not take
			// activation from the default view.
			if (!HasAnyView)
			{
				 syntaxEditor.ActiveView = lEditorView;
				 lEditorView.IsActive = true;
			}

			switch (placement)
			{
				case EditorViewPlacement.Default:
					defaultView = lEditorView;

					break;

				case EditorViewPlacement.Upper:
					upperView = lEditorView;

					break;
			}

			// The host layout and split availability are refreshed only after the field is set, so
			// both see the new view.
			EditorViewHost lEditorViewHost = syntaxEditor.GER();
			if (lEditorViewHost != null) lEditorViewHost.bGa(syntaxEditor, false);
			Q5A(syntaxEditor);

			 // The creation event fires last, once the view is stored and laid out.
			 syntaxEditor.cMb( new TextViewEventArgs(lEditorView));
		}

		/// <summary>
		/// Removes an editor view.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		/// <param name="placement">An <see cref="EditorViewPlacement" />.</param>
		private void  RemoveView( SyntaxEditor syntaxEditor,  EditorViewPlacement placement)
		{
			if (! HasView(placement))
			{
				return;
			}

			EditorView m = this.D5X( placement);
			 m.IsActive = false;

			// When the upper view goes away, activation moves back to the default view; removing
			// the default view leaves the editor with no active view.
			if ( m.Placement != EditorViewPlacement.Default)
				 this.S5Z( defaultView, true);
			else 
				syntaxEditor.ActiveView = null;

			// The view is closed before its field is cleared, so D5X still returns it during the
			// close.
			m.Close();

			if (placement == EditorViewPlacement.Default)
				defaultView = null;
			else if (placement == EditorViewPlacement.Upper)
				upperView = null;

			EditorViewHost j = syntaxEditor.GER();
			if (j != null) j.bGa(syntaxEditor, false);
			Q5A(syntaxEditor);
		}

		/// <summary>
		/// Gets whether any editor view exists.
		/// </summary>
		private bool  HasAnyView
		{
			 get 
			{ 
				return (defaultView != null) || (upperView != null);
			}
		}
		
		/// <summary>
		/// Swaps the default and upper editor views.
		/// </summary>
		private void  SwapViews()
		{
			EditorView lTemp = upperView;
			upperView = defaultView;
			defaultView = lTemp;

			// Placement follows the field each view now sits in; a null slot is skipped, so a lone
			// view simply moves slots.
			if ((upperView) != null)  upperView.Placement = EditorViewPlacement.Upper;
			if (( defaultView) != null)  defaultView.Placement = EditorViewPlacement.Default;
		}
		
		/// <summary>
		/// Gets whether an editor view with the specified placement exists.
		/// </summary>
		/// <param name="placement">An <see cref="EditorViewPlacement" />.</param>
		/// <returns><c>true</c> if the view exists; otherwise, <c>false</c>.</returns>
		private bool  HasView( EditorViewPlacement placement)
		{
			 return D5X( placement) != null;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets a <see cref="EditorView" /> as the active view.
		/// </summary>
		/// <param name="view">An <see cref="EditorView" />.</param>
		/// <param name="focusSyntaxEditor">If <c>true</c>, the <see cref="SyntaxEditor" /> of the <paramref name="view" /> should receive focus.</param>
		/// <exception cref="ArgumentNullException"><paramref name="view" /> is <c>null</c>.</exception>
		[SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
		public void  S5Z( EditorView view, bool focusSyntaxEditor = true)
		{
			if (view == null)
				throw new ArgumentNullException(EncodedStrings.Get(436));

			EditorView lActiveView = view.SyntaxEditor.ActiveView as EditorView;
			if (view == lActiveView)
				return;

			if (lActiveView != null)
			{
				 lActiveView.IsActive = false;

				// Focus handling runs only while the editor holds focus, so an unfocused editor
				// keeps its focus state unchanged.
				if (view.SyntaxEditor.ContainsFocus)
					 lActiveView.D0V();
			}

			 view.SyntaxEditor.ActiveView = view;
			 view.IsActive = true;

			if (view.SyntaxEditor.ContainsFocus)
				 view.w0D();

			 // The event carries the previous active view, which may be null.
			 view.SyntaxEditor.KMW( new EditorViewChangedEventArgs(lActiveView, view));
		}
		
		/// <summary>
		/// Returns an <see cref="EditorView" /> with the specified placement.
		/// </summary>
		/// <param name="placement">An <see cref="EditorViewPlacement" />.</param>
		/// <returns>An <see cref="EditorView" />.</returns>
		public EditorView D5X( EditorViewPlacement placement)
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

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets whether the <see cref="SyntaxEditor" /> has a horizontal split.
		/// </summary>
		public bool  HasHorizontalSplit
		{
			 get 
			{ 
				return HasView(EditorViewPlacement.Upper);
			}
		}

		/// <summary>
		/// Gets the percentage to split the editor view.
		/// </summary>
		/// <value>The split percentage.</value>
		public double  HorizontalSplitPercentage
		{
			 get 
			{ 
				return splitPercentage;
			}
			private set
			{
				 // Clamps to the range 0..1, so 1.5 is stored as 1 and -0.2 as 0.
				 splitPercentage = Math.Max(0, Math.Min(1, value));
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Ensures the <see cref="EditorView" />s are in the proper state for an <see cref="EditorSnapshot" /> change.
		/// </summary>
		/// <param name="e">A <see cref="EditorSnapshotChangedEventArgs" /> that contains the event data.</param>
		public void  i5u( EditorSnapshotChangedEventArgs e)
		{
			foreach (EditorView view in this.D57())
				view.T0X(e);
		}
		
		/// <summary>
		/// Synchronizes the horizontal split of the editor views to the specified <see cref="SyntaxEditor" />.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="syntaxEditor" /> is <c>null</c>.</exception>
		public void  v55( SyntaxEditor syntaxEditor)
		{
			if (syntaxEditor == null)
				throw new ArgumentNullException((EncodedStrings.Get(27710)));
			 this.HorizontalSplitPercentage = syntaxEditor.HorizontalSplitPercentage;

			// With no views there is nothing to split or unsplit; the clamped percentage is still
			// stored above so a later view creation starts from it.
			if (!HasAnyView)
				return;
			// Exactly zero means no split; any positive value, even tiny, keeps or creates the
			// upper view.
			if (splitPercentage == 0)
			{
				 RemoveView(syntaxEditor, EditorViewPlacement.Upper);
				syntaxEditor.vEL();
			}
			else
			{
				if (!syntaxEditor.CanSplitHorizontally)
				{
					 // Writing zero back to the editor undoes the requested split when splitting
					 // is not allowed.
					 syntaxEditor.HorizontalSplitPercentage = 0;
					return;
				}

				if (!HasHorizontalSplit)
				{
					 CreateView(syntaxEditor, EditorViewPlacement.Upper);
					 // The new upper view starts at the default view's scroll position, so both
					 // panes show the same place right after the split.
					 D5X(EditorViewPlacement.Upper).eHx(this.D5X(EditorViewPlacement.Default).ScrollState);
					syntaxEditor.AEt();
				}
				else
					syntaxEditor.lEh();
			}

			EditorViewHost lEditorViewHost = syntaxEditor.GER();
			if (lEditorViewHost != null) lEditorViewHost.oGK();
		}

		/// <summary>
		/// Removes the horizontal split of the specified <see cref="SyntaxEditor" />.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		/// <param name="defaultViewIsPrimary">If <c>true</c>, the default view should be considered the primary active view.</param>
		/// <exception cref="ArgumentNullException"><paramref name="syntaxEditor" /> is <c>null</c>.</exception>
		public void  v5R( SyntaxEditor syntaxEditor,  bool defaultViewIsPrimary)
		{
			if (syntaxEditor == null)
				throw new ArgumentNullException((EncodedStrings.Get(27710)));

			// When the upper view is to be kept, it is swapped into the default slot first, so
			// clearing the split then removes the former default view.
			if (!defaultViewIsPrimary)
				if ( upperView != null)
				{
					 SwapViews();
				}

			 syntaxEditor.HasHorizontalSplit = false;
		}
		
		/// <summary>
		/// Synchronizes the editor views to the state of the specified <see cref="SyntaxEditor" />.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		/// <exception cref="ArgumentNullException"><paramref name="syntaxEditor" /> is <c>null</c>.</exception>
		public void  r5O( SyntaxEditor syntaxEditor)
		{
			if (syntaxEditor == null)
				throw new ArgumentNullException((EncodedStrings.Get(27710)));

			if (!HasAnyView)
			{
				// After disposal no new view is created, so a disposed editor ends with no views.
				if (!syntaxEditor.IsDisposed)
					 CreateView(syntaxEditor, EditorViewPlacement.Default);

				return;
			}

			// The upper view is always removed here, even while the editor is alive; the default
			// view is removed only on disposal.
			if ( HasView(EditorViewPlacement.Upper))
			{
				 RemoveView(syntaxEditor, EditorViewPlacement.Upper);
			}

			if (syntaxEditor.IsDisposed && HasView(EditorViewPlacement.Default))
			{
				 RemoveView(syntaxEditor, EditorViewPlacement.Default);
			}
		}
		
		/// <summary>
		/// Synchronizes the editor views to the specified <see cref="SyntaxEditor" />.
		/// </summary>
		/// <param name="syntaxEditor">A <see cref="SyntaxEditor" />.</param>
		public void  Q5A( SyntaxEditor syntaxEditor)
		{
			if (defaultView != null)
				defaultView.CanSplitHorizontally = syntaxEditor.CanSplitHorizontally && syntaxEditor.HorizontalSplitPercentage == 0 && syntaxEditor.IsMultiLine;

			// A split that is no longer allowed is cleared by resetting the editor's percentage
			// rather than by removing the view directly.
			if (!syntaxEditor.CanSplitHorizontally && HasHorizontalSplit)
			{
				 syntaxEditor.HorizontalSplitPercentage = 0;
			}
		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Returns an <see cref="IEnumerable{T}" /> containing the active <see cref="EditorView" />s.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{T}" />.</returns>
		public IEnumerable<EditorView>  D57()
		{
			 // The upper view is yielded before the default view; either is skipped when absent,
			 // so an editor with no views yields nothing.
			 if (upperView != null)
				 yield return upperView;
			 if (defaultView != null)
				 yield return defaultView;
		}
		#endregion
	}
}
