/*
 * Static helpers that connect editor code to WinForms: running a delegate on a control's UI
 * thread, focus and keyboard-gesture checks, resolving a type from a "TypeName, AssemblyName"
 * string, mouse double-click and drag thresholds, and visibility and transform helpers for
 * IUIElement. Several are extension methods. The class keeps no state of its own; system settings
 * such as double-click and hover time are read again on every call.
 */
namespace QuaneniaSoftware.Internal
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using QuaneniaSoftware.Text;
    using QuaneniaSoftware.UI.WinForms.Controls;
    using QuaneniaSoftware.UI.WinForms.Controls.Commands;
    using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
    using QuaneniaSoftware.UI.WinForms.Input;

    internal static class PlatformHelper
    {

        private static int MultiClickTime
        {
            get
            {
                return SystemInformation.DoubleClickTime;
            }
        }

        public static void InvokeIfHandleCreated<T>(Control control, Action<T> method, T state)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            // With no window handle, BeginInvoke has no message queue to post to, so the delegate
            // runs at once on the caller's thread; otherwise it is queued and this method returns
            // before it runs.
            if (!control.IsHandleCreated)
            {
                method(state);
                return;
            }

            control.BeginInvoke(method, new object[] { state });
        }

        public static void InvokeIfRequired<T>(System.Windows.Forms.Control control, Action<T> method, T state)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            // On the UI thread the delegate runs inline; from another thread it is queued with
            // BeginInvoke and the caller does not wait for it.
            if (!control.InvokeRequired)
            {
                method(state);
                return;
            }

            control.BeginInvoke(method, new object[] { state });
        }

        public static Assembly[] GetLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public static IList GetLogicalChildren(this IUIElement container)
        {
            // The cast throws InvalidCastException if the element does not implement
            // ILogicalTreeNode.
            return ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)container).Children;
        }

        public static float GetScaleFactor(this Graphics graphics)
        {
            // 96 DPI maps to a factor of 1, so 144 DPI gives 1.5; DpiX is a float, so the division
            // is not truncated.
            return graphics.DpiX / 96;
        }

        public static Control GetStaticFocusedControl()
        {
            return Form.ActiveForm?.ActiveControl;
        }

        public static Rectangle GetScaledBounds(this Rectangle rect)
        {
            // Returns the rectangle as given, with no scaling applied.
            return rect;
        }

        public static bool IsVisible(this IUIElement element)
        {
            return element.Visibility == Visibility.Visible;
        }

        public static Type ResolveType(string typeName)
        {
            // A name without a comma returns null here, so a bare type name is never searched for.
            int idx = typeName.IndexOf(',');
            if (idx == -1)
            {
                return null;
            }

            //Supports the form "TypeName, AssemblyName"
            string actualTypeName = typeName.Substring(0, idx).Trim();
            string friendlyName = typeName.Substring(idx + 1).Trim();
            // The trailing comma makes "MyAsm" match the full name "MyAsm, Version=..." but not
            // "MyAsmExtra, ...". A friendly name that already holds a comma is used as a prefix
            // unchanged.
            if (friendlyName.IndexOf(',') == -1) friendlyName += ",";

            //Find matching assembly
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int index = 0; index < assemblies.Length; index++)
            {
                Assembly assembly = assemblies[index];
                if (assembly.FullName.StartsWith(friendlyName, StringComparison.OrdinalIgnoreCase))
                {
                    // The first assembly whose name matches wins. If it lacks the type, null comes
                    // back, case-insensitively and without throwing, and Type.GetType is not
                    // tried.
                    return assembly.GetType(actualTypeName, false, true);
                }
            }

            // Reached only when no loaded assembly matches. The type is looked up ignoring case,
            // and null is returned instead of an exception.
            return Type.GetType(typeName, false, true);
        }

        public static bool WithinSystemDoubleClickTime(Point anchorPoint, Point mouseLocation, DateTime anchorTime, DateTime mouseTime, bool isGreaterDpi)
        {
            // Half-width of the square around the anchor. At anchor (100,100) with the value 3,
            // the rectangle spans x 97 to 103, and Contains excludes the right edge, so x 97..102
            // passes and 103 does not.
            int allowedDistX = isGreaterDpi ? 10 : 3;
            if (mouseTime.Subtract(anchorTime).TotalMilliseconds <= MultiClickTime)
            {
                return new Rectangle(anchorPoint.X - allowedDistX, anchorPoint.Y - allowedDistX, 2 * allowedDistX, 2 * allowedDistX).Contains(mouseLocation);
            }
            
            return false;
        }

        public static bool IsMouseOutsideDragBounds(Point anchorPoint, Point mouseLocation, bool isGreaterDpi)
        {
            // The threshold is 6 pixels, or 24 when isGreaterDpi is set. Reaching it on either
            // axis counts, so dx=6, dy=0 returns true at normal DPI.
            double minimumDragDistance = 6d;
            int scale = isGreaterDpi ? 4 : 1;

            //Mouse has exceeded drag bounds if it exceeds either width or height of bounding box around original mouse down location
            return (Math.Abs(mouseLocation.X - anchorPoint.X) >= scale * minimumDragDistance
                || Math.Abs(mouseLocation.Y - anchorPoint.Y) >= scale * minimumDragDistance);
        }

        public static bool IsLowSurrogate(char ch)
        {
            return Char.IsLowSurrogate(ch);
        }

        /// <summary>
        /// Returns true if the control or one of its children has the input focus.
        /// </summary>
        public static bool IsInputFocused(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            return control.ContainsFocus;
        }

        public static bool IsKeyboardFocused(IEditorView view)
        {
            if(view == null)
            {
                throw new ArgumentNullException("view");
            }

            return view.SyntaxEditor.Focused && view.IsActive;
        }

        public static bool Matches(KeyEventArgs eventArgs, KeyGesture gesture)
        {
            if (eventArgs != null && gesture != null)
            {
                // Modifiers come from the keys held now, read through CommandLinkCollection, not
                // from eventArgs.Modifiers.
                if (gesture.Modifiers == PlatformHelper.CurrentModifierKeys)
                {
                    return  gesture.Key == eventArgs.KeyCode;
                }
            }

            return false;
        }

        public static ModifierKeys CurrentModifierKeys
        {
            get
            {
                return CommandLinkCollection.GetCurrentModifierKeys();
            }
        }

        public static int HoverTime
        {
            get
            {
                // The hover delay never drops below 300 ms, even if the system setting is lower.
                return Math.Max(300, SystemInformation.MouseHoverTime);
            }
        }

        public static void SetVisibility(this IUIElement element, bool visible)
        {
            element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            // Measure is invalidated only when the element becomes visible; collapsing it just
            // changes Visibility.
            if (visible == true)
            {
                element.InvalidateMeasure();
            }
        }

        public static GeneralTransform TransformToVisual(IUIElement source, IUIElement visual)
        {
            // A null source gives a transform built from a default Point instead of throwing;
            // otherwise the element's TransformToAncestor is used.
            return source == null ? new GeneralTransform(new Point()) : source.TransformToAncestor(visual);
        }

        public static GeneralTransform TransformToSource(IUIElement source, IUIElement visual)
        {
            return source == null ? new GeneralTransform(new Point()) : source.TransformToDescendant(visual);
        }

    }
}
