using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using QuaneniaSoftware.Products.Bars;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	#if !PRODUCT_BARS
		#pragma warning disable 1591
	#endif

    /// <summary>Represents a toolbar which can be docked and floated.</summary>
    [DesignerSerializer("QuaneniaSoftware.Products.Bars.Design.Serialization.DockableToolBarCodeDomSerializer, " + AssemblyInfo.ProductDesignAssemblyName, "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design"), TypeConverter(typeof(DockableToolBarConverter)), Designer("QuaneniaSoftware.Products.Bars.Design.Designers.DockableToolBarDesigner, " + AssemblyInfo.ProductDesignAssemblyName)]
    public class DockableToolBar : UIElement, IBarControl, IHasDefaultCommandLinks {

		private bool active;
		private bool shouldAutoShowForMode;
		private BarManager barManager;
		private readonly ToolBarBody body;
		private DockableToolBarCreationStyle creationStyle;
		private readonly BarCommandLinkCollection defaultCommandLinks;
		private int dockedColumn;
		private int dockedRow;
		private readonly DockableToolBarDockedStateInfo dockedStateInfo = new DockableToolBarDockedStateInfo();
		private Point floatingLocation;
		private bool rendererUsageRegistered;
		private readonly Gripper gripper;
		private string dockableToolBarGuid;
		private string key;
		private int layoutRowIndex;
		private Point mousePosition;
		private readonly BarModeCollection modes = new BarModeCollection();
		private readonly BarSystemPopupButtonLink optionsButtonLink;
		private Orientation orientation;
		private DockableToolBarPosition position;
		private readonly QuickAdd quickAdd;
		private bool requiresFullRow;
		private BarCommandLink selectedCommandLink;
		private string text;
		private string tearOffCommandFullName;
		private DefaultableBoolean canClose;
		private DefaultableBoolean canDockHostBottom;
		private DefaultableBoolean canDockHostLeft;
		private DefaultableBoolean canDockHostRight;
		private DefaultableBoolean canDockHostTop;
		private DefaultableBoolean canDrag;
		private DefaultableBoolean canFloat;
		private DefaultableBoolean hasOptionsButton;

		static DockableToolBar() {
			FallbackControlDesignerProvider.Register(typeof(DockableToolBar));
		}
	
		/// <summary>Initializes a new instance of the <see cref="DockableToolBar"/> class.</summary>
		/// <param name="key">The string key which uniquely identifies the toolbar.</param>
		public DockableToolBar(string key) {
			this.shouldAutoShowForMode = true;
			this.dockedRow = 1000;
			this.position = DockableToolBarPosition.Top;
			this.key = key;
			this.dockableToolBarGuid = System.Guid.NewGuid().ToString();
			body = new ToolBarBody();
			this.Children.Add(body);
			gripper = new Gripper();
			this.Children.Add(gripper);
			quickAdd = new QuickAdd();
			quickAdd.Visibility = Visibility.Collapsed;
			this.Children.Add(quickAdd);
			BarPopupButtonCommand optionsCommand = new BarPopupButtonCommand("System", "cmdDockableToolBarOptions", null, -1);
			optionsCommand.ToolTipEnabled = true;
			optionsCommand.ToolTipText = QuaneniaSoftware.Products.Bars.SR.GetString("BarRestoreTooltip");
			optionsButtonLink = new BarSystemPopupButtonLink(optionsCommand);
			this.Children.Add(optionsButtonLink);
			defaultCommandLinks = new BarCommandLinkCollection(null, false);
			this.ResetActive();
			this.ResetCanClose();
			this.ResetCanDockHostBottom();
			this.ResetCanDockHostLeft();
			this.ResetCanDockHostRight();
			this.ResetCanDockHostTop();
			this.ResetCanDrag();
			this.ResetCanFloat();
			this.ResetCreationStyle();
			this.ResetDockedColumn();
			this.ResetDockedRow();
			this.ResetFloatingLocation();
			this.ResetHasOptionsButton();
			this.ResetPosition();
			this.ResetRequiresFullRow();
			this.ResetText();
		}
		
		/// <summary>Closes the IBarControl when a specified event occurs.</summary>
		/// <param name="closeReason">The reason the IBarControl is being closed.</param>
		void IBarControl.Close(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, true, false);
		}
		
		/// <summary>Closes all IBarControls which are children of the current IBarControl.</summary>
		/// <param name="closeReason">The reason the IBarControls are being closed.</param>
		void IBarControl.CloseAllPopups(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseAllPopups(closeReason, false);
		}
		
		/// <summary>Closes any child popups owned by the current IBarControl.</summary>
		/// <param name="closeReason">The reason the IBarControl is being closed.</param>
		void IBarControl.CloseChildPopup(BarPopupCloseReason closeReason) {
			BarPopupManager.Instance.CloseChildPopup(this, closeReason, false, false);
		}
		
		/// <summary>Gets the Control associated with the current IBarControl.</summary>
		/// <value>The Control associated with the current IBarControl.</value>
		Control IBarControl.Control {
			get { return this.FindAncestor(typeof(Control)) as Control; }
		}
		
		/// <summary>Gets a value indicating the current orientation of the IBarControl.</summary>
		/// <value>The current orientation of the IBarControl.</value>
		Orientation IBarControl.DisplayOrientation {
			get { return this.Orientation; }
		}
		
		/// <summary>Gets the BarControlDisplayStyle of the IBarControl.</summary>
		/// <value>The BarControlDisplayStyle of the IBarControl.</value>
		BarControlDisplayStyle IBarControl.DisplayStyle {
			get { return BarControlDisplayStyle.ToolBar; }
		}
		
		/// <summary>Gets a string representing the GUID of the current IBarControl.</summary>
		/// <value>The string representing the GUID of the current IBarControl.</value>
		string IBarControl.Guid {
			get { return dockableToolBarGuid; }
		}

		/// <summary>Gets a value indicating whether the IBarControl will show a gripper.</summary>
		/// <value>A value indicating whether the IBarControl will show a gripper.</value>
		bool IBarControl.HasGripper {
			get { return this.HasGripperResolved; }
		}

		/// <summary>Gets the IBarControl given a test point.</summary>
		/// <param name="point">The point which identifies the IBarControl.</param>
		/// <returns>The IBarControl.</returns>
		BarCommandLink IBarControl.HitTest(Point point) {
			var control = ((IBarControl)this).Control;
			if (control != null) {
				HitTestResult hitTestResult = body.HitTest(new PointHitTestParameters(control.PointToClient(point)));
				return hitTestResult.Element as BarCommandLink;
			}
			else
				return null;
		}

		/// <summary>Gets a customization drop target given a test point.</summary>
		/// <param name="sourceCommandLink">The <see cref="BarCommandLink"/> being dragged.</param>
		/// <param name="point">The point which identifies the customization drop target.</param>
		/// <returns>The customization drop target.</returns>
		BarCustomizeDropTarget IBarControl.HitTestForCustomizeDropTarget(BarCommandLink sourceCommandLink, Point point) {
			Rectangle controlScreenBounds = ((IBarControl)this).ScreenBounds;
			return BarManager.CustomizeHitTestForCustomizeDropTarget(this, sourceCommandLink, this.body.CommandLinkRowAscents, new Rectangle(controlScreenBounds.Left + (body.Bounds.Left - this.Bounds.Left), controlScreenBounds.Top + (body.Bounds.Top - this.Bounds.Top), body.Bounds.Width, body.Bounds.Height), point);
		}

		/// <summary>Gets a value indicating whether the IBarControl is in customize mode.</summary>
		/// <value>A value indicating whether the IBarControl is in customize mode.</value>
		bool IBarControl.InCustomizeMode {
			get {
				IBarControl topLevelBarControl = BarManager.GetTopLevelBarControl((IBarControl)this);
				BarManager barManager = topLevelBarControl != null ? topLevelBarControl.BarManager : null;
				if (barManager != null)
					return barManager.CustomizeMode != BarCustomizeMode.None;
				else
					return false;
			}
		}

		/// <summary>Gets a value indicating whether the IBarControl is in design mode.</summary>
		/// <value>A value indicating whether the IBarControl is in design mode.</value>
		bool IBarControl.InDesignMode {
			get {
				var topLevelBarControl = BarManager.GetTopLevelBarControl(this);
				BarManager barManager = topLevelBarControl?.BarManager;
				return barManager != null && barManager.DesignModeInternal;
			}
		}

		/// <summary>Gets a value indicating whether the IBarControl is on a popup.</summary>
		/// <value>A value indicating whether the IBarControl is on a popup.</value>
		bool IBarControl.IsOnPopup {
			get { return false; }
		}

		/// <summary>Gets the BarControlLayoutStyle of the IBarControl.</summary>
		/// <value>The BarControlLayoutStyle of the IBarControl.</value>
		BarControlLayoutStyle IBarControl.LayoutStyle {
			get {
				if (this.requiresFullRow && !this.HasOptionsButtonResolved)
					return BarControlLayoutStyle.Flow;
				// If floating, use a flow layout style
				if (this.position == DockableToolBarPosition.Floating)
					return BarControlLayoutStyle.Flow;
				// Force flow layout style in customize mode
				if ((this.BarManager != null) && (this.BarManager.CustomizeMode == BarCustomizeMode.DialogCustomize))
					return BarControlLayoutStyle.Flow;
				return BarControlLayoutStyle.StackWithOverflow;
			}
		}

		/// <summary>Gets the layout orientation of the IBarControl.</summary>
		/// <value>The layout orientation of the IBarControl.</value>
		Orientation IBarControl.LayoutOrientation {
			get { return this.Orientation; }
		}

		/// <summary>Gets the commandlink which owns the IBarControl.</summary>
		/// <value>The commandlink which owns the IBarControl.</value>
		BarCommandLink IBarControl.OwnerCommandLink {
			get { return null; }
		}

		/// <summary>Gets or sets the display side of the IBarControl relative to its owner command link.</summary>
		/// <value>The side of the owner command link to display the toolbar.</value>
		Sides IBarControl.OwnerCommandLinkDisplaySide {
			get { return Sides.Right; }
			set {}
		}

		/// <summary>Notifies the IBarControl if process.</summary>
		/// <param name="e">The event args to process.</param>
		void IBarControl.Process(BarProcessEventArgs e) {
			switch (e.Flag) {
				case BarProcessFlag.Deselect:
					IBarControl popup = BarPopupManager.Instance.GetChildPopup(this);
					if (popup != null)
						popup.SelectedCommandLink = null;
					((IBarControl)this).SelectedCommandLink = null;
					break;
				case BarProcessFlag.GetBarManager:
					e.ReturnValue = this.BarManager;
					break;
				case BarProcessFlag.Layout:
					DockableToolBarFloatingContainerForm form = this.FloatingContainerForm;
					if (form != null)
						form.ResizePopup();
					else {
						BarDockArea dockArea = this.DockArea;
						if (dockArea != null)
							dockArea.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged | InvalidationTypes.ForceLayout);
						else
							base.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged | InvalidationTypes.ForceLayout);
					}
					break;
				case BarProcessFlag.Paint:
					this.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged);

					// Deselect currently selected child popup when the toolbar is painted again
					IBarControl currentPopup = BarPopupManager.Instance.GetChildPopup(this);
					if (currentPopup != null)
						currentPopup.SelectedCommandLink = null;
					break;
				case BarProcessFlag.RaiseCommandClickEvent:
					if ((this.DockArea != null) && (this.DockArea.PaintingSuspended))
						this.DockArea.ResumePainting();
					else {
						if ((this.FloatingContainerForm != null) && (this.FloatingContainerForm.ToolBarContainer.PaintingSuspended))
							this.FloatingContainerForm.ToolBarContainer.ResumePainting();
					}

					var barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						// Send to BarManager
						if (e.Param1 is BarCommandLink commandLink) {
							barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, commandLink));
						}
						else if (e.Param1 is BarCommand command) {
							barManager.RaiseCommandClickEvent(new BarCommandLinkEventArgs(barManager, command));
						}
					}
					else if (BarManager.GetTopLevelBarControl(this) is ToolBar toolBar) {
						// Send to ToolBar
						if (e.Param1 is BarCommandLink commandLink)
							toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, commandLink));
						else if (e.Param1 is BarCommand command)
							toolBar.RaiseCommandClickEvent(new BarCommandLinkEventArgs(null, command));
					}
					break;
				case BarProcessFlag.RaiseCommandPopupEvent:
					barManager = ((IBarObject)this).BarManager;
					if (barManager != null) {
						// Send to BarManager
						if (e.Param1 is BarCommandLink commandLink) {
							if (commandLink == optionsButtonLink)
								barManager.PopulateToolBarOptions(this, optionsButtonLink);
							barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, commandLink), false, false);
						}
						else if (e.Param1 is BarCommand command) {
							barManager.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(barManager, command), false, false);
						}
					}
					else if (BarManager.GetTopLevelBarControl(this) is ToolBar toolBar) {
						// Send to ToolBar
						if (e.Param1 is BarCommandLink commandLink)
							toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, commandLink), false, false);
						else if (e.Param1 is BarCommand command)
							toolBar.RaiseCommandPopupEvent(new BarCommandLinkEventArgs(null, command), false, false);
					}
					break;
				case BarProcessFlag.RemoveCommandLinksForCommand:
					// Process default commandlinks
					this.defaultCommandLinks.ProcessRemoveCommandLinksForCommand(e);

					// Let the commandlinks know the command was modified
					this.CommandLinks.ProcessRemoveCommandLinksForCommand(e);
					break;
				case BarProcessFlag.UpdateCommandLinkMnemonics:
				case BarProcessFlag.UpdateCommandLinkDesignerDefaults:
				case BarProcessFlag.ImageChanged:
				case BarProcessFlag.TextChanged:
					// Process default commandlinks
					for (int i = this.defaultCommandLinks.Count - 1; i >= 0; i--)
						this.defaultCommandLinks[i].Process(e);
				
					// Notify commandlinks associated with this popup
					for (int i = this.CommandLinks.Count - 1; i >= 0; i--)
						this.CommandLinks[i].Process(e);
					break;
			}
		}

		/// <summary>Gets or sets the associated commandlink selected in the IBarControl.</summary>
		/// <value>The associated commandlink selected in the IBarControl.</value>
		BarCommandLink IBarControl.SelectedCommandLink {
			get { return this.selectedCommandLink; }
			set {
				// Check values
				if (this.selectedCommandLink == value)
					return;

				// Cache old commandlink, and update to new value
				BarCommandLink oldSelectedCommandLink = this.selectedCommandLink;
				this.selectedCommandLink = value;

				// Change events
				if (oldSelectedCommandLink != null)
					oldSelectedCommandLink.OnIsSelectedChanged(EventArgs.Empty);
				if (this.selectedCommandLink != null)
					this.selectedCommandLink.OnIsSelectedChanged(EventArgs.Empty);

				if (oldSelectedCommandLink != null)
					oldSelectedCommandLink.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged);

				if (this.selectedCommandLink != null) {
					BarCommandLink currentSelectedCommandLink = this.GetCommandLinkAtMousePosition();
					if ((currentSelectedCommandLink != null) && (currentSelectedCommandLink != this.selectedCommandLink))
						currentSelectedCommandLink.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged);
					this.selectedCommandLink.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged);
				}
			}
		}

		/// <summary>Selects the next visible commandlink in the IBarControl.</summary>
		/// <returns>The commandlink selected.</returns>
		BarCommandLink IBarControl.SelectNextCommandLink() {
			// Find the next commandlink after the selected one
			int startIndex = 0;
			if (selectedCommandLink != null)
				startIndex = this.CommandLinks.IndexOf(selectedCommandLink) + 1;
			else {
				BarCommandLink commandLinkAtMousePosition = this.GetCommandLinkAtMousePosition();
				if (commandLinkAtMousePosition != null)
					startIndex = this.CommandLinks.IndexOf(commandLinkAtMousePosition) + 1;
			}
			if (this.SelectNextVisibleAndEnabledCommandLink(startIndex, this.CommandLinks.Count - 1))
				return selectedCommandLink;
		
			// Check the options button
			if (this.HasOptionsButtonResolved) {
				if (optionsButtonLink.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = optionsButtonLink;
					return selectedCommandLink;
				}
				else if ((this.FloatingContainerForm != null) && (this.FloatingContainerForm.OptionsButtonLink.VisibleCore)) {
					((IBarControl)this).SelectedCommandLink = this.FloatingContainerForm.OptionsButtonLink;
					return selectedCommandLink;
				}
			}
		
			// Search from the beginning
			if (this.SelectNextVisibleAndEnabledCommandLink(0, startIndex - 1))
				return selectedCommandLink;
		
			return null;
		}

		/// <summary>Selects the previous visible commandlink in the IBarControl.</summary>
		/// <returns>The commandlink selected.</returns>
		BarCommandLink IBarControl.SelectPreviousCommandLink() {

			// Find the previous commandlink before the selected one
			int startIndex = -1;
			if (selectedCommandLink != null)
				startIndex = this.CommandLinks.IndexOf(selectedCommandLink) - 1;
			else {
				BarCommandLink commandLinkAtMousePosition = this.GetCommandLinkAtMousePosition();
				if (commandLinkAtMousePosition != null)
					startIndex = this.CommandLinks.IndexOf(commandLinkAtMousePosition) - 1;
			}
			if (startIndex < -1)
				startIndex = this.CommandLinks.Count - 1;
			if (this.SelectPreviousVisibleAndEnabledCommandLink(startIndex, 0))
				return selectedCommandLink;
		
			// Check the options button
			if (this.HasOptionsButtonResolved) {
				if (optionsButtonLink.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = optionsButtonLink;
					return selectedCommandLink;
				}
				else if ((this.FloatingContainerForm != null) && (this.FloatingContainerForm.OptionsButtonLink.VisibleCore)) {
					((IBarControl)this).SelectedCommandLink = this.FloatingContainerForm.OptionsButtonLink;
					return selectedCommandLink;
				}
			}
		
			// Search from the end
			if (this.SelectPreviousVisibleAndEnabledCommandLink(this.CommandLinks.Count - 1, startIndex + 1))
				return selectedCommandLink;
		
			return null;
		}

		/// <summary>Ensures the IBarControl is updated.</summary>
		void IBarControl.Update() {
			var control = ((IBarControl)this).Control;
			control?.Update();
		}

        /// <summary>Returns the <see cref="BarManager"/> associated with this IBarObject.</summary>
        /// <value>The <see cref="BarManager"/> associated with this IBarObject.</value>
        BarManager IBarObject.BarManager {
			get { return barManager ?? ((IBarControl) this).OwnerCommandLink?.BarControl?.BarManager; }
        }
		
        /// <summary>Gets or sets the <see cref="BarManager"/> associated with this toolbar.</summary>
        /// <value>The <see cref="BarManager"/> associated with this toolbar.</value>
        internal BarManager BarManager {
			get { return barManager; }
			set {
				if (barManager != value) {
					this.barManager = value;
					this.UpdateRendererUsage(this.barManager == null);
				}
			}
		}

		/// <summary>Gets the ToolBarBody associated with this toolbar.</summary>
		/// <value>The ToolBarBody associated with this toolbar.</value>
		internal ToolBarBody Body {
			get { return body; }
		}

		/// <summary>Gets a value indicating whether the toolbar can dock to the bottom of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the bottom of the host container control.</value>
		internal bool CanDockHostBottomResolved {
			get {
				switch (canDockHostBottom) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanDockHostBottom : true);
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar can dock to the left of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the left of the host container control.</value>
		internal bool CanDockHostLeftResolved {
			get {
				switch (canDockHostLeft) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanDockHostLeft : true);
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar can dock to the right of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the right of the host container control.</value>
		internal bool CanDockHostRightResolved {
			get {
				switch (canDockHostRight) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanDockHostRight : true);
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar can dock to the top of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the top of the host container control.</value>
		internal bool CanDockHostTopResolved {
			get {
				switch (canDockHostTop) {
					case DefaultableBoolean.True: return true;
					case DefaultableBoolean.False: return false;
					default: return this.BarManager == null || this.BarManager.DockableToolBarsCanDockHostTop;
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar can be dragged.</summary>
		/// <value>A value indicating whether the toolbar can be dragged.</value>
		internal bool CanDragResolved {
			get {
				switch (canDrag) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanDrag : true);
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar can float.</summary>
		/// <value>A value indicating whether the toolbar can float.</value>
		internal bool CanFloatResolved {
			get {
				if (canFloat == DefaultableBoolean.True)
					return true;
				else if (canFloat == DefaultableBoolean.False)
					return false;
				// Hint at floating support in the design mode
				return (BarManager == null) || (BarManager.DockableToolBarsCanFloat && !BarManager.DesignModeInternal);
			}
		}

		/// <summary>Registers or unregisters the usage of the shared bar renderer.</summary>
		/// <param name="value">A value indicating whether the shared bar renderer is used by the toolbar.</param>
		private void UpdateRendererUsage(bool value) {
			lock (this) {
				if (value) {
					if (!this.rendererUsageRegistered) {
						this.rendererUsageRegistered = true;
						UIRendererManager.IncrementUsageCount(typeof(IBarRenderer), new BarRendererFactory());
						UIRendererManager.GetRendererData(typeof(IBarRenderer));
					}
				}
				else if (this.rendererUsageRegistered) {
					this.rendererUsageRegistered = false;
					UIRendererManager.GetRendererData(typeof(IBarRenderer));
					UIRendererManager.DecrementUsageCount(typeof(IBarRenderer));
				}
			}
		}
		
		/// <summary>Gets or sets the associated <see cref="DockArea"/>.</summary>
		/// <value>The associated <see cref="DockArea"/>.</value>
		internal BarDockArea DockArea {
			get { return this.FindAncestor(typeof(Control)) as BarDockArea; }
		}

		/// <summary>Gets the state of where the toolbar is docked within the current layout.</summary>
		/// <value>The state of where the toolbar is docked within the current layout.</value>
		internal DockableToolBarDockedStateInfo DockedStateInfo {
			get { return dockedStateInfo; }
		}

		/// <summary>Ensures all commandlinks that should be visible are visible.</summary>
		/// <returns><c>true</c> if the visibility of any commandlink changed; otherwise, <c>false</c>.</returns>
		internal bool EnsureAllCommandLinksVisibleIfApplicable() {
			bool changed = false;
			foreach (BarCommandLink commandLink in this.CommandLinks)
				if (commandLink.VisibleCore != commandLink.VisibleResolved) {
					commandLink.VisibleCore = commandLink.VisibleResolved;
					changed = true;
				}
			return changed;
		}

		/// <summary>Gets the toolbar's float container form.</summary>
		/// <value>The toolbar's float container form.</value>
		internal DockableToolBarFloatingContainerForm FloatingContainerForm {
			get { return ((IBarControl)this).Control?.FindForm() as DockableToolBarFloatingContainerForm; }
		}

		/// <summary>Gets or sets the point at which the control is located when floating.</summary>
		/// <value>The point at which the control is located when floating.</value>
		internal Point FloatingLocationInternal {
			get { return this.floatingLocation; }
			set { this.floatingLocation = value; }
		}

		/// <summary>Gets the commandlink which contains the mouse cursor.</summary>
		/// <returns>The commandlink which contains the mouse cursor.</returns>
		BarCommandLink GetCommandLinkAtMousePosition() {
			foreach (IInputElement inputElement in this.CommandLinks)
				if (inputElement.IsMouseDirectlyOver)
					return inputElement as BarCommandLink;
		
			return null;
		}

		/// <summary>Gets the gripper UIElement associated with the toolbar.</summary>
		/// <value>The gripper UIElement associated with the toolbar.</value>
		internal Gripper GripperElement {
			get { return gripper; }
		}

		/// <summary>Gets or sets the GUID associated with the toolbar.</summary>
		/// <value>The GUID associated with the toolbar.</value>
		internal string Guid {
			get { return dockableToolBarGuid; }
			set { this.dockableToolBarGuid = value; }
		}

		/// <summary>Gets a value indicating whether the toolbar has a gripper.</summary>
		/// <value>A value indicating whether the toolbar has a gripper.</value>
		internal bool HasGripperResolved {
			get {
				switch (canDrag) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanDrag : true);
				}
			}
		}

		/// <summary>Gets a value indicating whether the toolbar has an options button.</summary>
		/// <value>A value indicating whether the toolbar has an options button.</value>
		internal bool HasOptionsButtonResolved {
			get {
				if (this is MenuBar)
					return false;

				switch (this.hasOptionsButton) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsHaveOptionsButtons : true);
				}
			}
		}

		/// <summary>Gets or sets the row index during the last layout.</summary>
		/// <value>The row index during the last layout.</value>
		internal int LayoutRowIndex {
			get { return layoutRowIndex; }
			set { this.layoutRowIndex = value; }
		}

		/// <summary>Notifies the visible commandlinks in the bar to use their cached measurements.</summary>
		internal void NotifyCommandLinksUseCachedMeasurement() {
			foreach (BarCommandLink cl in this.CommandLinks)
				if (cl.VisibleCore)
					cl.NotifyUseCachedMeasurement();
		}

		/// <summary>Gets the quick add button.</summary>
		/// <value>The quick add button.</value>
		internal QuickAdd QuickAddButton {
			get { return quickAdd; }
		}

		/// <summary>Gets or sets a value indicating whether the quick add button is visible.</summary>
		/// <value>A value indicating whether the quick add button is visible.</value>
		internal bool QuickAddVisible {
			get { return quickAdd.Visibility == Visibility.Visible; }
			set {
				if (this.QuickAddVisible == value)
					return;
				quickAdd.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>Resets the docked state info.</summary>
		internal void ResetDockedStateInfo() {
			this.dockedStateInfo.Reset(this);
		}

		/// <summary>Gets or sets the <see cref="DockableToolBarRow"/> associated with this toolbar.</summary>
		/// <value>The <see cref="DockableToolBarRow"/> associated with this toolbar.</value>
		internal DockableToolBarRow Row {
			get { return this.Parent as DockableToolBarRow; }
		}

		/// <summary>Selects the next visible and enabled <see cref="BarCommandLink"/> in the IBarControl.</summary>
		/// <param name="startIndex">The start index.</param>
		/// <param name="endIndex">The end index.</param>
		/// <returns>
		/// <c>true</c> if the next visible and enabled <see cref="BarCommandLink"/> could be selected; otherwise, <c>false</c>.
		/// </returns>
		bool SelectNextVisibleAndEnabledCommandLink(int startIndex, int endIndex) { 
			while (startIndex <= endIndex) {
				BarCommandLink candidate = this.CommandLinks[startIndex++];

				// Menu bars only select enabled commandlinks
				if (candidate.VisibleCore && (candidate.GetEnabled() || !(this is MenuBar))) {
					((IBarControl)this).SelectedCommandLink = candidate;
					return true;
				}
			}

			return false;
		}

		/// <summary>Selects the previous visible and enabled <see cref="BarCommandLink"/> in the IBarControl.</summary>
		/// <param name="startIndex">The start index.</param>
		/// <param name="endIndex">The end index.</param>
		/// <returns>
		/// 	<c>true</c> if the previous visible and enabled <see cref="BarCommandLink"/> could be selected; otherwise, <c>false</c>.
		/// </returns>
		bool SelectPreviousVisibleAndEnabledCommandLink(int startIndex, int endIndex) {
			// Drop candidates on the way
			while (startIndex >= endIndex) {
				BarCommandLink candidate = this.CommandLinks[startIndex--];
				if (candidate.VisibleCore) {
					((IBarControl)this).SelectedCommandLink = candidate;
					return true;
				}
			}
			return false;
		}

		/// <summary>Sets whether docked toolbar is active.</summary>
		/// <param name="value">A value indicating whether the toolbar is active.</param>
		internal void SetActive(bool value) {
			this.active = value;
		}

		/// <summary>Sets toolbar properties associated with a docked location.</summary>
		/// <param name="position">The position of the toolbar to set.</param>
		/// <param name="dockedRow">The 1-based row where the toolbar is docked.</param>
		/// <param name="dockedColumn">The 0-based column within the row where the toolbar is docked.</param>
		internal bool SetDockedInfo(DockableToolBarPosition position, int dockedRow, int dockedColumn) {
			Orientation newOrientation = BarManager.GetOrientationForDockableToolBarPosition(position);
			bool orientationChanged = (this.orientation != newOrientation);
			bool positionChanged = (this.position != position);

			// Update
			this.orientation = newOrientation;
			this.dockedRow = dockedRow;
			this.dockedColumn = dockedColumn;
			this.position = position;

			// Invalidate
			if (orientationChanged) {
				// Ensure all children are visible before laying out
				this.EnsureAllCommandLinksVisibleIfApplicable();
				this.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged | InvalidationTypes.ForceLayout);
			}
			else if (positionChanged) {
				if (this.EnsureAllCommandLinksVisibleIfApplicable())
					this.Invalidate(InvalidationLevels.Visual | InvalidationLevels.Measure, InvalidationTypes.VisualChanged | InvalidationTypes.ForceLayout);
			}

			return positionChanged;
		}

		/// <summary>Gets or sets the command full-name for the item that tears off the floating container form.</summary>
		/// <value>The command full-name for the item that tears off the floating container form.</value>
		internal string TearOffCommandFullName {
			get { return this.tearOffCommandFullName; }
			set { this.tearOffCommandFullName = value; }
		}

		/// <summary>Updates the child control parents.</summary>
		internal void UpdateChildControlParents() {
			foreach (BarCommandLink commandLink in this.CommandLinks)
				if (commandLink is BarCustomControlLink customControlLink)
					customControlLink.UpdateControlParent();
		}

		/// <summary>Gets or sets a value indicating whether to show the toolbar if it is closed.</summary>
		/// <value>A value indicating whether to show the toolbar if it is closed.</value>
		[
		Category("Appearance"),
		Description("Whether the toolbar is active (visible)."),
		RefreshProperties(RefreshProperties.Repaint)]
		public bool Active {
			get { return this.active; }
			set {
				if (this.active == value)
					return;
			
				// Update that toolbar should auto-show in current mode?
				if (this.barManager != null && !this.barManager.Initializing && !this.barManager.DesignModeInternal) {
					if (value)
						// Auto-show only when current mode is in our modes
						this.shouldAutoShowForMode = this.modes.Contains(this.barManager.SelectedMode);
					else
						// Don't auto-show when user has explicitly hidden it
						this.shouldAutoShowForMode = false;
				}

				if (this.barManager != null && !this.barManager.Initializing) {
					if (!this.active)
						this.barManager.ToolBarRestore(this);
					else
						this.barManager.ToolBarHide(this, false, true);
				}
				else
					this.SetActive(value);
			}
		}

		/// <summary>Resets the <see cref="Active"/> property to its default value.</summary>
		public virtual void ResetActive() {
			this.Active = false;
		}

		/// <summary>Determines whether the <see cref="Active"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeActive() {
			return this.Active;
		}

        /// <summary>Gets the actual docked row of the toolbar.</summary>
        /// <value>The actual docked row of the toolbar.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ActualDockedRow {
			get { return (this.Row != null ? this.Row.Index : -1); }
        }

        /// <summary>When implemented by a derived class, participates in rendering operations that are directed by the layout system.</summary>
        /// <param name="finalSize">The final render area of the <see cref="UIElement"/>.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size finalSize) {
			var renderer = this.RendererResolved;
			var dpiScale = DpiScaleFactor;

			int gripperSize = renderer.DockableToolBarGripperExtent.ScaleInt32(dpiScale);
			int optionsButtonSize = renderer.DockableToolBarOptionsButtonExtent.ScaleInt32(dpiScale);
			int borderSize = (renderer is OfficeClassicBarRenderer) ? 0 : 1.ScaleInt32(dpiScale);

			gripper.Visibility = (this.position != DockableToolBarPosition.Floating) && this.HasGripperResolved ? Visibility.Visible : Visibility.Collapsed;
			optionsButtonLink.Visibility = (this.position != DockableToolBarPosition.Floating) && this.HasOptionsButtonResolved ? Visibility.Visible : Visibility.Collapsed;

			var margin = this.position == DockableToolBarPosition.Floating ? renderer.DockableToolBarFloatingPadding.ScalePadding(dpiScale) : renderer.DockableToolBarDockedPadding.ScalePadding(dpiScale);
			if (this.Orientation == Orientation.Horizontal) {
				bool isRightToLeft = this.IsRightToLeft;

				// Render at current X
				int x = isRightToLeft ? finalSize.Width - margin.Left : margin.Left;

				// Render gripper
				if (gripper.Visibility == Visibility.Visible) {
					if (isRightToLeft)
						x -= gripperSize;
					gripper.Arrange(new Rectangle(x, 0, gripperSize, finalSize.Height));
					if (!isRightToLeft)
						x += gripperSize;
				}

				// Render body
				if (isRightToLeft)
					x -= body.DesiredSize.Width;
				body.Arrange(new Rectangle(x, margin.Top, body.DesiredSize.Width, body.DesiredSize.Height));
				if (isRightToLeft)
					x -= margin.Right;
				else
					x += body.DesiredSize.Width + margin.Right;

				// Render quick add
				if (this.QuickAddVisible) {
					if (isRightToLeft)
						x -= this.quickAdd.DesiredSize.Width;
					this.quickAdd.Arrange(new Rectangle(x, ((finalSize.Height - this.quickAdd.DesiredSize.Height) / 2), this.quickAdd.DesiredSize.Width, this.quickAdd.DesiredSize.Height));
					if (!isRightToLeft)
						x += this.quickAdd.DesiredSize.Width;
				}

				// Render cloak button
				if (optionsButtonLink.Visibility == Visibility.Visible) {
					int overflowX = (isRightToLeft ? 0 : (finalSize.Width - optionsButtonSize));
					var rect = new Rectangle((overflowX - borderSize), borderSize, optionsButtonSize, finalSize.Height - (2 * borderSize));
					this.optionsButtonLink.Arrange(rect);
				}

			}
			else {
				// Render at current Y
				int y = margin.Left;

				// Render gripper
				if (gripper.Visibility == Visibility.Visible) {
					gripper.Arrange(new Rectangle(0, y, finalSize.Width, gripperSize));
					y += gripperSize;
				}

				// Render body
				body.Arrange(new Rectangle(margin.Top, y, body.DesiredSize.Width, body.DesiredSize.Height));
				y += body.DesiredSize.Height + margin.Right;

				// Render quick add
				if (this.QuickAddVisible) {
					this.quickAdd.Arrange(new Rectangle((finalSize.Width - this.quickAdd.DesiredSize.Width) / 2, y, this.quickAdd.DesiredSize.Width, this.quickAdd.DesiredSize.Height));
					y += this.quickAdd.DesiredSize.Height;
				}

				// Render cloak button
				if (optionsButtonLink.Visibility == Visibility.Visible) {
					var rect = new Rectangle(borderSize, (finalSize.Height - optionsButtonSize - borderSize), finalSize.Width - (2 * borderSize), optionsButtonSize);
					this.optionsButtonLink.Arrange(rect);
				}
			}
			return finalSize;
		}
		
		/// <summary>Gets or sets a value indicating whether the toolbar is automatically shown for its modes.</summary>
        /// <value>A value indicating whether the toolbar is automatically shown for its modes.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AutoShowForMode {
			get { return this.shouldAutoShowForMode; }
			set { this.shouldAutoShowForMode = value; }
		}

		/// <summary>Gets the bounds of the toolbar body.</summary>
		/// <value>The bounds of the toolbar body.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle BodyBounds {
			get { return this.body.Bounds; }
		}

		/// <summary>Gets or sets a value indicating whether the toolbar can be closed.</summary>
		/// <value>A value indicating whether the toolbar can be closed.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be closed.")]
		public DefaultableBoolean CanClose {
			get { return this.canClose; }
			set {
				if (this.canClose == value)
					return;
				this.canClose = value;
				if (this.barManager != null)
					((IBarControl)this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
			}
		}

		/// <summary>Resets the <see cref="CanClose"/> property to its default value.</summary>
		public virtual void ResetCanClose() {
			this.CanClose = DefaultableBoolean.Default;
		}

		/// <summary>Determines whether the <see cref="CanClose"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanClose() {
			return this.CanClose != DefaultableBoolean.Default;
		}

		/// <summary>Gets a value indicating whether the toolbar can be closed.</summary>
		/// <value>A value indicating whether the toolbar can be closed.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CanCloseResolved {
			get {
				switch (canClose) {
					case DefaultableBoolean.True:	return true;
					case DefaultableBoolean.False:	return false;
					default:	return (this.BarManager != null ? this.BarManager.DockableToolBarsCanClose : true);
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether the toolbar can dock to the bottom of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the bottom of the host container control.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be docked to the bottom of the host container control.")]
		public DefaultableBoolean CanDockHostBottom {
			get => this.canDockHostBottom;
			set => this.canDockHostBottom = value;
		}

		/// <summary>Resets the <see cref="CanDockHostBottom"/> property to its default value.</summary>
		public virtual void ResetCanDockHostBottom() => this.CanDockHostBottom = DefaultableBoolean.Default;

		/// <summary>Determines whether the <see cref="CanDockHostBottom"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanDockHostBottom() => this.CanDockHostBottom != DefaultableBoolean.Default;

		/// <summary>Gets or sets a value indicating whether the toolbar can dock to the left of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the left of the host container control.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be docked to the left of the host container control.")]
		public DefaultableBoolean CanDockHostLeft {
			get { return this.canDockHostLeft; }
			set { this.canDockHostLeft = value; }
		}

		/// <summary>Resets the <see cref="CanDockHostLeft"/> property to its default value.</summary>
		public virtual void ResetCanDockHostLeft() {
			this.CanDockHostLeft = DefaultableBoolean.Default;
		}

		/// <summary>Determines whether the <see cref="CanDockHostLeft"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanDockHostLeft() {
			return this.CanDockHostLeft != DefaultableBoolean.Default;
		}

		/// <summary>Gets or sets a value indicating whether the toolbar can dock to the right of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the right of the host container control.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be docked to the right of the host container control.")]
		public DefaultableBoolean CanDockHostRight {
			get => this.canDockHostRight;
			set => this.canDockHostRight = value;
		}

		/// <summary>Resets the <see cref="CanDockHostRight"/> property to its default value.</summary>
		public virtual void ResetCanDockHostRight() => this.CanDockHostRight = DefaultableBoolean.Default;

		/// <summary>Determines whether the <see cref="CanDockHostRight"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanDockHostRight() => this.CanDockHostRight != DefaultableBoolean.Default;

		/// <summary>Gets or sets a value indicating whether the toolbar can dock to the top of the host container control.</summary>
		/// <value>A value indicating whether the toolbar can dock to the top of the host container control.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be docked to the top of the host container control.")]
		public DefaultableBoolean CanDockHostTop {
			get { return canDockHostTop; }
			set { canDockHostTop = value; }
		}

		/// <summary>Resets the <see cref="CanDockHostTop"/> property to its default value.</summary>
		public virtual void ResetCanDockHostTop() {
			this.CanDockHostTop = DefaultableBoolean.Default;
		}

		/// <summary>Determines whether the <see cref="CanDockHostTop"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanDockHostTop() {
			return this.CanDockHostTop != DefaultableBoolean.Default;
		}

		/// <summary>Gets or sets a value indicating whether the toolbar can be dragged.</summary>
		/// <value>A value indicating whether the toolbar can be dragged.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be dragged to another location.")]
		public DefaultableBoolean CanDrag {
			get { return this.canDrag; }
			set {
				if (canDrag != value) {
					canDrag = value;
					if (this.BarManager != null)
						((IBarControl)this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
				}
			}
		}

		/// <summary>Resets the <see cref="CanDrag"/> property to its default value.</summary>
		public virtual void ResetCanDrag() {
			this.CanDrag = DefaultableBoolean.Default;
		}

		/// <summary>Determines whether the <see cref="CanDrag"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanDrag() {
			return this.CanDrag != DefaultableBoolean.Default;
		}

		/// <summary>Gets or sets a value indicating whether the toolbar can float.</summary>
		/// <value>A value indicating whether the toolbar can float.</value>
		[
		Category("Behavior"),
		Description("Whether the toolbar may be contained in a floating window.")]
		public DefaultableBoolean CanFloat {
			get => this.canFloat;
			set => this.canFloat = value;
		}

		/// <summary>Resets the <see cref="CanFloat"/> property to its default value.</summary>
		public virtual void ResetCanFloat()=> this.CanFloat = DefaultableBoolean.Default;

		/// <summary>Determines whether the <see cref="CanFloat"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCanFloat() => this.CanFloat != DefaultableBoolean.Default;

		/// <summary>Gets a <see cref="BarCommandLinkCollection"/> for adding <see cref="BarCommandLink"/> objects to this toolbar.</summary>
        /// <value>The <see cref="BarCommandLinkCollection"/> containing the <see cref="BarCommandLink"/> objects of the toolbar.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarCommandLinkCollection CommandLinks {
			get { return (BarCommandLinkCollection)this.body.Children; }
		}

		/// <summary>Creates the logical children collection.</summary>
		/// <returns>A new <see cref="IList"/> instance that belongs to this logical tree node.</returns>
		protected override IList CreateChildren() => new UIElementCollection(this);

		/// <summary>Gets or sets the <see cref="DockableToolBarCreationStyle"/> associated with this toolbar.</summary>
		/// <value>The <see cref="DockableToolBarCreationStyle"/> associated with this toolbar.</value>
		[
		Category("Data"),
		Description("Whether the toolbar is a custom toolbar.")]
		public DockableToolBarCreationStyle CreationStyle {
			get { return this.creationStyle; }
			set {
				if (this.creationStyle != value) {
					this.creationStyle = value;
					BarManager barManager = this.BarManager;
					if (barManager != null)
						barManager.DockableToolBars.Sort();
				}
			}
		}

		/// <summary>Resets the <see cref="CreationStyle"/> property to its default value.</summary>
		public virtual void ResetCreationStyle() {
			this.CreationStyle = DockableToolBarCreationStyle.Normal;
		}

		/// <summary>Determines whether the <see cref="CreationStyle"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeCreationStyle() {
			return this.CreationStyle != DockableToolBarCreationStyle.Normal;
		}

        /// <summary>Gets a collection of default <see cref="BarCommandLink"/> objects in this toolbar.</summary>
        /// <value>A collection of default <see cref="BarCommandLink"/> objects for the toolbar.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BarCommandLinkCollection DefaultCommandLinks {
			get { return defaultCommandLinks; }
		}

		/// <summary>Releases the unmanaged resources used by this <see cref="DockableToolBar"/> and optionally releases the managed resources.</summary>
		/// <param name="disposing">
		/// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			if (disposing)
				this.UpdateRendererUsage(false);
		}

        /// <summary>Gets or sets the docked column index of the toolbar.</summary>
        /// <value>The docked column index of the toolbar.</value>
        /// <remarks>The value is ignored for toolbars that have been made floating.</remarks>
        [
		Category("Appearance"),
		Description("The index of the column in which the toolbar should be docked within the current row."),
		RefreshProperties(RefreshProperties.Repaint)]
		public int DockedColumn {
			get { return this.dockedColumn; }
			set {
				if (this.dockedColumn == value)
					return;
				this.dockedColumn = value;
				if (this.active && (this.position != DockableToolBarPosition.Floating) && (this.barManager != null) && (!this.barManager.Initializing))
					this.barManager.ToolBarDockTo(this, this.position, this.dockedRow, this.dockedColumn, false);
				else {
					this.dockedStateInfo.DockedColumn = value;
					barManager?.UpdateAllDockableToolBarDockedStates();
				}
			}
		}

		/// <summary>Resets the <see cref="DockedColumn"/> property to its default value.</summary>
		public virtual void ResetDockedColumn() {
			this.DockedColumn = 0;
		}

		/// <summary>Determines whether the <see cref="DockedColumn"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeDockedColumn() {
			return this.DockedColumn != 0;
		}

		/// <summary>Gets or sets the docked row index of the toolbar.</summary>
		/// <value>The docked row index of the toolbar.</value>
		/// <remarks>The value is ignored for toolbars that have been made floating.</remarks>
		[
		Category("Appearance"),
		Description("The index of the row in which the toolbar should be docked."),
		RefreshProperties(RefreshProperties.Repaint)]
		public int DockedRow {
			get { return this.dockedRow; }
			set {
				if (this.dockedRow == value)
					return;
				this.dockedRow = value;
				if (this.active && (this.position != DockableToolBarPosition.Floating) && (this.barManager != null) && (!this.barManager.Initializing))
					this.barManager.ToolBarDockTo(this, this.position, this.dockedRow, this.dockedColumn, false);
				else {
					this.dockedStateInfo.DockedRow = value;
					barManager?.UpdateAllDockableToolBarDockedStates();
				}
			}
		}

		/// <summary>Resets the <see cref="DockedRow"/> property to its default value.</summary>
		public virtual void ResetDockedRow() {
			this.DockedRow = 1000;
		}

		/// <summary>Determines whether the <see cref="DockedRow"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeDockedRow() {
			return this.DockedRow != 1000;
		}

		/// <summary>Docks the <see cref="DockableToolBar"/> to the specified <see cref="DockableToolBarPosition"/> but only if the <see cref="BarManager"/> reference is not null.</summary>
		/// <param name="position">The <see cref="DockableToolBarPosition"/> to dock to.</param>
		/// <param name="dockedRow">The 1-based row where the toolbar is docked.</param>
		/// <param name="dockedColumn">The 0-based column within the row where the toolbar is docked.</param>
		/// <param name="requiresNewRow">Indicates whether the toolbar should be docked into its own new row, rather than forming a left or right side on an existing row.</param>
		public void DockTo(DockableToolBarPosition position, int dockedRow, int dockedColumn, bool requiresNewRow) {
			BarManager barManager = this.BarManager;

			if (barManager == null)
				return;

			barManager.ToolBarDockTo(this, position, dockedRow, dockedColumn, requiresNewRow);
		}
		
		/// <summary>Gets or sets a point identifying the location of the toolbar while floating.</summary>
		/// <value>The floating location of the bar control.</value>
		[
		Category("Appearance"),
		Description("The Point at which the toolbar is located when floating.")]
		public Point FloatingLocation {
			get { return this.floatingLocation; }
			set {
				if (this.floatingLocation == value)
					return;
				this.floatingLocation = value;
				DockableToolBarFloatingContainerForm form = this.FloatingContainerForm;
				if (form != null)
					form.Location = value;
			}
		}

		/// <summary>Resets the <see cref="FloatingLocation"/> property to its default value.</summary>
		public virtual void ResetFloatingLocation() {
			this.FloatingLocation = new Point(0, 0);
		}

		/// <summary>Determines whether the <see cref="FloatingLocation"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeFloatingLocation() {
			return (!this.FloatingLocation.Equals(new Point(0, 0)));
		}

		/// <summary>Gets or sets a value indicating whether the toolbar has an options button.</summary>
		/// <value>A value indicating whether the toolbar has an options button.</value>
		[
		Category("Appearance"),
		Description("Whether the toolbar has an options button.")]
		public virtual DefaultableBoolean HasOptionsButton {
			get { return this.hasOptionsButton; }
			set {
				if (this.hasOptionsButton == value)
					return;
				this.hasOptionsButton = value;
				if (this.barManager != null)
					((IBarControl) this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
			}
		}

		/// <summary>Resets the <see cref="HasOptionsButton"/> property to its default value.</summary>
		public virtual void ResetHasOptionsButton() {
			this.HasOptionsButton = DefaultableBoolean.Default;
		}

		/// <summary>Determines whether the <see cref="HasOptionsButton"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeHasOptionsButton() {
			return this.HasOptionsButton != DefaultableBoolean.Default;
		}

		/// <summary>Gets a value indicating whether the toolbar has overflowed commandlinks.</summary>
		/// <value>A value indicating whether the toolbar has overflowed commandlinks.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasOverflowedCommandLinks {
			get {
				foreach (BarCommandLink commandLink in this.CommandLinks)
					if ((commandLink.Visible == true) && (commandLink.VisibleCore == false))
						return true;
				return false;
			}
		}

		/// <summary>Gets or sets a string-based key that uniquely identifies the toolbar.</summary>
		/// <value>A string-based key that uniquely identifies the toolbar.</value>
		[
		Category("Data"),
		Description("A string-based key that uniquely identifies the toolbar."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Key {
			get => this.key;
			set {
				if (this.key == value) return;
				this.key = value;
				var barManager = this.BarManager;
				barManager?.DockableToolBars.Sort();
			}
		}

		/// <summary>When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="UIElement"/>-derived class.</summary>
		/// <param name="availableSize">An upper limit <see cref="Size"/> that should not be exceeded.</param>
		/// <returns>
		/// The required <see cref="Size"/>, subject to the constraints of the specified <paramref name="availableSize"/>.
		/// </returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			var renderer = this.RendererResolved;
			var dpiScale = this.DpiScaleFactor;
			int optionsButtonSize = renderer.DockableToolBarOptionsButtonExtent.ScaleInt32(dpiScale);
			int gripperSize = renderer.DockableToolBarGripperExtent.ScaleInt32(dpiScale);

			// Get size of gripper
			int gripperWidth = (this.position != DockableToolBarPosition.Floating) && (this.HasGripperResolved) ? gripperSize : 0;

			// Get size of options button
			int optionsButtonWidth = (this.position != DockableToolBarPosition.Floating) && (this.HasOptionsButtonResolved) ? optionsButtonSize : 0;

			// Get size of outer area
			var margin = (this is MenuBar ? renderer.MenuBarPadding.ScalePadding(dpiScale) : (this.position == DockableToolBarPosition.Floating ? renderer.DockableToolBarFloatingPadding.ScalePadding(dpiScale) : renderer.DockableToolBarDockedPadding.ScalePadding(dpiScale)));

			// Measure the gripper to get its size
			gripper.Measure(g, availableSize);

			// Determine inner size
			int innerWidth = 0;
			int innerHeight = 0;

			// Account for quick add
			this.quickAdd.Measure(g, availableSize);
			if (this.QuickAddVisible) {
				int quickAddDimension = (this.Orientation == Orientation.Horizontal ? this.quickAdd.DesiredSize.Width : this.quickAdd.DesiredSize.Height);
				innerWidth += quickAddDimension;
			}

			// Measure the optionsButton width
			Size optionsButtonAvailableSize;
			if (this.Orientation == Orientation.Horizontal)
				optionsButtonAvailableSize = new Size(optionsButtonSize, availableSize.Height);
			else
				optionsButtonAvailableSize = new Size(availableSize.Width, optionsButtonSize);
			optionsButtonLink.Measure(g, optionsButtonAvailableSize);

			innerWidth += gripperWidth + margin.Horizontal + optionsButtonWidth;
			innerHeight += margin.Vertical;

			// Make space for the inner size
			Size usedSize;
			if (this.Orientation == Orientation.Horizontal)
				usedSize = new Size(innerWidth, innerHeight);
			else
				usedSize = new Size(innerHeight, innerWidth);

			// Measure body and account for its desired width
			body.Measure(g, new Size(availableSize.Width - usedSize.Width, availableSize.Height - usedSize.Height));
			usedSize.Width += body.DesiredSize.Width;
			usedSize.Height += body.DesiredSize.Height;

			return usedSize;
		}

		/// <summary>Gets or sets a collection of modes in which the toolbar is automatically shown or hidden.</summary>
		/// <value>A formatted string representing a collection of modes in which the toolbar is visible.</value>
		[
		Category("Behavior"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("A BarModeCollection containing the names of the modes in which the toolbar is automatically made visible or hidden.")]
		public BarModeCollection Modes {
			get { return modes; }
		}

		/// <summary>Called before the MouseDown event occurs.</summary>
		/// <param name="e">A MouseEventArgs that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs e) {
			var clickBounds = this.Bounds;
			if ((clickBounds.Contains(e.X, e.Y)) && (!((IBarControl)this).InCustomizeMode)) {
				// Unselect the selected commandlink if the click was not on it
				if ((this.selectedCommandLink != null) && (((IBarControl)this).HitTest(new Point(e.X, e.Y)) != this.selectedCommandLink)) {
					if (this.selectedCommandLink is BarCustomControlLink customControl)
						customControl.Blur();
					else
						((IBarControl)this).SelectedCommandLink = null;
				}
			}
			base.OnMouseDown(e);
		}

        /// <summary>Called before the MouseMove event occurs.</summary>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			var newMousePosition = new Point(e.X, e.Y);

			// Make sure selected render does not lock on when mouse moves
			if (this.mousePosition == newMousePosition)
				return;
		
			// Set new position
			this.mousePosition = newMousePosition;

			if (this.selectedCommandLink != null) {
			
				// Check for the commandlink under the mouse
				BarCommandLink inBarPopupCommand = this.GetCommandLinkAtMousePosition();

				// Remove selection if we are moving to another commandlink
				if ((inBarPopupCommand != null) && (inBarPopupCommand != this.selectedCommandLink)) {

					// Keep the selection while a custom control has the focus
					if (this.selectedCommandLink is BarCustomControlLink customControl) {
						if (customControl.Control?.Focused == true)
							return;
					}

					((IBarControl)this).SelectedCommandLink = null;
					inBarPopupCommand.Invalidate();
				}
			}
		}

		/// <summary>Called when the parent of this element changes.</summary>
		protected override void OnParentChanged() {
			base.OnParentChanged();
			this.UpdateChildControlParents();
		}

		/// <summary>Is called to allow derived classes a chance to render before all other child elements have been rendered.</summary>
		/// <param name="e">A PaintEventArgs object that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			this.RendererResolved.DrawDockableToolBarBackground(e, this.Bounds, this);
		}

		/// <summary>Called when all the child elements are being rendered.</summary>
		/// <param name="e">A PaintEventArgs object that contains the event data.</param>
		protected override void OnRenderChildElements(PaintEventArgs e) {
			base.OnRenderChildElements(e);

			// Is a drag in progress over me?
			if (this.BarManager == null)
				return;
			BarCustomizeDropTarget dropTarget = this.BarManager.CustomizeDropTarget;
			IBarControl barControl = (dropTarget != null ? dropTarget.BarControl : null);
			if ((barControl != this) || (dropTarget.OverSourceCommandLink))
				return;
		
			BarRenderer.DrawCustomizeDropIndicator(e, dropTarget.CommandLink != null ? dropTarget.CommandLink.Bounds : this.Body.Bounds, this, dropTarget.Before);
		}

		/// <summary>Gets the <see cref="DockableToolBar"/>'s original orientation.</summary>
        /// <value>The <see cref="DockableToolBar"/>'s original orientation.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Orientation Orientation {
			get { return this.orientation; }
		}

		/// <summary>Gets or sets the position of the toolbar.</summary>
		/// <value>The position of the toolbar.</value>
		[
		Category("Appearance"),
		Description("The DockableToolBarPosition that indicates the position of the toolbar."),
		RefreshProperties(RefreshProperties.Repaint)]
		public DockableToolBarPosition Position {
			get { return this.position; }
			set {
				if (this.position == value)
					return;

				// Update  
				if ((this.Active) && (this.barManager != null) && (!this.barManager.Initializing)) {
					if (value == DockableToolBarPosition.Floating)
						this.barManager.ToolBarUndock(this);
					else
						this.barManager.ToolBarDockTo(this, value, this.dockedRow, this.dockedColumn, false);
					return;
				}

				this.position = value;
				this.dockedStateInfo.Position = value;

				if (this.barManager != null)
					this.barManager.UpdateAllDockableToolBarDockedStates();
			}
		}

		/// <summary>Resets the <see cref="Position"/> property to its default value.</summary>
		public virtual void ResetPosition() {
			this.Position = DockableToolBarPosition.Top;
		}

		/// <summary>Determines whether the <see cref="Position"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializePosition() {
			return this.Position != DockableToolBarPosition.Top;
		}

		/// <summary>Reads this toolbar's attributes from the layout XML.</summary>
		/// <param name="serializer">A XmlLayoutSerializer reference that is to be used for serialization.</param>
		protected internal virtual void ReadAttributesFromXml(BarLayoutXmlSerializer serializer) {
			this.text = serializer.ReadStringAttribute("Definition", "Text", this.text);
			this.active = serializer.ReadBooleanAttribute("Definition", "Active", this.active);
			this.canClose = serializer.ReadDefaultableBooleanAttribute("Definition", "CanClose", this.canClose);
			this.canDockHostBottom = serializer.ReadDefaultableBooleanAttribute("Definition", "CanDockHostBottom", this.canDockHostBottom);
			this.canDockHostLeft = serializer.ReadDefaultableBooleanAttribute("Definition", "CanDockHostLeft", this.canDockHostLeft);
			this.canDockHostRight = serializer.ReadDefaultableBooleanAttribute("Definition", "CanDockHostRight", this.canDockHostRight);
			this.canDockHostTop = serializer.ReadDefaultableBooleanAttribute("Definition", "CanDockHostTop", this.canDockHostTop);
			this.canDrag = serializer.ReadDefaultableBooleanAttribute("Definition", "CanDrag", this.canDrag);
			this.canFloat = serializer.ReadDefaultableBooleanAttribute("Definition", "CanFloat", this.canFloat);
			this.creationStyle = (DockableToolBarCreationStyle)Enum.Parse(typeof(DockableToolBarCreationStyle), serializer.ReadStringAttribute("Definition", "CreationStyle", this.creationStyle.ToString()), true);
			this.dockedColumn = serializer.ReadIntegerAttribute("Definition", "DockedColumn", 0);
			this.dockedRow = serializer.ReadIntegerAttribute("Definition", "DockedRow", 1000);
			this.floatingLocation = serializer.ReadPointAttribute("Definition", "FloatingLocation", this.floatingLocation);
			this.hasOptionsButton = serializer.ReadDefaultableBooleanAttribute("Definition", "HasOptionsButton", this.hasOptionsButton);
			this.requiresFullRow = serializer.ReadBooleanAttribute("Definition", "RequiresFullRow", this.requiresFullRow);
			this.tearOffCommandFullName = serializer.ReadStringAttribute("Definition", "TearOffCommandFullName", this.tearOffCommandFullName);
			this.shouldAutoShowForMode = serializer.ReadBooleanAttribute("Definition", "ShouldAutoShowForMode", true);
		}

		/// <summary>Reads this toolbar's elements from the layout XML.</summary>
		/// <param name="serializer">A XmlLayoutSerializer reference that is to be used for serialization.</param>
		protected internal virtual void ReadElementFromXml(BarLayoutXmlSerializer serializer) {
			switch (serializer.Reader.Name) {
				case "CommandLinks":
					this.ReadCommandLinksFromXml(serializer);
					break;
				case "DefaultCommandLinks":
					this.ReadDefaultCommandLinksFromXml(serializer);
					break;
				case "Modes":
					this.ReadModesFromXml(serializer);
					break;
				default:
					serializer.ThrowUnrecognizedTagException("Definition");
					break;
			}
		}

		/// <summary>Redocks the toolbar in its previous docked state.</summary>
		public void Redock() {
			if ((!this.Active) || (this.position == DockableToolBarPosition.Floating)) {
				BarManager barManager = this.barManager;
				barManager?.ToolBarRestoreInsideHost(this);
			}
		}

		/// <summary>Gets the renderer associated with this DockableToolBar.</summary>
		/// <value>The renderer associated with this DockableToolBar.</value>
		/// <remarks>The renderer is always valid. If a toolbar is not currently associated with a BarManager, the default forms instance will be returned.</remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IBarRenderer RendererResolved {
			get {
				if (this.barManager != null)
					return this.barManager.RendererResolved;
				else {
					lock (this) {
						if (!this.rendererUsageRegistered)
							this.UpdateRendererUsage(true);

						// Get the toolbar's current renderer
						return (IBarRenderer)UIRendererManager.GetRendererData(typeof(IBarRenderer)).Renderer;
					}
				}
			}
		}

		/// <summary>Gets or sets a value indicating whether the toolbar requires a full row in the layout.</summary>
		/// <value>A value indicating whether the toolbar is requires a full row in the layout.</value>
		[
		Category("Appearance"),
		Description("Whether the toolbar requires a full row in the layout."),
		RefreshProperties(RefreshProperties.Repaint)]
		public virtual bool RequiresFullRow {
			get { return this.requiresFullRow; }
			set {
				if (this.requiresFullRow == value)
					return;
				this.requiresFullRow = value;

				if ((this.Active) && (this.position != DockableToolBarPosition.Floating) && (this.barManager != null) && (!this.barManager.Initializing)) {
					if (this.requiresFullRow)
						this.barManager.ToolBarDockTo(this, this.position, this.dockedRow, this.dockedColumn, true);
					((IBarControl) this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
				}
			}
		}

		/// <summary>Resets the <see cref="RequiresFullRow"/> property to its default value.</summary>
		public virtual void ResetRequiresFullRow() {
			this.RequiresFullRow = false;
		}

		/// <summary>Determines whether the <see cref="RequiresFullRow"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeRequiresFullRow() {
			return this.RequiresFullRow;
		}

		/// <summary>Restores all of the <see cref="BarCommandLink"/> objects in the toolbar to their predefined state, which is the state at design time.</summary>
		public virtual void Reset() {
			this.CommandLinks.Clear();
			if (this.defaultCommandLinks.Count > 0)
				this.CommandLinks.AddRange(this.defaultCommandLinks.CloneToArray());
			((IBarControl)this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
		}

		/// <summary>Gets the toolbar bounds in screen coordinates.</summary>
		/// <value>The toolbar bounds in screen coordinates.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Rectangle ScreenBounds {
			get {
				var control = ((IBarControl) this).Control;
				return (control != null ? control.RectangleToScreen(this.Bounds) : this.Bounds);
			}
		}

		/// <summary>Gets or sets the text to display on the toolbar.</summary>
		/// <value>The text to display on the toolbar.</value>
		[
		Category("Appearance"),
		Description("The text of the toolbar that is displayed in the user interface, if it should be different than the value of the Key property."),
		Localizable(true)]
		public string Text {
			get => this.text;
			set {
				if (this.text == value) return;
				this.text = value;
                var barManager = this.BarManager;
                barManager?.DockableToolBars.Sort();
				if (this.barManager != null) {
					((IBarControl)this).Process(new BarProcessEventArgs(BarProcessFlag.Layout, null));
				}
			}
		}

		/// <summary>Resets the <see cref="Text"/> property to its default value.</summary>
		public virtual void ResetText() {
			this.Text = null;
		}

		/// <summary>Determines whether the <see cref="Text"/> property should be persisted.</summary>
		/// <returns><c>true</c> if the property should be persisted; otherwise, <c>false</c>.</returns>
		public virtual bool ShouldSerializeText() {
			return this.Text != null;
		}

		/// <summary>Gets the title bar text.</summary>
        /// <value>The title bar text.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Localizable(true)]
		public string TitleBarText {
			get { return (this.Text != null ? this.Text : this.Key); }
		}
		
		/// <summary>Undocks the <see cref="DockableToolBar"/> from its current docked position but only if the <see cref="BarManager"/> reference is not null.</summary>
		public void Undock() {
			if ((!this.active) || (this.position != DockableToolBarPosition.Floating)) {
				if (this.barManager != null)
					this.barManager.ToolBarUndock(this);
			}
		}

		/// <summary>Writes this toolbar's attributes to the layout XML.</summary>
		/// <param name="serializer">An XmlLayoutSerializer reference that is to be used for serialization.</param>
		protected internal virtual void WriteAttributesToXml(BarLayoutXmlSerializer serializer) {
			PointConverter pointConverter = new PointConverter();
			if ((serializer.IsComplete) && (this.ShouldSerializeText()))
				serializer.Writer.WriteAttributeString("Text", this.text);
			if (this.ShouldSerializeActive())
				serializer.Writer.WriteAttributeString("Active", this.active.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanClose()))
				serializer.Writer.WriteAttributeString("CanClose", this.canClose.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanDockHostBottom()))
				serializer.Writer.WriteAttributeString("CanDockHostBottom", this.canDockHostBottom.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanDockHostLeft()))
				serializer.Writer.WriteAttributeString("CanDockHostLeft", this.canDockHostLeft.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanDockHostRight()))
				serializer.Writer.WriteAttributeString("CanDockHostRight", this.canDockHostRight.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanDockHostTop()))
				serializer.Writer.WriteAttributeString("CanDockHostTop", this.canDockHostTop.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanDrag()))
				serializer.Writer.WriteAttributeString("CanDrag", this.canDrag.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeCanFloat()))
				serializer.Writer.WriteAttributeString("CanFloat", this.canFloat.ToString());
			if (this.ShouldSerializeCreationStyle())
				serializer.Writer.WriteAttributeString("CreationStyle", this.creationStyle.ToString());
			if (this.ShouldSerializeDockedColumn())
				serializer.Writer.WriteAttributeString("DockedColumn", this.dockedColumn.ToString());
			if (this.ShouldSerializeDockedRow())
				serializer.Writer.WriteAttributeString("DockedRow", this.dockedRow.ToString());
			if (this.ShouldSerializeFloatingLocation())
				serializer.Writer.WriteAttributeString("FloatingLocation", pointConverter.ConvertToInvariantString(this.floatingLocation));
			if ((serializer.IsComplete) && (this.ShouldSerializeHasOptionsButton()))
				serializer.Writer.WriteAttributeString("HasOptionsButton", this.hasOptionsButton.ToString());
			if ((serializer.IsComplete) && (this.ShouldSerializeRequiresFullRow()))
				serializer.Writer.WriteAttributeString("RequiresFullRow", this.requiresFullRow.ToString());
			if (this.tearOffCommandFullName != null)
				serializer.Writer.WriteAttributeString("TearOffCommandFullName", this.tearOffCommandFullName);
			if (!this.shouldAutoShowForMode)
				serializer.Writer.WriteAttributeString("ShouldAutoShowForMode", this.shouldAutoShowForMode.ToString());
		}

		/// <summary>Writes this toolbar's elements to the layout XML.</summary>
		/// <param name="serializer">An XmlLayoutSerializer reference that is to be used for serialization.</param>
		protected internal virtual void WriteElementsToXml(BarLayoutXmlSerializer serializer) {
			if (serializer.IsComplete) {
				if (this.CommandLinks.Count > 0) {
					serializer.Writer.WriteStartElement("CommandLinks");
					foreach (BarCommandLink commandLink in this.CommandLinks) {
						if (commandLink.CanSaveToLayoutXml)
							serializer.SerializeBarCommandLink(commandLink);
					}
					serializer.Writer.WriteEndElement();
				}
			}
			else
				serializer.SerializeDifferentialCommandLinkCollection(this.CommandLinks, this.defaultCommandLinks);

			if (serializer.IsComplete) {
				if (this.defaultCommandLinks.Count > 0) {
					serializer.Writer.WriteStartElement("DefaultCommandLinks");
					foreach (BarCommandLink commandLink in this.defaultCommandLinks)
						serializer.SerializeBarCommandLink(commandLink);
					serializer.Writer.WriteEndElement();
				}
			}

			if (serializer.IsComplete) {
				if (this.modes.Count > 0) {
					serializer.Writer.WriteStartElement("Modes");
					foreach (string mode in modes) {
						serializer.Writer.WriteStartElement("Definition");
						serializer.Writer.WriteAttributeString("_value", mode);
						serializer.Writer.WriteEndElement();
					}
					serializer.Writer.WriteEndElement();
				}
			}
		}
	
		/// <summary>Reads this toolbar's CommandLinks from the layout XML.</summary>
		/// <param name="serializer">An XmlLayoutSerializer reference that is to be used for serialization.</param>
		private void ReadCommandLinksFromXml(BarLayoutXmlSerializer serializer) {
			if (!serializer.Reader.IsEmptyElement) {
				int removalOffset = 0;
				int outerDepth = serializer.Reader.Depth;
				serializer.Reader.Read();
				while (!serializer.Reader.EOF && (serializer.Reader.Depth > outerDepth)) {
					if (serializer.Reader.NodeType == XmlNodeType.Element) {
						if (serializer.Reader.Name == "Definition") {
							if (serializer.IsComplete) {
								BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
								if (commandLink != null)
									this.CommandLinks.Add(commandLink);
							}
							else {
								string commandName = serializer.ReadStringAttribute("Definition", "_clname", null);
								if (serializer.ValidateCommandName(commandName)) {
									string commandLinkText = serializer.ReadStringAttribute("Definition", "_cltext", null);
									string operationType = serializer.Reader.GetAttribute("OperationType");
									if (operationType == "Remove") {
										int index = this.CommandLinks.IndexOf(commandName, commandLinkText, 0, false);
										if (index == -1) {
											index = serializer.ReadIntegerAttribute("Definition", "_cllayoutorder", 0);
											if (index != -1)
												index += removalOffset;
										}
										if ((index >= 0) && (index < this.CommandLinks.Count)) {
											this.CommandLinks.RemoveAt(index);
											removalOffset--;
										}
									}
									else if (operationType == "Modify") {
										int matchingIndex = this.CommandLinks.IndexOf(commandName, commandLinkText, 0, false);
										if (matchingIndex == -1)
											matchingIndex = serializer.ReadIntegerAttribute("Definition", "_cllayoutorder", 0);
										if ((matchingIndex >= 0) && (matchingIndex < this.CommandLinks.Count))
											// Deserialize into existing command link
											serializer.DeserializeCommandLink(this.CommandLinks[matchingIndex]);
									}
									else {
										int position = serializer.ReadIntegerAttribute("Definition", "_cllayoutorder", 0);
										if ((position >= 0) && (position <= this.CommandLinks.Count)) {
											// Deserialize to the correct position
											BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
											if (commandLink != null)
												this.CommandLinks.Insert(position, commandLink);
										}
									}
								}
							}
						}
						else
							serializer.ThrowUnrecognizedTagException("CommandLinks");
					}
					serializer.Reader.Read();
				}
			}
		}

		/// <summary>Reads this toolbar's default CommandLinks from the layout XML.</summary>
		/// <param name="serializer">An XmlLayoutSerializer reference that is to be used for serialization.</param>
		private void ReadDefaultCommandLinksFromXml(BarLayoutXmlSerializer serializer) {
			if (!serializer.Reader.IsEmptyElement) {
				int outerDepth = serializer.Reader.Depth;
				serializer.Reader.Read();
				while (!serializer.Reader.EOF && (serializer.Reader.Depth > outerDepth)) {
					if (serializer.Reader.NodeType == XmlNodeType.Element) {
						if (serializer.Reader.Name == "Definition") {
							BarCommandLink commandLink = serializer.DeserializeCommandLink(null);
							if (commandLink != null)
								defaultCommandLinks.Add(commandLink);
						}
						else
							serializer.ThrowUnrecognizedTagException("DefaultCommandLinks");
					}
					serializer.Reader.Read();
				}
			}
		}

		/// <summary>Reads this toolbar's modes from the layout XML.</summary>
		/// <param name="serializer">An XmlLayoutSerializer reference that is to be used for serialization.</param>
		private void ReadModesFromXml(BarLayoutXmlSerializer serializer) {
			if (!serializer.Reader.IsEmptyElement) {
				int outerDepth = serializer.Reader.Depth;
				serializer.Reader.Read();
				while (!serializer.Reader.EOF && (serializer.Reader.Depth > outerDepth)) {
					if (serializer.Reader.NodeType == XmlNodeType.Element) {
						if (serializer.Reader.Name == "Definition")
							modes.Add(serializer.ReadRequiredAttribute("Definition", "_value"));
						else
							serializer.ThrowUnrecognizedTagException("Modes");
					}
					serializer.Reader.Read();
				}
			}
		}

		//
		// Class DockableToolBarDockPositionComparer
		//
		/// <summary>Serves as the comparer for <see cref="DockableToolBar"/> objects, based on their <see cref="DockableToolBarPosition"/> properties.</summary>
		internal class  DockableToolBarDockPositionComparer : IComparer {
			public int Compare(object x, object y) {
				DockableToolBar dockableToolBarX = (DockableToolBar)x;
				DockableToolBar dockableToolBarY = (DockableToolBar)y;
				int compareRowResult = dockableToolBarX.DockedRow.CompareTo(dockableToolBarY.DockedRow);
				if (compareRowResult == 0) {
					int compareColumnResult = dockableToolBarX.DockedColumn.CompareTo(dockableToolBarY.DockedColumn);
					if (compareColumnResult == 0) {
						if (dockableToolBarX.Key == null)
							return (dockableToolBarY.Key != null ? -1 : 0);
						else if (dockableToolBarY.Key == null)
							return 1;
						return dockableToolBarX.Key.CompareTo(dockableToolBarY.Key);
					}
					return compareColumnResult;
				}
				return compareRowResult;
			}
		}

		//
		// Class DockableToolBarTitleBarComparer
		//
		/// <summary>Serves as the comparer for <see cref="DockableToolBar"/> objects, based on their title bar text.</summary>
		internal class DockableToolBarTitleBarComparer : IComparer {
			public int Compare(object x, object y) {
				DockableToolBar dockableToolBarX = (DockableToolBar)x;
				DockableToolBar dockableToolBarY = (DockableToolBar)y;
				if ((dockableToolBarX.CreationStyle != DockableToolBarCreationStyle.Custom) && (dockableToolBarY.CreationStyle == DockableToolBarCreationStyle.Custom))
					return -1;
				else if ((dockableToolBarX.CreationStyle == DockableToolBarCreationStyle.Custom) && (dockableToolBarY.CreationStyle != DockableToolBarCreationStyle.Custom))
					return 1;
				else
					return String.Compare(dockableToolBarX.TitleBarText, dockableToolBarY.TitleBarText);
			}
		}

		//
		// Class DragInfo
		//
		/// <summary>Encapsulates custom data that is passed when the user is dragging the toolbar.</summary>
		internal class DragInfo {
			private bool allowDockHostBottom;
			private bool allowDockHostLeft;
			private bool allowDockHostRight;
			private bool allowDockHostTop;
			private bool canDrag;
			private bool canDrop;
			private bool canFloat;
			private bool isDragging;
			private readonly float xOffsetPercentage;
			private readonly float yOffsetPercentage;
		
			internal DragInfo(bool isDesignMode, bool canDrag, bool canDockHostLeft, bool canDockHostTop, bool canDockHostRight, bool canDockHostBottom, bool canFloat, Rectangle dragControlBounds, bool isRightToLeft) {
				// Create initial state
				this.allowDockHostBottom = true;
				this.allowDockHostLeft = true;
				this.allowDockHostRight = true;
				this.allowDockHostTop = true;
				this.CanDrag = true;
				this.canDrop = true;
				this.canFloat = true;

				// Determine capabilities
				this.CanDrag = canDrag;
				this.allowDockHostLeft = canDockHostLeft;
				this.allowDockHostTop = canDockHostTop;
				this.allowDockHostRight = canDockHostRight;
				this.allowDockHostBottom = canDockHostBottom;
				this.canFloat = canFloat;

				// Cache offset
				Point mousePosition = Control.MousePosition;
				this.xOffsetPercentage = Math.Max(0.02f, Math.Min(0.98f, (float)((isRightToLeft ? (dragControlBounds.Right - mousePosition.X) : mousePosition.X - dragControlBounds.Left)) / (float)dragControlBounds.Width));
				this.yOffsetPercentage = Math.Max(0.02f, Math.Min(0.98f, (float)(mousePosition.Y - dragControlBounds.Top) / (float)dragControlBounds.Height));
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be allowed to be dragged.</summary>
			/// <value>A value indicating whether the toolbar may be allowed to be dragged.</value>
			internal bool CanDrag {
				get { return this.canDrag; }
				set { this.canDrag = value;}
			}

			/// <summary>Determines a value indicating whether the specified <see cref="DockStyle"/> is allowed to be docked to.</summary>
			/// <param name="dockStyle">The <see cref="DockStyle"/> to validate.</param>
			/// <returns>A value indicating whether the specified <see cref="DockStyle"/> is allowed to be docked to.</returns>
			internal bool AllowHostSide(DockStyle dockStyle) {
				switch (dockStyle) {
					case DockStyle.Left:
						return this.allowDockHostLeft;
					case DockStyle.Top:
						return this.allowDockHostTop;
					case DockStyle.Right:
						return this.allowDockHostRight;
					case DockStyle.Bottom:
						return this.allowDockHostBottom;
				}
				return false;
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be allowed to be docked to the bottom of the host container control.</summary>
			/// <value>A value indicating whether the toolbar may be allowed to be docked to the bottom of the host container control.</value>
			internal bool CanDockHostBottom {
				get { return this.allowDockHostBottom; }
				set { this.allowDockHostBottom = value; }
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be allowed to be docked to the left of the host container control.</summary>
			/// <value>A value indicating whether the toolbar may be allowed to be docked to the left of the host container control.</value>
			internal bool CanDockHostLeft {
				get { return this.allowDockHostLeft; }
				set { this.allowDockHostLeft = value; }
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be allowed to be docked to the right of the host container control.</summary>
			/// <value>A value indicating whether the toolbar may be allowed to be docked to the right of the host container control.</value>
			internal bool CanDockHostRight {
				get { return this.allowDockHostRight; }
				set { this.allowDockHostRight = value; }
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be allowed to be docked to the top of the host container control.</summary>
			/// <value>A value indicating whether the toolbar may be allowed to be docked to the top of the host container control.</value>
			internal bool CanDockHostTop {
				get { return this.allowDockHostTop; }
				set { this.allowDockHostTop = value; }
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be dropped (docked) to any location.</summary>
			/// <value>A value indicating whether the toolbar may be dropped (docked) to any location.</value>
			internal bool CanDrop {
				get { return this.canDrop; }
				set { this.canDrop = value;}
			}

			/// <summary>Gets or sets a value indicating whether the toolbar may be floated.</summary>
			/// <value>A value indicating whether the toolbar may be floated.</value>
			internal bool CanFloat {
				get { return this.canFloat; }
				set { this.canFloat = value;}
			}

			/// <summary>Gets or sets a value indicating whether the toolbar is currently being dragged.</summary>
			/// <value>A value indicating whether the toolbar is currently being dragged.</value>
			internal bool IsDragging {
				get { return this.isDragging; }
				set { this.isDragging = value; }
			}
		
			/// <summary>Gets the x offset percentage.</summary>
			/// <value>The x offset percentage.</value>
			internal float XOffsetPercentage {
				get { return this.xOffsetPercentage; }
			}
		
			/// <summary>Gets the y offset percentage.</summary>
			/// <value>The y offset percentage.</value>
			internal float YOffsetPercentage {
				get { return this.yOffsetPercentage; }
			}
		}

		//
		// Class Gripper
		//
		/// <summary>Represents the gripper portion of a <see cref="DockableToolBar"/>.</summary>
		internal class Gripper : UIElement {

			/// <summary>Initializes a new instance of the <see cref="Gripper"/> class.</summary>
			public Gripper() {
			}

			/// <summary>Gets a value indicating whether this <see cref="UIElement"/> automatically captures the mouse when it is pressed and automatically releases the mouse when it is released.</summary>
			/// <value>
			/// <c>true</c> if the element should capture the mouse after a down event, else false.</value>
			protected override bool CaptureMouseWhenPressed {
				get { return true; }
			}

			/// <summary>Returns the <see cref="Cursor"/> that should be displayed based on a point hit.</summary>
			/// <param name="point">The point that was hit on a <see cref="UIElement"/> to get the <see cref="Cursor"/>.</param>
			/// <returns>The <see cref="Cursor"/> assigned for that point.</returns>
			public override Cursor GetCursor(Point point) {
				return Cursors.SizeAll;
			}

			/// <summary>When implemented by a derived class, measures the size in layout required for child elements and determines a size for the class-derived class.</summary>
			/// <param name="availableSize">An upper limit <see cref="Size"/> that should not be exceeded.</param>
			/// <returns>The required <see cref="Size"/>, subject to the constraints of the specified <paramref name="availableSize"/>.</returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				var width = this.ToolBar.Orientation == Orientation.Horizontal ? this.ScaleLogicalValue(this.ToolBar.RendererResolved.DockableToolBarGripperExtent) : availableSize.Width;
				var height = this.ToolBar.Orientation == Orientation.Horizontal ? availableSize.Height : this.ScaleLogicalValue(this.ToolBar.RendererResolved.DockableToolBarGripperExtent);
				return new Size(width, height);
			}

			/// <summary>Called before the <see cref="UIElement.MouseDown"/> event occurs.</summary>
			/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
			protected override void OnMouseDown(MouseEventArgs e) {
				base.OnMouseDown(e);

				if ((e.Button == MouseButtons.Left) && (this.ToolBar.BarManager != null)) {
					var dragInfo = new DragInfo(
						this.ToolBar.BarManager.DesignModeInternal,
						this.ToolBar.CanDragResolved,
						this.ToolBar.CanDockHostLeftResolved,
						this.ToolBar.CanDockHostTopResolved,
						this.ToolBar.CanDockHostRightResolved,
						this.ToolBar.CanDockHostBottomResolved,
						this.ToolBar.CanFloatResolved,
						this.ToolBar.ScreenBounds,
						this.ToolBar.IsRightToLeft);
					this.ToolBar.BarManager.ToolBarDragInitialize(this.ToolBar, this.ToolBar.Row.DockArea, dragInfo);
				}
			}

			/// <summary>Is called to allow elements a chance to render once all of their child elements have been rendered.</summary>
			/// <param name="e">A <see cref="System.Windows.Forms.PaintEventArgs"/> object that contains the event data.</param>
			protected override void OnRender(PaintEventArgs e) {
				this.ToolBar.RendererResolved.DrawDockableToolBarGripper(e, this.Bounds, this.ToolBar);
			}

			/// <summary>Gets the <see cref="DockableToolBar"/> associated with this <see cref="Gripper"/> instance.</summary>
			/// <value>The <see cref="DockableToolBar"/> associated with this <see cref="Gripper"/> instance.</value>
			public DockableToolBar ToolBar {
				get { return this.Parent as DockableToolBar; }
			}
		}

		//
		// Class QuickAdd
		//
		/// <summary>Represents the quick add portion of a <see cref="DockableToolBar"/>.</summary>
		internal class QuickAdd : UIElement {

			private const string QuickAddText = "Quick Add";
			
			/// <summary>Initializes a new instance of the <see cref="QuickAdd"/> class.</summary>
			public QuickAdd() { }
		
			/// <summary>Gets the bounds of the <see cref="UIElement"/> in screen coordinates.</summary>
			/// <value>The bounds of the <see cref="UIElement"/> in screen coordinates.</value>
			internal Rectangle ScreenBounds {
				get {
					var control = (Control)this.FindAncestor(typeof(Control));
					return (control != null ? new Rectangle(control.PointToScreen(this.Bounds.Location), this.Bounds.Size) : new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height));
				}
			}
		
			/// <summary>Gets a value indicating whether this <see cref="UIElement"/> automatically captures the mouse when it is pressed and automatically releases the mouse when it is released.</summary>
			/// <value>
			/// <c>true</c> if the element should capture the mouse after a down event; else, <c>false</c>.
			/// </value>
			protected override bool CaptureMouseWhenPressed {
				get { return true; }
			}

			/// <summary>Gets a value indicating the current state of this <see cref="UIElement"/>.</summary>
			/// <returns>The <see cref="UIElementDrawState"/> value representing the current state of this <see cref="UIElement"/>.</returns>
			public UIElementDrawState GetDrawState() {
				UIElementDrawState drawState = UIElementDrawState.Normal;
				if (this.IsMouseDirectlyOver)
					drawState |= UIElementDrawState.Hot;
				if (this.IsMouseCaptured)
					drawState |= UIElementDrawState.Pressed;
				return drawState;
			}

			/// <summary>When implemented by a derived class, measures the size in layout required for child elements and determines a size for the class-derived class.</summary>
			/// <param name="availableSize">An upper limit <see cref="Size"/> that should not be exceeded.</param>
			/// <returns>The required <see cref="Size"/>, subject to the constraints of the specified <paramref name="availableSize"/>.</returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				var dpiScale = this.DpiScaleFactor;
				using (var systemMenuFont = SystemInformation.MenuFont.AutoScaleFont(dpiScale))
				using (var stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, false)) {
					var size = DrawingHelper.MeasureString(g, QuickAddText, systemMenuFont, stringFormat);
					int width = size.Width + 6.ScaleInt32(dpiScale);
					int height = systemMenuFont.Height + 4.ScaleInt32(dpiScale);
					return (this.ToolBar.Orientation == Orientation.Horizontal ? new Size(width, height) : new Size(height, width));
				}
			}

			/// <summary>Called before the <see cref="UIElement.MouseUp"/> event occurs.</summary>
			/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
			protected override void OnMouseUp(MouseEventArgs e) {
				var drawState = GetDrawState();

				base.OnMouseUp(e);

				var bounds = this.Bounds;
				if (!bounds.Contains(e.X, e.Y))
					return;

				var downHot = UIElementDrawState.Hot | UIElementDrawState.Pressed;
				if (e.Button == MouseButtons.Left && (drawState & downHot) == downHot) {
					var control = (Control)this.FindAncestor(typeof(Control));
					this.ToolBar.BarManager.ShowToolBarQuickAddMenu(control, this);
				}
			}

			/// <summary>Is called to allow elements a chance to render once all of their child elements have been rendered.</summary>
			/// <param name="e">A<see cref="System.Windows.Forms.PaintEventArgs"/> object that contains the event data.</param>
			protected override void OnRender(PaintEventArgs e) {
				var colorScheme = this.ToolBar?.RendererResolved?.ColorScheme ?? WindowsColorScheme.WindowsDefault;
				var dpiScale = this.DpiScaleFactor;
				using (var font = SystemInformation.MenuFont.AutoScaleFont(dpiScale)) {
					SolidColorBackgroundFill.Draw(e.Graphics, this.Bounds, Color.FromArgb(128, 255, 255, 255));
					SimpleBorder.Draw(e.Graphics, this.Bounds, SimpleBorderStyle.RaisedThin | SimpleBorderStyle.RaisedFlat | SimpleBorderStyle.ArrangeTopAndLeftSides, colorScheme.BarButtonHotBorder);
					using (var sf = DrawingHelper.GetStringFormat(StringAlignment.Center, StringAlignment.Center, StringTrimming.None, false, this.ToolBar.Orientation == Orientation.Vertical))
						DrawingHelper.DrawString(e.Graphics, QuickAddText, font, colorScheme.GetKnownColor(KnownColor.ControlText), bounds: this.Bounds, format: sf);
				}
			}

			/// <summary>Gets the <see cref="DockableToolBar"/> associated with this <see cref="QuickAdd"/> instance.</summary>
			/// <value>The <see cref="DockableToolBar"/> associated with this <see cref="QuickAdd"/> instance.</value>
			public DockableToolBar ToolBar {
				get { return this.Parent as DockableToolBar; }
			}
		}

		//
		// Class ToolBarBody
		//
		/// <summary>Represents the body portion of a <see cref="DockableToolBar"/> which lays out command links.</summary>
		internal class ToolBarBody : UIElement {
			private const string MeasureText = "Toolbar";

			private readonly ArrayList commandLinkRowAscents;
			private bool isMeasuring;
			private int padding;

			/// <summary>Gets the command link row ascents.</summary>
			/// <value>The command link row ascents.</value>
			internal ArrayList CommandLinkRowAscents {
				get { return this.commandLinkRowAscents; }
			}

			/// <summary>Gets the <see cref="DockableToolBar"/> associated with this element.</summary>
			/// <value>The <see cref="DockableToolBar"/> associated with this element.</value>
			internal DockableToolBar ToolBar {
				get { return (DockableToolBar)this.Parent; }
			}

			/// <summary>When implemented by a derived class, participates in rendering operations that are directed by the layout system.</summary>
			/// <param name="finalSize">The final render area of the <see cref="UIElement"/>.</param>
			/// <returns>The actual size that is used after the element is arranged in layout.</returns>
			protected override Size ArrangeOverride(Size finalSize) {
				if (isMeasuring)
					return finalSize;

				// Arrange command links
				this.isMeasuring = true;
				try {
					var bounds = new Rectangle(new Point(), finalSize);

					if (this.ToolBar.Orientation == Orientation.Horizontal)
						bounds = new Rectangle(bounds.Left, bounds.Top + this.padding / 2, bounds.Width, bounds.Height - this.padding);
					else
						bounds = new Rectangle(bounds.Left + this.padding / 2, bounds.Top, bounds.Width - this.padding, bounds.Height);
					BarManager.ArrangeMeasureCommandLinks(null, this.ToolBar, bounds, this.commandLinkRowAscents);
				}
				finally {
					this.isMeasuring = false;
				}
				return finalSize;
			}

			/// <summary>Creates the logical children collection.</summary>
			/// <returns>A new <see cref="IList"/> instance that belongs to this logical tree node.</returns>
			protected override IList CreateChildren() => new BarCommandLinkCollection(this, true);

			/// <summary>When implemented by a derived class, measures the size in layout required for child elements and determines a size for the <see cref="UIElement"/>-derived class.</summary>
			/// <param name="availableSize">An upper limit <see cref="Size"/> that should not be exceeded.</param>
			/// <returns>
			/// The required <see cref="Size"/>, subject to the constraints of the specified <paramref name="availableSize"/>.
			/// </returns>
			protected override Size MeasureOverride(Graphics g, Size availableSize) {
				if (isMeasuring)
					return this.DesiredSize;

				this.isMeasuring = true;
				try {
					// Get the preferred size
					var size = BarManager.ArrangeMeasureCommandLinks(g, this.ToolBar, new Rectangle(new Point(0, 0), availableSize), this.commandLinkRowAscents);

					// If the renderer is a WindowsClassicBarRenderer allow for ascent to make room for the toolbar text
					if (this.ToolBar.RendererResolved is WindowsClassicBarRenderer classicRenderer) {
						var dpiScale = this.DpiScaleFactor;
						using (var toolBarFont = classicRenderer.BarDefaultFont.AutoScaleFont(dpiScale)) {
							int textMarginVertical = classicRenderer.ToolBarTextMarginVertical.ScaleInt32(dpiScale);
							using (var barStringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.None, false, false)) {
								var toolBarSize = DrawingHelper.MeasureString(g, MeasureText, toolBarFont, barStringFormat);
								if (this.ToolBar.Orientation == Orientation.Horizontal) {
									int height = Math.Max(size.Height, toolBarSize.Height + (2 * textMarginVertical));
									this.padding = Math.Max(0, height - size.Height);
									size.Height = height;
								}
								else {
									int width = Math.Max(size.Width, toolBarSize.Height + (2 * textMarginVertical));
									this.padding = Math.Max(0, width - size.Width);
									size.Width = width;
								}
							}
						}
					}

					return size;
				}
				finally {
					this.isMeasuring = false;
				}
			}

			/// <summary>Is called to allow derived classes a chance to render before all other child elements have been rendered.</summary>
			/// <param name="e">A PaintEventArgs object that contains the event data.</param>
			protected override void OnRender(PaintEventArgs e) {
				BarManager.DrawToolBarCommandLinkSeparators(e, this.ToolBar, this.Bounds, this.commandLinkRowAscents);
			}

			/// <summary>Initializes a new instance of the <see cref="ToolBarBody"/> class.</summary>
			public ToolBarBody() {
				this.commandLinkRowAscents = new ArrayList();
			}
		}
	}

	#if !PRODUCT_BARS
		#pragma warning restore 1591
	#endif
}
