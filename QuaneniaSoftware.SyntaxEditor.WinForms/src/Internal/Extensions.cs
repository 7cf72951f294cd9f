using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a class that provides extension methods for framework classes.
    /// </summary>
    internal static class Extensions
    {
        #region Static Members

        #region BeginInvoke

        /// <summary>
        /// Executes the specified delegate asynchronously on the thread that the control's underlying handle was created on, or directly if no handle has been created yet.
        /// </summary>
        /// <typeparam name="T">The specific type of parameter expected.</typeparam>
        /// <param name="owner">The <see cref="System.Windows.Forms.Control"/> whose underlying handle was created on the thread to marshal the call to.</param>
        /// <param name="action">A delegate to a method that takes a <typeparamref name="T"/> as a parameter.</param>
        /// <param name="parameter">The parameter to pass to the delegate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is <see langword="null"/>.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "[Manually verified] This method does handle a null argument.")]
        public static void BeginInvoke<T>(Control owner, Action<T> action, T parameter)
        {
            // Both checks run before the handle test, so a null argument throws even when the
            // action would have run directly.
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // Control.BeginInvoke throws when no window handle exists yet. Before the handle is
            // created, the action runs synchronously on the calling thread instead.
            if (!owner.IsHandleCreated)
			{
                action(parameter);
                return;
            }

            // Queues the call and returns at once. The action runs later, on the thread that
            // created the handle.
            owner.BeginInvoke(action, parameter);
        }

        #endregion

        #region Invoke

        /// <summary>
        /// Executes the specified delegate directly, or asynchronously on the thread that owns the control's underlying window handle when an invoke is required.
        /// </summary>
        /// <typeparam name="T">The specific type of parameter expected.</typeparam>
        /// <param name="owner">The <see cref="System.Windows.Forms.Control"/> whose underlying window handle is owned by the thread to marshal the call to.</param>
        /// <param name="action">A delegate to a method that takes a <typeparamref name="T"/> as a parameter.</param>
        /// <param name="parameter">The parameter to pass to the delegate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="action"/> is <see langword="null"/>.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "[Manually verified] This method does handle a null argument.")]
        public static void Invoke<T>(Control owner, Action<T> action, T parameter)
        {
            // Both arguments are checked before any marshaling, so a null throws on the caller's
            // thread.
            if (owner == null)
                throw new ArgumentNullException(nameof(owner));
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            // Handle scenario where control doesn't need to invoke
            if (!owner.InvokeRequired)
			{
                // When no marshaling is needed, the action completes before this method returns.
                action(parameter);
                return;
            }

            // This path queues the action with BeginInvoke and returns before it runs. Callers on
            // another thread must not rely on its side effects right after the call.
            owner.BeginInvoke(action, parameter);
        }

        #endregion

        #region GetAssemblies

        /// <summary>
        /// Returns an array of assemblies.
        /// </summary>
        /// <returns>
        /// An array of assemblies.
        /// </returns>
        public static System.Reflection.Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        #endregion

        #region GetLogicalChildren

        /// <summary>
        /// Returns the logical tree children of the current instance.
        /// </summary>
        /// <param name="node">The current instance.</param>
        /// <returns>An <see cref="IList"/> containing the children.</returns>
        public static IList GetLogicalChildren(this IUIElement node)
        {
            // The cast throws InvalidCastException if the element does not also implement
            // ILogicalTreeNode.
            return ((ILogicalTreeNode)node).Children;
        }

        #endregion

        #region GetRenderingScaleFactor

        /// <summary>
        /// Gets the rendering scale factor for the specified <see cref="Graphics"/> instance.
        /// </summary>
        /// <param name="graphics">The <see cref="Graphics"/> instance that is used to set the device context for the control builder.</param>
        /// <returns>A rendering scale factor for the specified <see cref="Graphics"/> instance.</returns>
        public static float GetRenderingScaleFactor(this Graphics graphics)
        {
            // DpiX is a float, so the division keeps fractions. For example, 96 DPI gives 1.0 and
            // 144 DPI gives 1.5.
            return graphics.DpiX / 96;
        }

        #endregion

        #region GetTopLevelControl

        /// <summary>
        /// Returns the current top-level control.
        /// </summary>
        /// <returns>The current top-level <see cref="Control"/>.</returns>
        public static Control GetTopLevelControl()
        {
            return WindowHelper.GetTopLevelControl();
        }

        #endregion

        #region ToRectangle

        /// <summary>
        /// Converts the specified <see cref="Rectangle"/> to a <see cref="Rectangle"/>.
        /// </summary>
        /// <param name="value">The <see cref="Rectangle"/> instance to convert.</param>
        /// <returns>The converted <see cref="Rectangle"/>.</returns>
        public static Rectangle ToRectangle(this Rectangle value)
        {
            return value;
        }

        #endregion

        #region GetVisible

        /// <summary>
        /// Returns a value indicating whether the specified <see cref="IUIElement"/> is visible.
        /// </summary>
        /// <param name="element">The instance.</param>
        /// <returns>
        /// <see langword="true"/> if the specified <see cref="IUIElement"/> is visible; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool GetVisible(this IUIElement element)
        {
            // Any value other than Visible counts as not visible.
            return (element.Visibility == Visibility.Visible);
        }

        #endregion

        #region GetType

        /// <summary>
        /// Gets the <see cref="Type"/> object with the specified name.
        /// </summary>
        /// <param name="typeName">The assembly-qualified name of the type to get. See <see cref="Type.AssemblyQualifiedName"/>.</param>
        /// <returns>A <see cref="Type"/> object with the specified name, if the type is found; otherwise, <see langword="null"/>.</returns>
        /// <remarks>
        /// <para>This method looks for the type in the first loaded assembly whose full name starts with the assembly name given in <paramref name="typeName"/>.</para>
        /// <para>If <paramref name="typeName"/> does not specify an assembly, <see langword="null"/> is returned.</para>
        /// <para>If no loaded assembly matches, the framework lookup is used, ignoring case.</para>
        /// </remarks>
        public static Type GetType(string typeName)
        {
			// typeName must not be null. The first comma splits the type name from the assembly
			// part, so a type name containing a comma, such as a generic argument list, splits
			// early.
			int index = typeName.IndexOf(',');
			if (index == -1)
				return null;

			// For "Foo.Bar, MyAsm", name is "Foo.Bar" and the assembly part is "MyAsm".
			string name = typeName.Substring(0, index).Trim();

			// Find the assembly name that was specified
			string assemblyName = typeName.Substring(index + 1).Trim();

			// Match on the simple assembly name when no version or public key information is passed
			if (assemblyName.IndexOf(',') == -1)
				assemblyName += ", Version=";

			// Walk through each assembly in the current application domain
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				// Find the type
				if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
					return assembly.GetType(name, false, true);
			}

			// This is reached only when no loaded assembly's full name matched. A matching
			// assembly that lacks the type returns null above and never gets here.
			return Type.GetType(typeName, false, true);
		}

		#endregion

		#region IsSamePoint(Point, Point, DateTime, DateTime, Boolean)

		/// <summary>
		/// Indicates whether the points are considered the same within the double-click time and rectangle.
		/// </summary>
		/// <param name="firstPoint">The first <see cref="Point"/>.</param>
		/// <param name="secondPoint">The second <see cref="Point"/>.</param>
		/// <param name="firstTime">The first time.</param>
		/// <param name="secondTime">The second time.</param>
		/// <param name="expandByDoubleClickSize">If <see langword="true"/>, uses a larger rectangle around the first point.</param>
		/// <returns><see langword="true"/> if the two points are considered the same, within the double-click time and rectangle; otherwise, <see langword="false"/>.</returns>
		public static bool IsSamePoint(Point firstPoint, Point secondPoint, DateTime firstTime, DateTime secondTime, bool expandByDoubleClickSize)
		{
			// This is the half-size of the square around the first point: 3 pixels normally, 10
			// when expanded.
			int width = (expandByDoubleClickSize ? 10 : 3);

			// The check passes when the gap is at most the system double-click time. A negative
			// gap, with the second time earlier than the first, also passes.
			if (secondTime.Subtract(firstTime).TotalMilliseconds <= DoubleClickTime)
				return new Rectangle(firstPoint.X - width, firstPoint.Y - width, 2 * width, 2 * width).Contains(secondPoint);

			return false;
		}

		#endregion

		#region HasExceededDragDistance(Point, Point, Boolean)

		/// <summary>
		/// Determines if the point has moved far enough from the start drag point, using a multiplier based on whether horizontal or vertical drag.
		/// </summary>
		/// <param name="startDragPoint">The start drag point.</param>
		/// <param name="point">The point.</param>
		/// <param name="horizontalDrag">If <see langword="true"/>, indicates this is a horizontal drag.</param>
		/// <returns><see langword="true"/> if the horizontal or vertical distance between the two points reaches the drag distance; otherwise, <see langword="false"/>.</returns>
		public static bool HasExceededDragDistance(Point startDragPoint, Point point, bool horizontalDrag)
		{
			// The same threshold applies to both axes, and movement on either axis alone is
			// enough.
			int multiplier;
			double widthFactor = 6;

			// A horizontal drag needs 4 × 6 = 24 pixels. Any other drag needs 6.
			if (horizontalDrag)
				multiplier = 4;
			else
				multiplier = 1;

			// The comparison is inclusive, so moving exactly the threshold counts as exceeded.
			if (Math.Abs(point.X - startDragPoint.X) >= multiplier * widthFactor)
				return true;

			return (Math.Abs(point.Y - startDragPoint.Y) >= multiplier * widthFactor);
		}

		#endregion

		#region IsLowSurrogate

		/// <summary>
		/// Indicates whether the specified <see cref="Char"/> is a low surrogate.
		/// </summary>
		/// <param name="value">The value to evaluate.</param>
		/// <returns>
		/// <see langword="true"/> if the specified <see cref="Char"/> is a low surrogate; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool IsLowSurrogate(char value)
		{
			return char.IsLowSurrogate(value);
		}

		#endregion

		#region IsSelfOrAncestorFocused

		/// <summary>
		/// Gets the value that indicates whether the control or any of its child controls are focused.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> instance to examine.</param>
		/// <exception cref="ArgumentNullException"><paramref name="control"/> is <see langword="null"/>.</exception>
		/// <returns><see langword="true"/> if <paramref name="control"/> or one if its controls has focused; otherwise, <see langword="false"/>.</returns>
		/// <seealso cref="Control.Focused"/>
		/// <seealso cref="Control.ContainsFocus"/>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "[Manually verified] This method does handle a null argument.")]
		public static bool IsSelfOrAncestorFocused(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			// ContainsFocus is also true when the control itself has focus.
			return control.ContainsFocus;
		}

		#endregion

		#region IsSelectionBarFocused(IEditorView)

		/// <summary>
		/// Returns a value indicating whether the specified <see cref="IEditorView"/> is focused, which is when its editor is focused and the view is active.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to examine.</param>
		/// <exception cref="ArgumentNullException"><paramref name="view"/> is <see langword="null"/>.</exception>
		/// <returns><see langword="true"/> if the specified <see cref="IEditorView"/> is focused; otherwise, <see langword="false"/>.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
		public static bool IsSelectionBarFocused(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));

			// This uses Focused, not ContainsFocus, so focus on a child control of the editor
			// yields false.
			return (view.SyntaxEditor.Focused ? view.IsActive : false);
		}

		#endregion

		#region IsMatch(KeyEventArgs, KeyGesture)

		/// <summary>
		/// Returns a value indicating whether the specified <see cref="KeyEventArgs"/> matches the specified <see cref="KeyGesture"/>.
		/// </summary>
		/// <param name="keyEventArgs">The <see cref="KeyEventArgs"/> instance to compare.</param>
		/// <param name="gesture">The <see cref="KeyGesture"/> match.</param>
		/// <returns><see langword="true"/> if the specified <see cref="KeyEventArgs"/> matches the specified <see cref="KeyGesture"/>; otherwise, <see langword="false"/>.</returns>
		public static bool IsMatch(KeyEventArgs keyEventArgs, KeyGesture gesture)
		{
			// A null event or a null gesture never matches; the method returns false rather than
			// throwing.
			if ((keyEventArgs != null) && (gesture != null))
			{
				// The modifiers compared here are the live keyboard state from ModifierKeys, not
				// the modifiers recorded in keyEventArgs.
				if (gesture.Modifiers == ModifierKeys)
					return (gesture.Key == keyEventArgs.KeyCode);
			}

			return false;
		}

		#endregion

		#region DoubleClickTime

		/// <summary>
		/// Gets the system double-click time, which is the time in milliseconds that is allowed between mouse clicks in a double-click.
		/// </summary>
		private static int DoubleClickTime { get { return SystemInformation.DoubleClickTime; } }

		#endregion

		#region MouseHoverTime

		/// <summary>
		/// Gets the mouse hover time in milliseconds, which is at least 300.
		/// </summary>
		/// <value>An <see cref="Int32"/> value containing the current mouse hover time.</value>
		public static int MouseHoverTime
		{
			// A shorter system setting is raised to 300 ms, while longer settings are used as they
			// are.
			get { return Math.Max(300, SystemInformation.MouseHoverTime); }
		}

		#endregion

		#region SetIsVisible

		/// <summary>
		/// Sets the <see cref="IUIElement.Visibility"/> property for the current value.
		/// </summary>
		/// <param name="element">The current instance.</param>
		/// <param name="isVisible">If <see langword="true"/>, sets the visibility to <see cref="Visibility.Visible"/>; otherwise sets the to <see cref="Visibility.Collapsed"/>.</param>
		public static void SetIsVisible(this IUIElement element, bool isVisible)
		{
			// Hiding uses Collapsed, never Hidden.
			element.Visibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);
			// A layout re-measure is requested only when showing the element.
			if (isVisible)
				element.InvalidateMeasure();
		}

		#endregion

		#region TransformToAncestor(IUIElement, IUIElement)

		/// <summary>
		/// Given a child element, returns a <see cref="GeneralTransform"/> that can transform points from that element's coordinate space to the coordinate space of a specified parent element.
		/// </summary>
		/// <param name="childElement">The child element.</param>
		/// <param name="parentElement">
		/// The parent element that is to be the target coordinate space in the operation. This element must be an ancestor of the child element, or the method fails.
		/// If the value is <see langword="null"/>, the target coordinate space is the root element coordinate space.
		/// </param>
		/// <returns>The <see cref="GeneralTransform"/>.</returns>
		public static GeneralTransform TransformToAncestor(IUIElement childElement, IUIElement parentElement)
		{
			// A null parentElement is passed through and means the root coordinate space.
			if (childElement != null)
				return childElement.TransformToAncestor(parentElement);

			// A null child gives a transform built from Point.Empty instead of throwing.
			return new GeneralTransform(Point.Empty);
		}

		#endregion

		#region TransformToDescendant(IUIElement, IUIElement)

		/// <summary>
		/// Given a parent element, returns a <see cref="GeneralTransform"/> that can transform points from that element's coordinate space to the coordinate space of a specified child element.
		/// </summary>
		/// <param name="parentElement">The parent element.</param>
		/// <param name="childElement">
		/// The child element that is to be the target coordinate space in the operation.
		/// If the value is <see langword="null"/>, the target coordinate space is the current element's coordinate space.
		/// </param>
		/// <returns>The <see cref="GeneralTransform"/>.</returns>
		public static GeneralTransform TransformToDescendant(IUIElement parentElement, IUIElement childElement)
		{
			// A null childElement is passed through unchanged.
			if (parentElement != null)
				return parentElement.TransformToDescendant(childElement);

			// A null parent gives a transform built from Point.Empty instead of throwing.
			return new GeneralTransform(Point.Empty);
		}

		#endregion

		#region ModifierKeys

		/// <summary>
		/// Gets the current <see cref="ModifierKeys"/>.
		/// </summary>
		public static ModifierKeys ModifierKeys { get { return CommandLinkCollection.GetCurrentModifierKeys(); } }

		#endregion

		#endregion
	}
}
