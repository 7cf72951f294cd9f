using System;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Defines compatibility methods for Visual Studio and .NET implementation differences.
	/// </summary>
	internal static partial class CompatibilityHelper {
		/// <summary>
		/// Gets the maximum time between clicks for them to count as a double click.
		/// </summary>
		private static int DoubleClickTime {
			// Read from the system setting on every access, so changes made while running take
			// effect immediately.
			get { return System.Windows.Forms.SystemInformation.DoubleClickTime; }
		}

		/// <summary>
		/// Invokes the specified method such that it is always performed on the thread that the control's handle is created on.
		/// </summary>
		/// <typeparam name="T">The generic argument type.</typeparam>
		/// <param name="control">The control to use.</param>
		/// <param name="method">The method to invoke.</param>
		/// <param name="parameter">The parameter to pass to the method.</param>
		public static void BeginInvokeIfHandleCreated<T>(System.Windows.Forms.Control control, System.Action<T> method, T parameter) {
			if (control == null)
				throw new ArgumentNullException(EncodedStrings.Get(223706));
			if (method == null)
				throw new ArgumentNullException(EncodedStrings.Get(223724));
			// With a handle, the call is always queued and runs later on the handle's thread, even
			// when already on it; without a handle it runs at once on the caller's thread.
			if (control.IsHandleCreated) control.BeginInvoke((Delegate)method, new object[] { parameter });
			else method(parameter);
		}

		/// <summary>
		/// Invokes the specified method such that it is always performed on the thread that created the control's window handle.
		/// </summary>
		/// <typeparam name="T">The generic argument type.</typeparam>
		/// <param name="control">The control to use.</param>
		/// <param name="method">The method to invoke.</param>
		/// <param name="parameter">The parameter to pass to the method.</param>
		public static void BeginInvokeIfRequired<T>(System.Windows.Forms.Control control, System.Action<T> method, T parameter) {
			if (control == null)
				throw new ArgumentNullException(EncodedStrings.Get(223706));
			if (method == null)
				throw new ArgumentNullException(EncodedStrings.Get(223724));
			// Runs inline on the caller's thread when no marshalling is required, so the method
			// may finish before this returns; otherwise it is queued.
			if (control.InvokeRequired) control.BeginInvoke((Delegate)method, new object[] { parameter });
			else method(parameter);
		}

		/// <summary>
		/// Gets the assemblies.
		/// </summary>
		/// <returns>A <see cref="System.Reflection.Assembly"/> array.</returns>
		public static System.Reflection.Assembly[] GetAssemblies() {
			return System.AppDomain.CurrentDomain.GetAssemblies();
		}

		/// <summary>
		/// Gets a mutable list containing all the child UI elements in the collection.
		/// </summary>
		/// <param name="uiElement">The UI element to use.</param>
		/// <returns>A <see cref="System.Collections.IList"/> containing all the child UI elements in the collection.</returns>
		public static System.Collections.IList GetChildren(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement uiElement) {
			// Assumes every IUIElement also implements ILogicalTreeNode; otherwise the cast throws
			// InvalidCastException. The returned list can be modified directly.
			return ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)uiElement).Children;
		}

		/// <summary>
		/// Gets the DPI scale multiplier.
		/// </summary>
		/// <param name="graphics">The <see cref="System.Drawing.Graphics"/> instance to use.</param>
		/// <returns>A <see cref="float"/>.</returns>
		public static float GetDpiScale(this System.Drawing.Graphics graphics) {
			// Only the horizontal scale is returned; vertical DPI scaling is taken as equal.
			return QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDpiScale(graphics).Width;
		}

		/// <summary>
		/// Gets the focused control.
		/// </summary>
		/// <returns>A <see cref="System.Windows.Forms.Control"/> instance.</returns>
		public static System.Windows.Forms.Control GetFocusedControl() {
			return BXP.hdk();
		}

		/// <summary>
		/// Gets a <see cref="System.Drawing.Rectangle"/> that represents only the area for which integer values are returned for other objects.
		/// </summary>
		/// <param name="rectangle">The rectangle to use.</param>
		/// <returns>A <see cref="System.Drawing.Rectangle"/> without inflation.</returns>
		public static System.Drawing.Rectangle GetNonInflatedBounds(this System.Drawing.Rectangle rectangle) {
			// Returns the rectangle unchanged.
			return rectangle;
		}

		/// <summary>
		/// Gets a value indicating whether the UI element is visible.
		/// </summary>
		/// <param name="uiElement">The UI element to use.</param>
		/// <returns>
		/// <c>true</c> if the element is visible; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement uiElement) {
			// Any state other than Visible, including Collapsed, counts as not visible.
			return uiElement.Visibility == QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible;
		}

		/// <summary>
		/// Gets a <see cref="System.Type"/> object from a type name string.
		/// </summary>
		/// <param name="typeName">The fully qualified name of the <see cref="System.Type"/> object to create.</param>
		/// <returns>A <see cref="System.Type"/> object based on the type specified by the <paramref name="typeName"/> parameter.</returns>
		public static System.Type ResolveType(string typeName) {
			// Only the first comma splits type name from assembly name, so generic type names that
			// contain commas split inside the type's argument list.
			var commaIndex = typeName.IndexOf(',');
			if (commaIndex != -1)
			{
				var name = typeName.Substring(0, commaIndex).Trim();
				var assemblyName = typeName.Substring(commaIndex + 1).Trim();
				// A bare assembly name without a comma gets a fixed suffix appended before the
				// prefix match below.
				if (assemblyName.IndexOf(',') == -1) assemblyName += EncodedStrings.Get(956);
				var assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
				for (int index = 0; index < assemblies.Length; index++)
				{
					var assembly = assemblies[index];
					// Prefix match, case-insensitive; the first loaded assembly whose full name
					// starts with the text wins, and the type lookup ignores case.
					if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
						return assembly.GetType(name, false, true);
				}
			}
			else
			{
				// A name without an assembly part is looked up with Type.GetType.
				HT0();
				return Type.GetType(typeName, false, true);
			}
			// Reached only when no loaded assembly matched the assembly part.
			return Type.GetType(typeName, false, true);
		}

		/// <summary>
		/// Determines whether a click was actually performed.
		/// </summary>
		/// <param name="clickLocation">The mouse location on the 1st click.</param>
		/// <param name="releaseLocation">The mouse location on the 2nd mouse up.</param>
		/// <param name="clickTime">The time of the 1st click.</param>
		/// <param name="releaseTime">The time of the 2nd click.</param>
		/// <param name="checkDoubleClick">Whether or not to check for double click.</param>
		/// <returns>
		/// <c>true</c> if the click should be processed; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsClick(System.Drawing.Point clickLocation, System.Drawing.Point releaseLocation, System.DateTime clickTime, System.DateTime releaseTime, bool checkDoubleClick) {
			// A double-click check allows 10 pixels of drift; a single click allows only 3.
			int tolerance;
			if (checkDoubleClick)
				tolerance = 10;
			else
				tolerance = 3;
			var elapsed = releaseTime.Subtract(clickTime);
			// The window is the system double-click time even when checkDoubleClick is false; a
			// negative elapsed time (release stamped before click) also passes this test.
			if (elapsed.TotalMilliseconds <= DoubleClickTime)
			{
				// Box spans tolerance on each side, but Rectangle.Contains excludes the right and
				// bottom edges: with tolerance 3 and a click at (100,100), X from 97 to 102 counts
				// and 103 does not.
				var bounds = new System.Drawing.Rectangle(clickLocation.X - tolerance, clickLocation.Y - tolerance, tolerance * 2, tolerance * 2);
				return bounds.Contains(releaseLocation);
			}
			return false;
		}

		/// <summary>
		/// Determines whether a drag was actually initiated.
		/// </summary>
		/// <param name="clickLocation">The mouse location on mouse down.</param>
		/// <param name="releaseLocation">The mouse location on mouse up.</param>
		/// <param name="considerWheel">Whether to consider the mouse middle button or not.</param>
		/// <returns>
		/// <c>true</c> if a drag operation was intended; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsDrag(System.Drawing.Point clickLocation, System.Drawing.Point releaseLocation, bool considerWheel) {
			// Compared with >=, so a move of exactly 6 pixels (24 when considerWheel is set)
			// already counts as a drag.
			var threshold = 6d;
			var multiplier = 1;
			if (considerWheel) multiplier = 4;
			// Each axis is tested on its own: (5,5) is not a drag although its diagonal exceeds 6,
			// while (6,0) is.
			return Math.Abs(releaseLocation.X - clickLocation.X) >= threshold * multiplier || Math.Abs(releaseLocation.Y - clickLocation.Y) >= threshold * multiplier;
		}

		/// <summary>
		/// Gets whether the specified character is a low surrogate.
		/// </summary>
		/// <param name="c">The character to use.</param>
		/// <returns>
		/// <c>true</c> if the specified character is a low surrogate; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsLowSurrogate(char c) {
			return char.IsLowSurrogate(c);
		}

		/// <summary>
		/// Gets whether the control has input focus.
		/// </summary>
		/// <param name="control">The control to use.</param>
		/// <returns>
		/// <c>true</c> if the control has input focus; otherwise, <c>false</c>.
		/// </returns>
		public static bool HasFocus(System.Windows.Forms.Control control) {
			if (control == null)
				throw new ArgumentNullException(EncodedStrings.Get(219900));
			// ContainsFocus is also true when a child control holds focus.
			return control.ContainsFocus;
		}

		/// <summary>
		/// Gets whether the editor view is the active one.
		/// </summary>
		/// <param name="editorView">The editor view to use.</param>
		/// <returns>
		/// <c>true</c> if the editor view is the active one; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsActiveView(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView editorView) {
			if (editorView == null)
				throw new ArgumentNullException(EncodedStrings.Get(572));
			// Both the editor control's focus and the view's own active flag must hold; a view
			// reported active is still not active while the editor lacks focus.
			return editorView.SyntaxEditor.Focused ? editorView.IsActive : false;
		}

		/// <summary>
		/// Gets whether the event data is the same as the key gesture.
		/// </summary>
		/// <param name="keyEventArgs">The event data to use.</param>
		/// <param name="keyGesture">The key gesture to use.</param>
		/// <returns>
		/// <c>true</c> if the event data is the same as the key gesture; otherwise, <c>false</c>.
		/// </returns>
		public static bool MatchesKeyGesture(System.Windows.Forms.KeyEventArgs keyEventArgs, QuaneniaSoftware.UI.WinForms.Input.KeyGesture keyGesture) {
			if ((keyEventArgs != null) && (keyGesture != null))
			{
				// Modifiers are read from the current keyboard state, not from the event data, so
				// they must match exactly, with no extra modifiers allowed.
				QuaneniaSoftware.UI.WinForms.Input.ModifierKeys modifiers = CurrentModifierKeys;
				// The key is compared to KeyCode, which excludes modifier bits, so modifiers are
				// judged only by the check above.
				if (keyGesture.Modifiers == modifiers) return keyGesture.Key == keyEventArgs.KeyCode;
			}
			return false;
		}

		/// <summary>
		/// Gets the current modifier keys.
		/// </summary>
		/// <value>
		/// The current modifier keys.
		/// </value>
		public static QuaneniaSoftware.UI.WinForms.Input.ModifierKeys CurrentModifierKeys {
			get { return QuaneniaSoftware.UI.WinForms.Controls.Commands.CommandLinkCollection.GetCurrentModifierKeys(); }
		}

		/// <summary>
		/// Gets the time that the mouse pointer must remain idle for a mouse hover event to occur.
		/// </summary>
		/// <value>
		/// The mouse hover time (in milliseconds).
		/// </value>
		public static int MouseHoverTime {
			// Never below 300 ms, whatever the system setting.
			get { return System.Math.Max(300, System.Windows.Forms.SystemInformation.MouseHoverTime); }
		}

		/// <summary>
		/// Sets the visibility of the UI element.
		/// </summary>
		/// <param name="uiElement">The UI element to use.</param>
		/// <param name="visible">Whether the element is visible.</param>
		public static void SetVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement uiElement, bool visible) {
			// Hiding uses Collapsed, not a hidden state that would keep layout space.
			uiElement.Visibility = visible ? QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible : QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed;
			// Only showing triggers a re-measure, since a collapsed element takes no space.
			if (visible) uiElement.InvalidateMeasure();
		}

		/// <summary>Gets a transformation matrix that transforms the specified element to this element.</summary>
		/// <param name="uiElement">The UI element to use.</param>
		/// <param name="elementTo">The element that defines the coordinate system that the result should correspond to.</param>
		/// <returns>Returns a matrix that transforms the element to the other element. If the element or specified element is detached from the layout graph (for example, if one or both elements have not been added to a container), the returned transform will be the identity transform.</returns>
		public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform TransformToAncestor(QuaneniaSoftware.UI.WinForms.Controls.IUIElement uiElement, QuaneniaSoftware.UI.WinForms.Controls.IUIElement elementTo) {
			if (uiElement != null)
				return uiElement.TransformToAncestor(elementTo);
			// A null source element yields a zero-offset transform instead of throwing; elementTo
			// is then ignored.
			return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(new System.Drawing.Point());
		}

		/// <summary>
		/// Provides a <see cref="QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform"/> that can be used to transform coordinates from this element to another element.
		/// </summary>
		/// <param name="uiElement">The UI element to use.</param>
		/// <param name="elementTo">The element that defines the other coordinate system.</param>
		/// <returns>A <see cref="QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform"/> instance.</returns>
		public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform TransformToDescendant(QuaneniaSoftware.UI.WinForms.Controls.IUIElement uiElement, QuaneniaSoftware.UI.WinForms.Controls.IUIElement elementTo) {
			if (uiElement != null) return uiElement.TransformToDescendant(elementTo);
			// Same zero-offset fallback as for ancestors when the source element is null.
			var offset = new System.Drawing.Point();
			return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(offset);
		}

		internal static bool IsUnset() {
			return KT5 == null;
		}
	}
}
