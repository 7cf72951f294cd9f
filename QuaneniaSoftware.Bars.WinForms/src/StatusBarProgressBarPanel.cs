namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Controls.Extensions;

	/// <summary>
	/// Represents a status bar panel that contains a progress bar.
	/// </summary>
	public class StatusBarProgressBarPanel : StatusBarPanel {

		/// <summary>
		/// The value is expected to stay within minimum to maximum. Maximum, Minimum and Increment
		/// clamp it, and the Value setter rejects anything outside that range.
		/// </summary>
		private int value;
		private int maximum = 100;
		private int minimum;
		private int step = 10;
		private StatusBarProgressBarPanelStyle style;
		private string text;
		private StringTrimming textTrimming = StringTrimming.Character;
		private Timer timer;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarProgressBarPanel"/> class.
		/// </summary>
		public StatusBarProgressBarPanel() {}

		/// <summary>
		/// Releases the unmanaged resources used by the object and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">If <c>true</c>, managed resources should be disposed; otherwise, <c>false</c>.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Disposing the timer stops its ticks, so nothing writes to a disposed panel.
				this.DisposeTimer();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Handles the tick event of the timer.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void on_timer_Tick(object sender, EventArgs e) {
			// At the top of the range the marquee wraps back to the minimum. Otherwise it advances
			// by Step. With the defaults of 0, 100 and 10, it takes ten ticks to reach 100, and
			// the next tick resets to 0. With a Step of 0 it never reaches the maximum.
			if (this.value == this.maximum)
				this.Value = this.minimum;
			else
				this.PerformStep();
		}
		
		/// <summary>
		/// Creates and starts the timer.
		/// </summary>
		private void CreateAndStartTimer() {
			// Any previous timer is removed first, so switching into Marquee never leaves two
			// timers ticking.
			this.DisposeTimer();
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Interval = 100;
			// Each marquee run restarts from the minimum. This field write does not redraw the
			// panel.
			this.value = this.minimum;
			this.timer.Tick += new EventHandler(this.on_timer_Tick);
			// A Windows Forms timer ticks on the UI thread, so the handler can update the panel
			// without marshalling.
			this.timer.Enabled = true;
		}
		
		/// <summary>
		/// Disposes the timer.
		/// </summary>
		private void DisposeTimer() {
			if (this.timer != null) {
				this.timer.Enabled = false;
				// The handler is unsubscribed before disposal so a timer that is still referenced
				// cannot call back into this panel.
				this.timer.Tick -= new EventHandler(this.on_timer_Tick);
				this.timer.Dispose();
			}
			this.timer = null;
			// Leaving Marquee also resets the position to the minimum, without redrawing.
			this.value = this.minimum;
		}

		/// <summary>
		/// Increments the specified amount of units.
		/// </summary>
		/// <param name="value">The amount by which to increment.</param>
		public void Increment(int value) {
			// The result is clamped to the range instead of throwing. For example, with a range of
			// 0 to 100, a value of 95 plus 10 gives 100, and 5 minus 10 gives 0. A negative amount
			// moves the bar backwards.
			this.value = Math.Max(this.minimum, Math.Min(this.maximum, this.value + value));
			StatusBar statusBar = this.StatusBar;
			if (statusBar != null)
				statusBar.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
		}

		#region Properties
		
		/// <summary>
		/// Gets or sets the upper bound of the range that is defined for this progress bar.
		/// </summary>
		/// <remarks>
		/// The default value is 100.
		/// </remarks>
		[Category("Appearance"), Description("The upper bound of the range that is defined for this progress bar."), DefaultValue(100)]
		public int Maximum {
			get { return this.maximum; }
			set {
				if (this.maximum != value) {
					// Negative bounds are rejected. Setting a maximum below the minimum pulls the
					// minimum down to match, and the value is clamped so the ordering minimum ≤
					// value ≤ maximum still holds.
					if (value >= 0) {
						if (this.minimum > value)
							this.minimum = value;
						this.maximum = value;
						if (this.value > this.maximum) 
							this.value = maximum;
						StatusBar statusBar = this.StatusBar;
						if (statusBar != null)
							statusBar.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
					} 
					else throw new ArgumentOutOfRangeException("ArgumentOutOfRange_IndexMustBeNonNegative");
				}
			}
		}

		/// <summary>
		/// Gets or sets the lower bound of the range that is defined for this progress bar.
		/// </summary>
		/// <remarks>
		/// The default value is 0.
		/// </remarks>
		[Category("Appearance"), Description("The lower bound of the range that is defined for this progress bar."), DefaultValue(0)]
		public int Minimum {
			get { return this.minimum; }
			set {
				if (this.minimum != value) {
					// Raising the minimum above the maximum pushes the maximum up to match. For
					// example, with a range of 0 to 100, setting the minimum to 150 gives a range
					// of 150 to 150, with the value also at 150.
					if (value >= 0) {
						if (this.maximum < value)
							this.maximum = value;
						this.minimum = value;
						if (this.value < this.minimum)
							this.value = this.minimum;
						StatusBar statusBar = this.StatusBar;
						if (statusBar != null)
							statusBar.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
					} 
					else throw new ArgumentOutOfRangeException("ArgumentOutOfRange_IndexMustBeNonNegative");
				}
			}
		}

		/// <summary>
		/// Returns the measured size without applying the specified size constraint.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used for measuring if needed.</param>
		/// <param name="availableSize">The available size that parent elements can allocate for the element during their layout process.</param>
		/// <returns>The measured size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			// The height is a logical 20 scaled for the current DPI, and the width comes from the
			// panel itself.
			return new Size(this.Width, this.ScaleLogicalValue(20));
		}

		/// <summary>
		/// Called when the panel should render its contents.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			StatusBar statusBar = this.StatusBar;
			// A panel that is not attached to a status bar has no renderer, so it draws nothing.
			if (statusBar == null)
				return;
			statusBar.RendererResolved.DrawStatusBarProgressBarPanel(e, this.Bounds, this);
		}
		
		/// <summary>
		/// Resets the <see cref="StatusBarPanel.Padding"/> for the panel to its initial value.
		/// </summary>
		public override void ResetPadding() {
			this.Padding = new QuaneniaSoftware.UI.WinForms.Drawing.Padding(2);
		}
		
		/// <summary>
		/// Determines whether the <see cref="StatusBarPanel.Padding"/> property should be persisted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if the property should be persisted; otherwise, <c>false</c>.
		/// </returns>
		public override bool ShouldSerializePadding() {
			// This must use the same padding of 2 as ResetPadding, or the designer will persist
			// the default.
			return (!this.Padding.Equals(new QuaneniaSoftware.UI.WinForms.Drawing.Padding(2)));
		}

		/// <summary>
		/// Advances the current position of the progress bar by the amount of the <see cref="Step"/> property.
		/// </summary>
		public void PerformStep() {
			this.Increment(this.step);
		}

		/// <summary>
		/// Gets or sets the amount by which to increment the progress bar with each call to the <see cref="PerformStep"/> method.
		/// </summary>
		/// <remarks>
		/// The default value is 10.
		/// </remarks>
		[Category("Appearance"), Description("The amount by which to increment the progress bar with each call to the PerformStep method."), DefaultValue(10)]
		public int Step {
			get { return this.step; }
			set {
				// The step is not validated. Zero or negative steps are accepted and are clamped
				// later by Increment.
				this.step = value;
			}
		}
		

		/// <summary>
		/// Gets or sets the <see cref="StatusBarProgressBarPanelStyle"/> that indicates how the progress bar should indicate status.
		/// </summary>
		/// <remarks>
		/// The default value is <see cref="StatusBarProgressBarPanelStyle.Continuous"/>.
		/// </remarks>
		[Category("Appearance"), Description("The StatusBarProgressBarPanelStyle that indicates how the progress bar should indicate status."), DefaultValue(StatusBarProgressBarPanelStyle.Continuous)]
		public StatusBarProgressBarPanelStyle Style {
			get { return this.style; }
			set {
				if (this.style != value) {
					// The old timer is disposed only when leaving Marquee, and a new one is
					// started only when entering it. Assigning the same style again does nothing.
					if (this.style == StatusBarProgressBarPanelStyle.Marquee)
						this.DisposeTimer();

					this.style = value;

					if (this.style == StatusBarProgressBarPanelStyle.Marquee)
						this.CreateAndStartTimer();

					this.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the text to display in the panel.
		/// </summary>
		/// <remarks>
		/// The default value is null.
		/// </remarks>
		[Category("Appearance"), Description("The text to display in the panel."), DefaultValue(null), Localizable(true)]
		public string Text {
			get { return this.text; }
			set {
				if (this.text != value) {
					this.text = value;

					this.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);

					// The whole bar is refreshed synchronously so the new text shows immediately,
					// even while the UI thread is busy.
					Control control = this.StatusBar as Control;
					if (control != null)
						control.Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="StringTrimming"/> to use for text in the panel.
		/// </summary>
		/// <remarks>
		/// The default value is <see cref="StringTrimming.Character"/>.
		/// </remarks>
		[Category("Appearance"), Description("The StringTrimming to use for text in the panel."), DefaultValue(StringTrimming.Character)]
		public StringTrimming TextTrimming {
			get { return this.textTrimming; }
			set { 
				if (this.textTrimming != value) {
					this.textTrimming = value;
					this.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
				}
			}
		}
		
		/// <summary>
		/// Gets or sets the current value of this progress bar.
		/// </summary>
		/// <remarks>
		/// The default value is 0.
		/// </remarks>
		[Category("Appearance"), Description("The current value of this progress bar."), DefaultValue(0)]
		public int Value {
			get { return this.value; }
			set {
				if (this.value != value) {
					// Unlike Increment, this setter throws for an out-of-range value instead of
					// clamping it. Assigning the current value is skipped before any range check.
					if (value >= minimum && value <= maximum) {
						this.value = value;
						StatusBar statusBar = this.StatusBar;
						if (statusBar != null) {
							statusBar.Invalidate(InvalidationLevels.Content, InvalidationTypes.Visual);
							// Refresh repaints immediately so progress stays visible during long
							// work on the UI thread.
							statusBar.Refresh();
						}
					} else throw new ArgumentOutOfRangeException("ArgumentOutOfRange_InvalidArgumentValue");
				}
			}
		}

		#endregion
		
	}
    
}
