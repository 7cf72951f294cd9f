namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// Controls visibility of UI feedback while the ctrl key is held.
/// </summary>
internal class KeyDownVisualizer
{
	/// <summary>
	/// Entries hold weak references, so listed controls can still be collected; dead entries are
	/// pruned on each scan.
	/// </summary>
	private List<KeyDownVisualizer.ControlEntry> entries;
	private a9E timer;
	private KeyDownVisualizer.VisualizationState state;

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyDownVisualizer"/> class.
	/// </summary>
	/// <param name="editor">The <see cref="SyntaxEditor" />.</param>
	public KeyDownVisualizer(SyntaxEditor? editor)
	{
		if (editor == null)
			throw new ArgumentNullException("editor");

		// The timer calls OnTimerTick, which only acts while a show is pending.
		this.timer = editor.Ruq().uDV("KeyDownVisualizerTimer", new Action(this.OnTimerTick));
	}

	/// <summary>
	/// Determines whether ctrl is pressed without alt.
	/// </summary>
	/// <returns><see langword="true" /> if ctrl is pressed without alt; otherwise, <see langword="false" />.</returns>
	private static bool IsControlOnlyPressed()
	{
		var modifiers = W9r.Ssy();
		var ctrlPressed = (modifiers & ModifierKeys.Control) == ModifierKeys.Control;
		var altPressed = (modifiers & ModifierKeys.Alt) == ModifierKeys.Alt;

		return (ctrlPressed && !altPressed);
	}

	/// <summary>
	/// Finds a control index.
	/// </summary>
	private int IndexOf(Control control)
	{
		// Scanning backwards lets dead entries be removed without skipping any.
		int returnValue = -1;
		if (this.entries != null)
		{
			// Iterate backwards through list to remove dead ones while we iterate
			for (int index = this.entries.Count - 1; index >= 0; index--)
			{
				var currentControl = this.entries[index].TargetControl;
				if (currentControl == null)
				{
					// Remove dead
					this.entries.RemoveAt(index);
					// A match found at a higher index moves down one for each dead entry removed
					// before it.
					if (returnValue != -1)
						returnValue--;
					continue;
				}

				if (currentControl == control)
					returnValue = index;
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Determines whether a <see cref="KeyEventArgs"/> relates to pressing the ctrl or alt key.
	/// </summary>
	/// <returns><see langword="true" /> if the ctrl or alt key; otherwise, <see langword="false" />.</returns>
	private static bool IsModifierKey(KeyEventArgs keyEventArgs)
	{
		// KeyData carries the modifier flag along with the key, so pressing Ctrl alone arrives as
		// Control | ControlKey.
		switch (keyEventArgs.KeyData)
		{
			case Keys.Control | Keys.ControlKey:
			case Keys.Alt | Keys.Menu:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Called when the timer fires.
	/// </summary>
	private void OnTimerTick()
	{
		// A tick arriving after Hide or Show has already changed the state does nothing.
		if (this.state != VisualizationState.Pending)
			return;

		// The keys are checked again at the tick, so Ctrl released during the delay hides instead
		// of showing.
		if (KeyDownVisualizer.IsControlOnlyPressed())
			this.Show();
		else
			this.Hide();
	}

	/// <summary>
	/// Hides highlights.
	/// </summary>
	private void Hide()
	{
		if (this.state != VisualizationState.None)
		{
			if (this.entries != null)
			{
				for (int index = this.entries.Count - 1; index >= 0; index--)
				{
					var control = this.entries[index].TargetControl;
					if (control != null)
						KeyDownVisualizer.SetOpacity(control, 1, 100);
					else
						this.entries.RemoveAt(index);
				}
			}

			this.state = VisualizationState.None;
		}
	}

	/// <summary>
	/// Shows highlights.
	/// </summary>
	private void Show()
	{
		if (this.state != VisualizationState.Shown)
		{
			if (this.entries != null)
			{
				for (int index = this.entries.Count - 1; index >= 0; index--)
				{
					var control = this.entries[index].TargetControl;
					if (control != null)
						KeyDownVisualizer.SetOpacity(control, this.entries[index].ControlKeyDownOpacity, 200);
					else
						this.entries.RemoveAt(index);
				}
			}

			this.state = VisualizationState.Shown;
		}
	}

	/// <summary>
	/// Controls visibility.
	/// </summary>
	private static void SetOpacity(Control control, double opacity, int animationDurationInMilliseconds)
	{
		control.Visible = true;
	}

	/// <summary>
	/// Starts the timer that shows the highlights after a delay.
	/// </summary>
	private void StartTimer()
	{
		// Only starts from None, so holding Ctrl with auto-repeat does not restart the delay.
		if (this.state != VisualizationState.None)
			return;

		this.state = VisualizationState.Pending;

		// Start the timer to display the highlight after a delay
		if (!this.timer.IsEnabled)
			this.timer.Start(500);
	}

	/// <summary>
	/// Hides the highlights.
	/// </summary>
	public void Reset()
	{
		this.Hide();
	}

	/// <summary>
	/// Called when a key is pressed.
	/// </summary>
	/// <param name="e">The event args.</param>
	public void OnKeyDown(KeyEventArgs e)
	{
		// Other keys are ignored unless a show is pending or shown; then any key press re-checks
		// the modifiers.
		if (!KeyDownVisualizer.IsModifierKey(e) && (this.state == VisualizationState.None))
			return;

		if (IsControlOnlyPressed())
			this.StartTimer();
		else
			this.Hide();
	}

	/// <summary>
	/// Adds a control to the keydown visualizer.
	/// </summary>
	/// <param name="control">The control.</param>
	/// <param name="controlKeyDownOpacity">The opacity.</param>
	public void AddControl(Control control, double controlKeyDownOpacity)
	{
		// An opacity of exactly 1 would not change the look, so such controls are not tracked.
		if ((control == null) || (controlKeyDownOpacity == 1))
			return;

		if (this.entries == null)
			this.entries = new List<KeyDownVisualizer.ControlEntry>();

		// A control is listed once; adding it again keeps its first opacity.
		if (this.IndexOf(control) == -1)
			this.entries.Add(new KeyDownVisualizer.ControlEntry(control, controlKeyDownOpacity));

		this.timer.Stop();
	}

	/// <summary>
	/// Removes a control from the keydown visualizer.
	/// </summary>
	/// <param name="control">The control.</param>
	public void RemoveControl(Control? control)
	{
		if (control == null)
			return;

		int controlIndex = this.IndexOf(control);
		if (controlIndex != -1)
			this.entries.RemoveAt(controlIndex);
	}

	/// <summary>
	/// An internal control holder class.
	/// </summary>
	private class ControlEntry
	{
		private WeakReference controlReference;
		private double controlKeyDownOpacity;

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyDownVisualizer.ControlEntry" /> class.
		/// </summary>
		public ControlEntry(Control control, double controlKeyDownOpacity)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			this.controlReference = new WeakReference(control);
			this.ControlKeyDownOpacity = controlKeyDownOpacity;
		}

		/// <summary>
		/// Gets the control key down opacity.
		/// </summary>
		public double ControlKeyDownOpacity
		{
			get
			{
				return this.controlKeyDownOpacity;
			}

			private set
			{
				this.controlKeyDownOpacity = value;
			}
		}

		/// <summary>
		/// Gets the control.
		/// </summary>
		public Control? TargetControl
		{
			get
			{
				// Null after a dead reference was found, so IsAlive is not checked twice.
				if (this.controlReference == null)
					return null;

				if (!this.controlReference.IsAlive)
				{
					// Cleanup
					this.controlReference = null;
					return null;
				}

				return this.controlReference.Target as Control;
			}
		}
	}

	/// <summary>
	/// Represents the visualization status of a key down visualizer.
	/// </summary>
	private enum VisualizationState
	{
		/// <summary>
		/// The visualizers are not displayed.
		/// </summary>
		None,

		/// <summary>
		/// A show has been queued to occur after the next timer tick.
		/// </summary>
		Pending,

		/// <summary>
		/// The visualizers are displayed.
		/// </summary>
		Shown,
	}
}
