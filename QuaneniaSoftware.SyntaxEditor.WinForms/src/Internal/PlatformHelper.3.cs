namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Input;
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// Provides platform helper methods.
	/// </summary>
	internal static class PlatformHelper
	{
		/// <summary>
		/// Gets the maximum number of milliseconds between clicks of a double-click.
		/// </summary>
		private static int DoubleClickTime
		{
			get { return SystemInformation.DoubleClickTime; }
		}

		/// <summary>
		/// Invokes the specified action asynchronously if the control's handle is created; otherwise, invokes it directly.
		/// </summary>
		/// <typeparam name="TArg"></typeparam>
		/// <param name="control">The control that owns the UI thread.</param>
		/// <param name="action">The action to invoke.</param>
		/// <param name="arg">The argument to pass to the action.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="control"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="action"/> is <see langword="null"/>.</para>
		/// </exception>
		public static void BeginInvokeIfRequired<TArg>(System.Windows.Forms.Control control, Action<TArg> action, TArg arg)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (action == null)
				throw new ArgumentNullException("action");

			// Before the handle exists BeginInvoke cannot be used, so the action runs
			// synchronously on the calling thread.
			if (control.IsHandleCreated)
				control.BeginInvoke(action, new object[] { arg });
			else
				action(arg);
		}

		/// <summary>
		/// Invokes the specified action if the current thread is not the UI thread.
		/// </summary>
		/// <typeparam name="TArg"></typeparam>
		/// <param name="control">The control that owns the UI thread.</param>
		/// <param name="action">The action to invoke.</param>
		/// <param name="arg">The argument to pass to the action.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="control"/> is <see langword="null"/>.</para>
		/// <para>-or-</para>
		/// <para><paramref name="action"/> is <see langword="null"/>.</para>
		/// </exception>
		public static void InvokeIfRequired<TArg>(System.Windows.Forms.Control control, Action<TArg> action, TArg arg)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (action == null)
				throw new ArgumentNullException("action");

			// Even when marshaling is needed the call is asynchronous, so the caller does not wait
			// for the action to finish.
			if (control.InvokeRequired)
				control.BeginInvoke(action, new object[] { arg });
			else
				action(arg);
		}

		/// <summary>
		/// Returns all accesible assemblies in the current domain.
		/// </summary>
		/// <returns>All accesible assemblies in the current domain.</returns>
		public static Assembly[] GetAccessibleAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		/// <summary>
		/// Returns the children of the logical tree node.
		/// </summary>
		/// <param name="logicalTreeNode">The <see cref="ILogicalTreeNode"/> instance for which to return children.</param>
		/// <returns>A generic <see cref="System.Collections.IList"/> representing the children of the logical tree node.</returns>
		public static System.Collections.IList GetLogicalChildrenBase(this IUIElement logicalTreeNode)
		{
			return ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)logicalTreeNode).Children;
		}

		/// <summary>
		/// Returns the scale ratio of the DPI of a <see cref="Graphics"/> instance, compared to a standard 96 DPI.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/> instance being scaled.</param>
		/// <returns>The scale ratio.</returns>
		public static float ScaleTo96DpiTransformation(this System.Drawing.Graphics graphics)
		{
			// A device at 144 DPI gives a ratio of 1.5.
			return graphics.DpiX / 96f;
		}

		public static Control GetUIThreadControl()
		{
			return UIThreadControlProvider.GetControl();
		}

		/// <summary>
		/// Converts values in the specified rectangle to values that are valid to draw using the <see cref="Graphics"/> class.
		/// </summary>
		/// <param name="rect">The <see cref="Rectangle"/> instance being converted.</param>
		/// <returns>A <see cref="Rectangle"/> instance with corrected values.</returns>
		public static Rectangle ToCorrectedRectangle(this Rectangle rect)
		{
			// Returns the rectangle unchanged; callers pass drawing rectangles through here.
			return rect;
		}

		public static bool IsVisibleAsBool(this IUIElement element)
		{
			return (element.Visibility == Visibility.Visible);
		}

		/// <summary>
		/// Locates a <see cref="Type"/> based on a fully-qualified name.
		/// </summary>
		/// <param name="name">The fully-qualified type name.</param>
		/// <returns>The <see cref="Type"/>, or <see langword="null"/> if the name is not assembly-qualified.</returns>
		public static Type LocateType(string name)
		{
			// Extract the short name and the assembly name from the long name
			int fullyQualifiedTypeNameEnd = name.IndexOf(',');
			// A name with no comma has no assembly part, so the lookup gives null instead of
			// searching.
			if (fullyQualifiedTypeNameEnd == -1)
				return null;

			string shortName = name.Substring(0, fullyQualifiedTypeNameEnd).Trim();
			string assemblyName = name.Substring(fullyQualifiedTypeNameEnd + 1).Trim();
			// An assembly part with no comma in it gets "," appended before the prefix
			// match.
			if (assemblyName.IndexOf(',') == -1)
				assemblyName += ",";

			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (var i = 0; i < assemblies.Length; i++)
			{
				var assembly = assemblies[i];
				// The first loaded assembly whose full name begins with the assembly part is used,
				// without case sensitivity; its result is returned even when the type is not found
				// in it.
				if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
					return assembly.GetType(shortName, false, true);
			}

			// Reached only when no loaded assembly matched; uses the runtime's own resolution,
			// ignoring case.
			return Type.GetType(name, false, true);
		}

		/// <summary>
		/// Returns whether two points and associated <see cref="DateTime"/> values have crossed the mouse double-click threshold.
		/// </summary>
		/// <param name="firstPoint">The first point.</param>
		/// <param name="secondPoint">The second point.</param>
		/// <param name="firstTimestamp">The first timestamp.</param>
		/// <param name="secondTimestamp">The second timestamp.</param>
		/// <param name="isRightMouseButton">Whether the points are from a right mouse button press; otherwise, the left mouse button is assumed.</param>
		public static bool IsMouseDoubleClickThresholdCrossed(Point firstPoint, Point secondPoint, DateTime firstTimestamp, DateTime secondTimestamp, bool isRightMouseButton)
		{
			// The right button gets a wider tolerance box: 20 pixels square against 6 for other
			// buttons.
			int halfWidthHeight = isRightMouseButton ? 10 : 3;
			var difference = secondTimestamp.Subtract(firstTimestamp);
			// Both the time and the distance must be inside their limits. The box spans from the
			// first point minus the half size, and Rectangle.Contains excludes the right and
			// bottom edges.
			if (difference.TotalMilliseconds <= DoubleClickTime)
				return new Rectangle(firstPoint.X - halfWidthHeight, firstPoint.Y - halfWidthHeight, 2 * halfWidthHeight, 2 * halfWidthHeight).Contains(secondPoint);

			return false;
		}

		/// <summary>
		/// Returns whether two points have crossed the mouse drag initiation threshold.
		/// </summary>
		/// <param name="firstPoint">The first point.</param>
		/// <param name="secondPoint">The second point.</param>
		/// <param name="isLeftMouseButton">Whether the points are from a left mouse button press; otherwise, <see langword="false"/>.</param>
		public static bool IsMouseDragInitiationThresholdCrossed(Point firstPoint, Point secondPoint, bool isLeftMouseButton)
		{
			var sensitivity = 6d;

			int multiplier;
			if (isLeftMouseButton)
				multiplier = 4;
			else
				multiplier = 1;

			// The left button needs 24 pixels of movement on either axis; other buttons need 6.
			if (Math.Abs(secondPoint.X - firstPoint.X) >= multiplier * sensitivity)
				return true;

			if (Math.Abs(secondPoint.Y - firstPoint.Y) >= multiplier * sensitivity)
				return true;

			return false;
		}

		/// <summary>
		/// Determines whether the specified Unicode character is a low surrogate.
		/// </summary>
		/// <param name="c">A Unicode character.</param>
		/// <returns>
		/// <see langword="true"/> if the value of the <paramref name="c"/> parameter is a low surrogate character; otherwise, <see langword="false"/>.
		/// </returns>
		public static bool IsLowSurrogateCharacter(char c)
		{
			return char.IsLowSurrogate(c);
		}

		/// <summary>
		/// Returns a boolean value indicating whether the editor associated with the specified view has focus and the view is active.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> to check.</param>
		/// <returns><see langword="true"/> if the editor has focus and the view is active; otherwise, <see langword="false"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="view"/> is <see langword="null"/>.</exception>
		public static bool HasKeyboardFocus(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			// The editor control must hold focus itself; focus inside a child control does not
			// count here.
			if (((Control)view.SyntaxEditor).Focused)
				return view.IsActive;

			return false;
		}

		/// <summary>
		/// Returns a boolean value indicating whether the specified control contains keyboard focus.
		/// </summary>
		/// <param name="control">The <see cref="Control"/> to check.</param>
		/// <returns><see langword="true"/> if the control has keyboard focus; otherwise, <see langword="false"/>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="control"/> is <see langword="null"/>.</exception>
		public static bool HasKeyboardFocus(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			return control.ContainsFocus;
		}

		/// <summary>
		/// Returns whether the specified key event args matches a <see cref="KeyGesture"/> instance.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance to check.</param>
		/// <param name="keyGesture">The <see cref="KeyGesture"/> instance for which to check.</param>
		/// <returns><see langword="true"/> if the keys pressed matches the key gesture; otherwise, <see langword="false"/>.</returns>
		public static bool MatchesKeyGesture(KeyEventArgs e, KeyGesture keyGesture)
		{
			// Modifiers are read from the live keyboard state, not from the event args, so they
			// reflect the keys held at the time of the call.
			if ((e != null) && (keyGesture != null) && (keyGesture.Modifiers == CurrentModifierKeys))
				return (keyGesture.Key == e.KeyCode);

			return false;
		}

		/// <summary>
		/// Gets the modifier keys that are currently pressed.
		/// </summary>
		/// <value>The modifier keys that are currently pressed.</value>
		public static ModifierKeys CurrentModifierKeys
		{
			get { return QuaneniaSoftware.UI.WinForms.Controls.Commands.CommandLinkCollection.GetCurrentModifierKeys(); }
		}

		/// <summary>
		/// Returns the number of milliseconds that a cursor hovers over a point before a <see cref="Control.MouseHover"/> event fires.
		/// </summary>
		/// <value>The number of milliseconds that the cursor hovers over a point before a <see cref="Control.MouseHover"/> event fires.</value>
		public static int MouseHoverTime
		{
			// Never less than 300 milliseconds, even when the system hover time is shorter.
			get { return Math.Max(300, SystemInformation.MouseHoverTime); }
		}

		/// <summary>
		/// Sets the visibility of the element.
		/// </summary>
		/// <param name="element">The <see cref="IUIElement"/> instance to update.</param>
		/// <param name="visibility">Whether the element is visible.</param>
		public static void SetVisibility(this IUIElement element, bool visibility)
		{
			// Hiding collapses the element. Only showing it invalidates the measure, so that its
			// size is recomputed.
			element.Visibility = (visibility ? Visibility.Visible : Visibility.Collapsed);

			if (visibility)
				element.InvalidateMeasure();
		}

		/// <summary>
		/// Returns a transform from the <paramref name="source"/> element to the <paramref name="ancestor"/> element.
		/// </summary>
		/// <param name="source">The source element to which to apply the transform.</param>
		/// <param name="ancestor">The ancestor element to which transform to.</param>
		///	<returns>The transform from the source to ancestor.</returns>
		public static GeneralTransform GetTransformToAncestor(IUIElement source, IUIElement ancestor)
		{
			if (source != null)
				return source.TransformToAncestor(ancestor);
			// With no source, an identity-like transform built from a zero point is returned.
			return new GeneralTransform(new Point());
		}
	}
}
