/*
 * Keeps up to two editor views for a SyntaxEditor, a default one and an upper one, and creates,
 * removes, swaps and activates them as the horizontal split changes. The defaultView and upperView
 * fields are the shared state: GetView maps a placement to one of them, and HasView, HasViews and
 * GetViews are built on it. UpdateHorizontalSplit reads the editor's split percentage and adds or
 * removes the upper view, and AddView and RemoveView then call UpdateCanSplit. ActivateView moves
 * the active flag and editor.ActiveView from one view to another and passes both to V4L. Defining
 * CODE_ANALYSIS keeps the SuppressMessage attribute in the build, since that attribute is
 * conditional on the symbol.
 */
#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    
    internal class EditorViewManager
    {
        /// <summary>
        /// Held in the range 0 to 1 by the property setter; zero means the upper view should not
        /// exist.
        /// </summary>
        private double horizontalSplitPercentage;
        private  EditorView defaultView;
        private  EditorView upperView;

        /// <summary>
        /// Returns early if the placement is already filled, so an existing view is never replaced.
        /// The first view created while none exist is made active directly rather than through
        /// ActivateView, so no view-changed event is raised for it.
        /// </summary>
        private void AddView(SyntaxEditor editor, EditorViewPlacement placement)
        {
            EditorView view;
            if (HasView(placement))
            {
                return;
            }
            
            view = new EditorView(editor, placement);
            if (!HasViews())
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
            EditorViewHost host = editor.Bue();
            if (host != null)
            {
                host.AQ0(editor, false);
            }
            UpdateCanSplit(editor);
            editor.U4T(new TextViewEventArgs(view));
        }

        /// <summary>
        /// Activation moves before the view is closed. Removing the upper view activates the
        /// default view, and removing the default view leaves the editor with no active view.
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
                ActivateView(this.defaultView, true);
            }
            else
            {
                editor.ActiveView = null;
            }
            view.Close();
            if (placement == EditorViewPlacement.Upper)
            {
                upperView = null;
            }
            else if (placement == EditorViewPlacement.Default)
            {
                this.defaultView = null;
            }
            EditorViewHost host = editor.Bue();
            if (host != null)
            {
                host.AQ0(editor, false);
            }
            this.UpdateCanSplit(editor);
        }

        private bool HasViews()
        {
            return defaultView != null || upperView != null;
        }

        /// <summary>
        /// Placement is rewritten after the swap so that each view's Placement matches the field
        /// that now holds it.
        /// </summary>
        private void SwapViews()
        {
            EditorView view = upperView;
            upperView = this.defaultView;
            defaultView = view;

            if ((object) upperView != null)
            {
                upperView.Placement = EditorViewPlacement.Upper;
            }
            if (this.defaultView != null)
            {
                this.defaultView.Placement = EditorViewPlacement.Default;
            }
        }

        private bool HasView(EditorViewPlacement placement)
        {
            return GetView(placement) != null;
        }

        
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void ActivateView(EditorView view, bool focus = true)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            
            // oldView is null when the editor has no active view or its active view is not an
            // EditorView.
            EditorView oldView = view.SyntaxEditor.ActiveView as EditorView;
            // Re-activating the current view returns here, so no change event is raised.
            if (view == oldView)
            {
                return;
            }
            
            if (oldView != null)
            {
                oldView.IsActive = false;
                // Vw3 and UwC are called only while the editor contains focus.
                if (view.SyntaxEditor.ContainsFocus)
                {
                    oldView.Vw3();
                }
            }
            
            view.SyntaxEditor.ActiveView = view;
            view.IsActive = true;
            if (view.SyntaxEditor.ContainsFocus)
            {
                view.UwC();
            }
            
            view.SyntaxEditor.V4L(new EditorViewChangedEventArgs(oldView, view));
        }

        public EditorView GetView(EditorViewPlacement placement)
        {
            // Any placement other than Default or Upper gives null, so HasView returns false for
            // it.
            return placement switch
            {
                    EditorViewPlacement.Default => defaultView, 
                    EditorViewPlacement.Upper => upperView, 
                    _ => null, 
            };
        }

        public bool HasHorizontalSplit => HasView(EditorViewPlacement.Upper);

        public double HorizontalSplitPercentage
        {
            get => horizontalSplitPercentage;
            private set
            {
                // Clamps the value, for example 1.4 becomes 1, -0.2 becomes 0, and 0.35 is kept as
                // it is.
                horizontalSplitPercentage = Math.Max(0, Math.Min(1, value));
            }
        }
        
        public void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e)
        {
            foreach (EditorView view in GetViews())
            {
                view.Bw7(e);
            }
        }
        
        public void UpdateHorizontalSplit(SyntaxEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            
            // Stored before the HasViews check, so the clamped value is kept even when no views
            // exist yet.
            HorizontalSplitPercentage = editor.HorizontalSplitPercentage;
            if (!HasViews())
            {
                return;
            }
            
            // Zero removes the upper view. A nonzero value that the editor does not allow is
            // written back as 0, and the method returns before the host is touched. A new split
            // adds the upper view and passes it the default view's ScrollState. An existing split
            // calls N4F.
            if (horizontalSplitPercentage == 0)
            {
                RemoveView(editor, EditorViewPlacement.Upper);
                editor.i4c();
            }
            else if (!editor.CanSplitHorizontally)
            {
                editor.HorizontalSplitPercentage = 0;
                return;
            }
            else if (!HasHorizontalSplit)
            {
                AddView(editor, EditorViewPlacement.Upper);
                GetView(EditorViewPlacement.Upper).KS6(GetView(EditorViewPlacement.Default).ScrollState);
                editor.V48();
            }
            else
            {
                editor.N4F();
            }
            
            EditorViewHost host = editor.Bue();
            if (host != null)
            {
                host.pQ2();
            }
        }
        
        public void RemoveHorizontalSplit(SyntaxEditor editor, bool keepDefaultView)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            
            // With keepDefaultView false and an upper view present, the views are swapped, so the
            // former upper view becomes the Default one. editor.HasHorizontalSplit is set to false
            // in both cases.
            if (!keepDefaultView)
            {
                if (upperView != null)
                {
                    SwapViews();
                }
            }
            editor.HasHorizontalSplit = false;
        }
        
        public void ResetViews(SyntaxEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            
            // With no views, only the default view is created. Otherwise the upper view is
            // removed, and the default view is removed only once the editor is disposed.
            if (!HasViews())
            { 
                AddView(editor, EditorViewPlacement.Default);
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
        
        public void UpdateCanSplit(SyntaxEditor editor)
        {
            if (defaultView != null)
            {
                // Requires all three conditions, so an existing split such as a percentage of 0.5
                // makes this false.
                defaultView.CanSplitHorizontally = editor.CanSplitHorizontally && editor.HorizontalSplitPercentage == 0 && editor.IsMultiLine;
                
            }
            // If splitting is not allowed while an upper view exists, the editor's percentage is
            // reset to 0.
            if (!editor.CanSplitHorizontally)
            {
                if (HasHorizontalSplit)
                {
                    editor.HorizontalSplitPercentage = 0;
                }
            }
        }

        /// <summary>
        /// Yields the upper view before the default one and reads the fields lazily during
        /// enumeration. NotifySnapshotChanged relies on this, so Bw7 reaches the upper view first.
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
