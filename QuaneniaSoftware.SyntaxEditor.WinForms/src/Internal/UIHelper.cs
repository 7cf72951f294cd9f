/*
 * Gathers static WinForms helpers for the editor. It runs callbacks on a control's UI thread and
 * resolves types from assembly-qualified names. It also decides double clicks and drag starts from
 * system timing and pixel tolerances, and adds small IUIElement extensions for visibility,
 * children and transforms. Argument checks throw ArgumentNullException using parameter names
 * fetched from EncodedStrings.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace QuaneniaSoftware.Internal
{
    internal static partial class UIHelper
    {
        private static int GetDoubleClickTime()
        {
            return SystemInformation.DoubleClickTime;
        }

        /// <summary>
        /// BeginInvoke needs a window handle, so without one the action runs synchronously on the
        /// caller's thread. With a handle it is always queued and not awaited, even when the caller
        /// is already on the control's thread.
        /// </summary>
        public static void BeginInvokeIfHandleCreated<T>(Control control, Action<T> action, T argument)
        {
            if (control == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(35736));
            }
            if (action == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(35754));
            }
            if (!control.IsHandleCreated)
            {
                action(argument);
                return;
            }
            control.BeginInvoke(action, new object[] { argument });
        }

        /// <summary>
        /// Unlike BeginInvokeIfHandleCreated, this tests InvokeRequired, so a caller on the owning
        /// thread runs the action at once. Only calls from another thread are queued.
        /// </summary>
        public static void BeginInvokeIfRequired<T>(Control control, Action<T> action, T argument)
        {
            if (control == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(35736));
            }
            if (action == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(35754));
            }
            if (!control.InvokeRequired)
            {
                action(argument);
                return;
            }
            control.BeginInvoke(action, new object[] { argument });
        }

        public static Assembly[] GetLoadedAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public static IList GetChildren(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element)
        {
            return ((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)element).Children;
        }

        /// <summary>
        /// Divides by 96, the DPI of 100% scaling, so 144 DPI gives 1.5.
        /// </summary>
        public static float GetDpiScale(this Graphics graphics)
        {
            return graphics.DpiX/ 96f;
        }

        public static Control GetCurrentControl()
        {
            return UYL.kDF();
        }

        public static System.Drawing.Rectangle ToDrawingRectangle(this Rectangle rectangle)
        {
            return rectangle;
        }

        public static bool IsVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element)
        {
            return element.Visibility == QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible;
        }

        /// <summary>
        /// Splits at the first comma into a type name and an assembly name; text with no comma
        /// returns null without any search. An assembly part with no comma of its own gets a suffix
        /// from EncodedStrings appended before matching.
        /// </summary>
        public static Type ResolveType(string qualifiedTypeName)
        {
            int separatorIndex = qualifiedTypeName.IndexOf(',');
            if (separatorIndex == -1)
            {
                return null;
            }
            string typeName = qualifiedTypeName.Substring(0, separatorIndex).Trim();
            string assemblyName = qualifiedTypeName.Substring(separatorIndex + 1).Trim();
            if (assemblyName.IndexOf(',') == -1)
            {
                assemblyName += EncodedStrings.Get(750);
            }
            // The first loaded assembly whose full name starts with that text, ignoring case,
            // decides the result. If it lacks the type, null is returned without trying later
            // assemblies or Type.GetType.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly.GetType(typeName, false, true);
                }
            }
            // Reached only when no loaded assembly matched; with throwOnError false, a type that
            // is not found yields null.
            return Type.GetType(qualifiedTypeName, false, true);
        }

        public static bool IsDoubleClick(System.Drawing.Point firstLocation, System.Drawing.Point secondLocation, DateTime firstTime, DateTime secondTime, bool useLargeTolerance)
        {
            // The box starts tolerance pixels left of and above the first click and is 2*tolerance
            // wide, and Contains excludes the right and bottom edges. With tolerance 3 around
            // (100,100), X from 97 to 102 counts but 103 does not. The time limit is the system
            // double-click time, inclusive.
            int tolerance = (useLargeTolerance ? 10 : 3);
            return secondTime.Subtract(firstTime).TotalMilliseconds <= (double)UIHelper.GetDoubleClickTime() && new Rectangle(firstLocation.X - tolerance, firstLocation.Y - tolerance, 2 * tolerance, 2 * tolerance).Contains(secondLocation);
        }

        public static bool IsDragThresholdExceeded(System.Drawing.Point origin, System.Drawing.Point location, bool useLargeThreshold)
        {
            // Each axis is tested on its own against 6 pixels, or 24 with the large threshold, so
            // moving 5 right and 5 down is not a drag.
            double minimumDistance = 6.0;
            int multiplier = (useLargeThreshold?4:1);
            return Math.Abs(location.X - origin.X) >= (double)multiplier * minimumDistance || Math.Abs(location.Y - origin.Y) >= (double)multiplier * minimumDistance;
        }

        public static bool IsLowSurrogate(char character)
        {
            
            return char.IsLowSurrogate(character);
        }

        public static bool ContainsFocus(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(32958));
            }
            return control.ContainsFocus;
        }

        public static bool IsActiveAndFocused(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IEditorView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(366));
            }
            // The cast throws if SyntaxEditor is not a Control. Both keyboard focus on the editor
            // and the view's IsActive flag are required.
            return ((Control)view.SyntaxEditor).Focused && view.IsActive;
        }

        public static bool MatchesKeyGesture(KeyEventArgs keyEventArgs, QuaneniaSoftware.UI.WinForms.Input.KeyGesture gesture)
        {
            // Compares the modifiers held right now, not keyEventArgs.Modifiers; a null argument
            // gives false rather than throwing.
            return keyEventArgs != null && gesture != null && UIHelper.GetCurrentModifierKeys() == gesture.Modifiers && gesture.Key == keyEventArgs.KeyCode;
        }

        public static QuaneniaSoftware.UI.WinForms.Input.ModifierKeys GetCurrentModifierKeys()
        {
            return QuaneniaSoftware.UI.WinForms.Controls.Commands.CommandLinkCollection.GetCurrentModifierKeys();
        }

        public static int GetMouseHoverTime()
        {
            // Floors the system hover time at 300 ms, so a system value of 100 yields 300.
            return Math.Max(300, SystemInformation.MouseHoverTime);
        }

        public static void SetVisible(this QuaneniaSoftware.UI.WinForms.Controls.IUIElement element, bool visible)
        {
            // Hiding uses Collapsed, and only showing calls InvalidateMeasure so the element is
            // measured again.
            element.Visibility = (visible ? QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible : QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed);
            if (visible)
            {
                element.InvalidateMeasure();
            }
        }

        /// <summary>
        /// A null element yields a transform built from the default point instead of throwing; the
        /// ancestor itself is not checked.
        /// </summary>
        public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform GetTransformToAncestor(QuaneniaSoftware.UI.WinForms.Controls.IUIElement element, QuaneniaSoftware.UI.WinForms.Controls.IUIElement ancestor)
        {
            if (element != null)
            {
                return element.TransformToAncestor(ancestor);
            }
            return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(default(Point));
        }

        public static QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform GetTransformToDescendant(QuaneniaSoftware.UI.WinForms.Controls.IUIElement element, QuaneniaSoftware.UI.WinForms.Controls.IUIElement descendant)
        {
            if (element != null)
            {
                return element.TransformToDescendant(descendant);
            }
            return new QuaneniaSoftware.UI.WinForms.Controls.GeneralTransform(default(Point));
        }

        internal static bool IsUninitialized()
        {
            return Kwn == null;
        }
    }
}
