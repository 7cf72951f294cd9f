using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Provides utility methods for controls.
    /// </summary>
    internal static class ControlHelper
    {
        /// <summary>Executes a delegate for the specified <see cref="Control"/>.</summary>
        /// <param name="control">The <see cref="Control"/> whose thread should be used.</param>
        /// <param name="codeToExecute">The delegate to execute.</param>
        /// <param name="arg">The argument to pass to the delegate.</param>
        /// <exception cref="ArgumentNullException"><i>control</i> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><i>codeToExecute</i> is <see langword="null"/>.</exception>
        public static void BeginInvokeIfHandleCreated<T>(Control control, Action<T> codeToExecute, T arg)
        {
            // Verify control
            if (control == null) throw new ArgumentNullException(nameof(control));

            // Verify code
            if (codeToExecute == null) throw new ArgumentNullException(nameof(codeToExecute));

            // If the control has no window handle yet, just invoke it in-place
            if (!control.IsHandleCreated)
                codeToExecute(arg);

            else
                control.BeginInvoke(codeToExecute, new object[] { arg });
        }

        /// <summary>Executes a delegate for the specified <see cref="Control"/>.</summary>
        /// <param name="control">The <see cref="Control"/> whose thread should be used.</param>
        /// <param name="codeToExecute">The delegate to execute.</param>
        /// <param name="arg">The argument to pass to the delegate.</param>
        /// <exception cref="ArgumentNullException"><i>control</i> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentNullException"><i>codeToExecute</i> is <see langword="null"/>.</exception>
        public static void BeginInvokeIfRequired<T>(Control control, Action<T> codeToExecute, T arg)
        {
            // Verify control
            if (control == null) throw new ArgumentNullException(nameof(control));

            // Verify code
            if (codeToExecute == null) throw new ArgumentNullException(nameof(codeToExecute));

            // If no invocation is required, just invoke it now
            if (!control.InvokeRequired)
                codeToExecute(arg);
            else
                control.BeginInvoke(codeToExecute, new object[] { arg });
        }

        /// <summary>Returns the app domain's assemblies.</summary>
        /// <returns>An <see cref="Array"/> containing the <see cref="Assembly">assemblies</see> for the app domain.</returns>
        public static Assembly[] GetLoadedAssemblies()
        {
            // This returns assemblies already loaded into the current domain; it does not load
            // any.
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        /// <summary>Gets an <see cref="IList"/> containing the children <see cref="IUIElement">elements</see>.</summary>
        /// <param name="element">An <see cref="IUIElement"/> from which to retrieve <see cref="ILogicalTreeNode.Children">children</see>.</param>
        /// <returns>An <see cref="IList"/> containing the children <see cref="IUIElement">elements</see>.</returns>
        public static IList GetChildren(this IUIElement element)
        {
            // The cast throws InvalidCastException if the element does not implement
            // ILogicalTreeNode.
            return ((ILogicalTreeNode)element).Children;
        }

        /// <summary>
        /// Returns the DPI scale factor relative to 96 DPI for the given graphics context.
        /// </summary>
        /// <param name="graphics">A <see cref="Graphics"/> instance to retrieve the scale factor for.</param>
        /// <returns>The DPI scale factor.</returns>
        public static float GetDpiScale(this Graphics graphics)
        {
            // The factor is relative to 96 DPI; for example a DpiX of 144 gives 1.5.
            return graphics.DpiX / 96.0F;
        }

        /// <summary>
        /// Retrieves the input focus.
        /// </summary>
        /// <returns>A <see cref="Control"/> object that represents the control currently with input focus.</returns>
        public static Control GetFocusedControl()
        {
            // The active form's innermost active control holds the focus; its containers are passed through.
            Control control = Form.ActiveForm;
            while (control is ContainerControl container && container.ActiveControl != null)
                control = container.ActiveControl;
            return control != null && control.Focused ? control : control?.ContainsFocus == true ? control : null;
        }

        /// <summary>
        /// Returns the specified <see cref="Rectangle"/> as is.
        /// </summary>
        /// <param name="rectangle">The <see cref="Rectangle"/> to return.</param>
        /// <returns>The same <see cref="Rectangle"/>.</returns>
        public static Rectangle ToRectangle(this Rectangle rectangle)
        {
            // The rectangle is returned unchanged, so callers can treat it as a conversion point.
            return rectangle;
        }

        /// <summary>
        /// Returns whether the element is visible.
        /// </summary>
        /// <param name="element">The element to determine visibility for.</param>
        /// <returns>
        /// 	<see langword="true"/> if the element is visible; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsVisible(this IUIElement element)
        {
            // Only Visible counts as visible; both other non-visible states return false.
            return element.Visibility == Visibility.Visible;
        }

        /// <summary>
        /// Returns the type that represents the type specified.
        /// </summary>
        /// <param name="typeName">The type name with optional assembly qualification.</param>
        /// <returns>A <see cref="Type"/> object representing the type, or <see langword="null"/> if it is not found.</returns>
        public static Type ResolveType(string typeName)
        {
            // First, check for loaded assembly
            int commaIndex = typeName.IndexOf(',');
            // The text after the first comma is taken as the assembly name; a null typeName throws
            // here.
            if (commaIndex != -1)
            {
                // Any generic or nested syntax before the first comma is kept as part of the type
                // name.
                string typePart = typeName.Substring(0, commaIndex).Trim();
                string assemblyPart = typeName.Substring(commaIndex + 1).Trim();
                // A bare assembly name gains ", " so "Asm" matches "Asm, Version=..." but not
                // "AsmExtra, ...".
                if (assemblyPart.IndexOf(',') == -1)
                    assemblyPart += ", ";
                // The first loaded assembly whose full name has this prefix decides the result;
                // its lookup may return null without falling back to Type.GetType.
                foreach (var loadedAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // The assembly prefix test and the later type lookups ignore case.
                    if (loadedAssembly.FullName.StartsWith(assemblyPart, StringComparison.OrdinalIgnoreCase))
                        return loadedAssembly.GetType(typePart, false, true);
                }
            }

            // Return type at default
            return Type.GetType(typeName, false, true);
        }

        /// <summary>
        /// Gets if the movement from one point to another is within the double-click distance threshold of Windows during the specified time stamps.
        /// </summary>
        /// <param name="p1">The first <see cref="Point"/> to test.</param>
        /// <param name="p2">The second <see cref="Point"/> to test.</param>
        /// <param name="time1">The first <see cref="DateTime"/> to test.</param>
        /// <param name="time2">The second <see cref="DateTime"/> to test.</param>
        /// <param name="fineMouseControl">Whether a fine mouse control is supported.</param>
        /// <returns>
        /// 	<see langword="true"/> if the movement is within the threshold; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsDoubleClick(Point p1, Point p2, DateTime time1, DateTime time2, bool fineMouseControl)
        {
            // Get the distance threshold
            int dist = fineMouseControl ? 10 : 3;
            // The square spans p1 plus or minus dist, but Contains excludes the right and bottom
            // edges; with dist 3 and p1 (10, 10), x may range from 7 to 12.
            Rectangle doubleClickDistanceRect = new Rectangle(p1.X - dist, p1.Y - dist, 2 * dist, 2 * dist);

            // Check whether the second point is within the movement threshold
            if (!doubleClickDistanceRect.Contains(p2))
                return false;

            // Check whether the time difference is within the double click timeframe
            TimeSpan diff = time2.Subtract(time1);
            // A negative difference, where time2 is earlier, also passes the time check.
            return (diff.TotalMilliseconds <= ControlHelper.DoubleClickTime);
        }

        /// <summary>
        /// Gets if the movement from one point to another reaches the drag distance threshold.
        /// </summary>
        /// <param name="p1">The first <see cref="Point"/> to test.</param>
        /// <param name="p2">The second <see cref="Point"/> to test.</param>
        /// <param name="useLargeThreshold">Whether the larger threshold should be used.</param>
        /// <returns>
        /// 	<see langword="true"/> if the movement reaches the threshold; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsDragThresholdExceeded(Point p1, Point p2, bool useLargeThreshold)
        {
            // Each axis is tested alone, so a diagonal move only counts once one axis reaches the
            // threshold.
            double threshold = 6.0;
            // The threshold is 6 pixels, or 24 pixels when the large threshold is used; reaching
            // it exactly counts as exceeded.
            int multiplier = useLargeThreshold ? 4 : 1;
            if (Math.Abs(p2.X - p1.X) >= multiplier * threshold)
                return true;
            return (Math.Abs(p2.Y - p1.Y) >= multiplier * threshold);
        }

        /// <summary>
        /// Returns whether the specified key event matches the key gesture.
        /// </summary>
        /// <param name="e">The <see cref="KeyEventArgs"/> associated with the key event.</param>
        /// <param name="keyGesture">The <see cref="KeyGesture"/> to test.</param>
        /// <returns><see langword="true"/> if the gesture was matched; otherwise, <see langword="false"/>.</returns>
        public static bool IsKeyGestureMatch(KeyEventArgs e, KeyGesture keyGesture)
        {
            // The modifiers are read from the current keyboard state, not from the event, and must
            // match exactly; null arguments give false.
            if ((e != null) && (keyGesture != null) && (keyGesture.Modifiers == ControlHelper.CurrentModifierKeys))
                return (keyGesture.Key == e.KeyCode);
            return false;
        }

        /// <summary>
        /// Gets the maximum time between clicks in milliseconds that Windows will recognize as a double-click.
        /// </summary>
        /// <value>The double click time in milliseconds.</value>
        private static int DoubleClickTime
        {
            // The system setting is read on each access, so changes in the user's settings take
            // effect at once.
            get { return SystemInformation.DoubleClickTime; }
        }

        /// <summary>
        /// Gets the mouse hover time value in milliseconds.
        /// </summary>
        /// <value>The mouse hover time value in milliseconds.</value>
        public static int MouseHoverTime
        {
            // A floor of 300 ms keeps hover from firing sooner even when the system value is
            // lower.
            get { return Math.Max(300, SystemInformation.MouseHoverTime); }
        }

        /// <summary>Gets the current modifier keys.</summary>
        /// <value>The current modifier keys.</value>
        public static ModifierKeys CurrentModifierKeys
        {
            // The state comes from the command infrastructure rather than Control.ModifierKeys.
            get { return CommandLinkCollection.GetCurrentModifierKeys(); }
        }

        /// <summary>
        /// Sets the visibility of an element and invalidates its measure when it becomes visible.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="isVisible">A value indicating whether the element should be visible.</param>
        public static void SetVisibility(this IUIElement element, bool isVisible)
        {
            // Set visibility
            element.Visibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);

            // Invalidate measure if visible
            if (isVisible)
                element.InvalidateMeasure();
        }

        /// <summary>
        /// Returns the transform of an element relative to its ancestor.
        /// </summary>
        /// <param name="element">An <see cref="IUIElement"/>.</param>
        /// <param name="ancestor">The ancestor to which the element should be transformed to.</param>
        /// <returns>The <see cref="GeneralTransform"/> of the element.</returns>
        public static GeneralTransform GetTransformToAncestor(IUIElement element, IUIElement ancestor)
        {
            // A null element yields a transform at the origin rather than throwing.
            if (element == null)
                return new GeneralTransform(new Point());

            return element.TransformToAncestor(ancestor);
        }

        /// <summary>
        /// Returns the transform of an element relative to its descendent.
        /// </summary>
        /// <param name="element">An <see cref="IUIElement"/>.</param>
        /// <param name="descendent">The descendent to which the element should be transformed to.</param>
        /// <returns>The <see cref="GeneralTransform"/> of the element.</returns>
        public static GeneralTransform GetTransformToDescendant(IUIElement element, IUIElement descendent)
        {
            // As with the ancestor transform, a null element maps to the origin.
            if (element == null)
                return new GeneralTransform(new Point());

            return element.TransformToDescendant(descendent);
        }

        /// <summary>
        /// Returns a value indicating whether the specified character is the low surrogate component of a Unicode surrogate pair.
        /// </summary>
        /// <param name="c">The character to evaluate.</param>
        /// <returns>
        /// 	<see langword="true"/> if the character is the low surrogate component of a surrogate pair; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool IsLowSurrogate(char c)
        {
            // This returns true only for the low half of a pair; a lone low surrogate also returns
            // true.
            return char.IsLowSurrogate(c);
        }

        /// <summary>
        /// Gets a value indicating whether the control contains input focus.
        /// </summary>
        /// <param name="control">The <see cref="Control"/> instance to check.</param>
        /// <returns>
        /// 	<see langword="true"/> if the control contains input focus; otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><i>control</i> is <see langword="null"/>.</exception>
        public static bool ContainsFocus(Control control)
        {
            // ContainsFocus is also true when a child control has focus.
            if (control == null) throw new ArgumentNullException(nameof(control));
            return control.ContainsFocus;
        }

        /// <summary>
        /// Gets a value indicating whether the edit view is active and its editor has focus.
        /// </summary>
        /// <param name="editView">The <see cref="IEditorView"/> instance to check.</param>
        /// <returns>
        /// 	<see langword="true"/> if the edit view is active and its editor has focus; otherwise, <see langword="false"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><i>editView</i> is <see langword="null"/>.</exception>
        public static bool IsActiveAndFocused(IEditorView editView)
        {
            // The editor must have focus itself, not merely a child, and then the view must also
            // be the active one.
            if (editView == null) throw new ArgumentNullException(nameof(editView));
            var syntaxEditor = editView.SyntaxEditor;
            // A null SyntaxEditor on the view throws a NullReferenceException here.
            if (syntaxEditor.Focused)
                return editView.IsActive;
            return false;
        }
    }
}
