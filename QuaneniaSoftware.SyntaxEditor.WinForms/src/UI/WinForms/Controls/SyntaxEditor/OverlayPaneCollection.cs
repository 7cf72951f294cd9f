/*
 * Keeps one EditorView's overlay panes in an observable list and puts every insert, removal,
 * replacement and clear through the same lifecycle steps. InsertItem applies the pane's instance
 * kind by key, adds the pane to the view's overlay pane layer and reports it opened. RemoveItem
 * undoes each step, closes the pane and reports it closed. Panes leave the list when they raise
 * Closed, when the view closes, or when the static OverlayPaneEditorClosing event names their key
 * or an empty key.
 */
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor
{
    /// <summary>Represents an <see cref="EditorView"/>-specific collection of <see cref="IOverlayPane"/> instances.</summary>
    /// <remarks>
    ///   <para>Note that <see cref="IOverlayPane"/> instances only close on <see cref="EditorView"/> 'close' events.</para>
    /// </remarks>
    internal class OverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection
    {
        // Members
        private EditorView view;
        /// <summary>
        /// Set only while the collection holds at least one pane: created on insert into an empty
        /// list, detached when the last pane goes.
        /// </summary>
        private WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs> WeakEditorClosingListener;

        public OverlayPaneCollection(EditorView view)
        {
            if (view == null)
                throw new ArgumentNullException(nameof(view));

            this.view = view;
            // Closing the view clears the collection, which closes every pane it holds.
            view.Closed += View_Closed;
        }

        /// <summary>
        /// Any existing listener is detached first, so one collection never subscribes twice to the
        /// static event; passing false only detaches.
        /// </summary>
        private void AttachEventListenerIfNecessary(bool shouldAttach)
        {
            if (WeakEditorClosingListener != null)
            {
                WeakEditorClosingListener.Detach();
                WeakEditorClosingListener = null;
            }

            if (shouldAttach)
            {
                WeakEditorClosingListener = new(this, (instance, source, eventArgs) =>
                {
                    // A null or empty key removes every pane of this view; any other key removes
                    // only the first pane with that key.
                    if (string.IsNullOrEmpty(eventArgs.Key))
                        instance.Clear();
                    else
                        instance.Remove(eventArgs.Key);
                }, weakEventListener => SyntaxEditor.OverlayPaneEditorClosing -= weakEventListener.OnEvent);
                SyntaxEditor.OverlayPaneEditorClosing += WeakEditorClosingListener.OnEvent;
            }
        }

        private void BindingOverlayPaneClosedHandler(object sender, EventArgs e)
        {
            Remove((IOverlayPane)sender);
        }

        /// <inheritdoc/>
        public IOverlayPane AddSearch(bool isReplaceVisible)
        {
            // Clearing first leaves the new search pane as the only overlay pane in this view.
            Clear();

            var pane = new SearchOverlayPane(view);
            pane.IsReplaceVisible = isReplaceVisible;
            pane.UpdatePlacement();

            this.Add(pane);

            return pane;
        }

        /// <inheritdoc/>
        protected override void ClearItems()
        {
            // Removing from the end one item at a time sends each pane through RemoveItem, so
            // layer cleanup, closing and events run for all of them, which the base ClearItems
            // would skip.
            while (Count > 0)
                this.RemoveItem(Count - 1);
        }

        /// <inheritdoc/>
        public bool Contains(string key)
        {
            return IndexOf(key) != -1;
        }

        /// <inheritdoc/>
        public int IndexOf(string key)
        {
            for (int index = 0; index < this.Count; index++)
            {
                // Plain string equality, so a null key matches the first pane whose Key is null.
                if (Items[index].Key == key)
                    return index;
            }
            return -1;
        }

        /// <inheritdoc/>
        protected override void InsertItem(int index, IOverlayPane pane)
        {
            if (pane == null)
                throw new ArgumentNullException(nameof(pane));

            // Lets a pane that closes itself be taken out of the collection.
            pane.Closed += BindingOverlayPaneClosedHandler;

            if (!string.IsNullOrEmpty(pane.Key))
            {
                // A single-global pane asks the editor to close panes with its key before being
                // added; a single-per-view pane only replaces the pane with its key in this view.
                if (pane.InstanceKind == OverlayPaneInstanceKind.SingleGlobal)
                {
                    SyntaxEditor.CloseOverlayPanes(pane.Key);
                }
                else if (pane.InstanceKind == OverlayPaneInstanceKind.SinglePerView)
                {
                    Remove(pane.Key);
                }
            }

            // Count is checked after the same-key pane is removed (removing the last pane detaches
            // the listener) and before the base insert, so this runs whenever the collection is empty.
            if (Count == 0)
                AttachEventListenerIfNecessary(true);

            // A removed same-key pane shortens the collection, so an index past its end goes to the end.
            base.InsertItem(Math.Min(index, Count), pane);

            // The layer is created on first use; if the registered layer is not an
            // OverlayPaneLayer, the pane stays in the list without being added to a layer.
            var layer = view.ExtensionHost.GetOrCreateLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<TextViewLayerBase>(() => new OverlayPaneLayer())) as OverlayPaneLayer;
            layer?.AddOverlayPane(pane);

            var eventArgs = new OverlayPaneEventArgs(view, pane);
            view.SyntaxEditor.SendOverlayPaneOpened(eventArgs);
        }

        /// <inheritdoc/>
        public bool Remove(string key)
        {
            int index = IndexOf(key);

            if (index != -1)
                RemoveAt(index);

            return (index != -1);
        }

        /// <inheritdoc/>
        protected override void RemoveItem(int index)
        {
            var pane = this[index];
            // The item leaves the list before cleanup, so code reached from the steps below sees
            // the shortened collection.
            base.RemoveItem(index);

            // Focus the view if focus was inside the closing pane
            Control ctrl;
            if (((ctrl = pane.VisualElement) != null) && PlatformHelper.IsInputFocused(ctrl))
                view.Focus(FocusState.Programmatic);

            var layer = view.ExtensionHost.GetOrCreateLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<TextViewLayerBase>(() => new OverlayPaneLayer())) as OverlayPaneLayer;

            layer?.RemoveOverlayPane(pane);

            // Unhooked before Close, so a Closed event raised during Close does not call Remove
            // again for a pane already gone.
            pane.Closed -= BindingOverlayPaneClosedHandler;

            // Count already excludes this pane, so removing the last one drops the static-event
            // subscription.
            if (Count == 0)
                AttachEventListenerIfNecessary(false);

            pane.Close();

            // Whether Cancel is set or not, removal always occurs in this collection
            var eventArgs = new OverlayPaneEventArgs(view, pane);
            view.SyntaxEditor.SendOverlayPaneClosed(eventArgs);
        }

        /// <inheritdoc/>
        protected override void SetItem(int index, IOverlayPane pane)
        {
            // Replacing through removal and insertion fully closes the old pane and gives the new
            // one the key checks, listener and opened event.
            this.RemoveItem(index);
            this.InsertItem(index, pane);
        }

        private void View_Closed(object sender, EventArgs e)
        {
            Clear();
        }

        /// <inheritdoc/>
        public IOverlayPane this[string key]
        {
            get
            {
                int index = IndexOf(key);
                // Returns null instead of throwing when no pane has the key.
                if (index == -1)
                    return null;
                return base[index];
            }
        }
    }
}
