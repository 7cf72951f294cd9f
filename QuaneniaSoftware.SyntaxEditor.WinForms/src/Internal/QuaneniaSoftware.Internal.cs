using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;
namespace QuaneniaSoftware.Internal
{
	internal static partial class UIHelper
	{
		private static int DoubleClickTime
		{
			get
			{
				return SystemInformation.DoubleClickTime;
			}
		}
		/// <summary>
		/// Attempts to invoke the specified <see cref="T:System.Action`1" /> delegate on the
		/// thread that owns this control's underlying window handle.
		/// </summary>
		/// <typeparam name="T">
		/// The type of the argument of the <see cref="T:System.Action`1" />.
		/// </typeparam>
		/// <param name="control">
		/// A reference to a <see cref="T:System.Windows.Forms.Control" />.
		/// </param>
		/// <param name="action">
		/// An amount of work to perform in the context of the specified control.
		/// </param>
		/// <param name="argument">
		/// The argument to pass to the specified delegate.
		/// </param>
		/// <remarks>
		/// If a window handle does not yet exist for this control, then the
		/// <paramref name="action" /> is executed directly; otherwise, it is
		/// invoked asynchronously.
		/// </remarks>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when the <paramref name="control" /> parameter is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when the <paramref name="action" /> parameter is <c>null</c>.
		/// </exception>
		public static void BeginInvokeIfHandleCreated<T>(Control control, Action<T> action, T argument)
		{
			// Casting to object forces a reference comparison, so any == overload on the control
			// type is bypassed.
			if ((object)control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// BeginInvoke needs a window handle. Before the handle exists, the action runs
			// synchronously on the calling thread instead, so callers must allow for either
			// timing.
			if (!control.IsHandleCreated)
			{
				action(argument);
			}
			else
			{
				// Once the handle exists, the action is always queued, even when the caller is
				// already on the UI thread. It then runs after this method returns.
				control.BeginInvoke(action, new object[1] { argument });
			}
		}
		/// <summary>
		/// Attempts to invoke the specified <see cref="T:System.Action`1" /> delegate on the
		/// thread that owns this control's underlying window handle.
		/// </summary>
		/// <typeparam name="T">
		/// The type of the argument of the <see cref="T:System.Action`1" />.
		/// </typeparam>
		/// <param name="control">
		/// A reference to a <see cref="T:System.Windows.Forms.Control" />.
		/// </param>
		/// <param name="action">
		/// An amount of work to perform in the context of the specified control.
		/// </param>
		/// <param name="argument">
		/// The argument to pass to the specified delegate.
		/// </param>
		/// <remarks>
		/// If <see cref="P:System.Windows.Forms.Control.InvokeRequired" /> is <c>false</c>, then the
		/// <paramref name="action" /> is executed directly; otherwise, it is
		/// invoked asynchronously.
		/// </remarks>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when the <paramref name="control" /> parameter is <c>null</c>.
		/// </exception>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown when the <paramref name="action" /> parameter is <c>null</c>.
		/// </exception>
		public static void BeginInvokeIfRequired<T>(Control control, Action<T> action, T argument)
		{
			if ((object)control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			// When no marshalling is needed, the action runs inline before this method returns.
			// Otherwise it is queued to the owning thread.
			if (!control.InvokeRequired)
			{
				action(argument);
			}
			else
			{
				control.BeginInvoke(action, new object[1] { argument });
			}
		}
		/// <summary>
		/// An enumeration of all loaded assemblies in the application domain, including dynamically-created assemblies.
		/// </summary>
		public static Assembly[] GetAssemblies()
		{
			// The array is a snapshot of the assemblies loaded at the moment of the call.
			return AppDomain.CurrentDomain.GetAssemblies();
		}
		/// <summary>
		/// Gets the children for a node.
		/// </summary>
		/// <returns>The children for the node.</returns>
		public static IList GetChildren(this IUIElement element)
		{
			// The element must also implement ILogicalTreeNode, or the cast throws
			// InvalidCastException.
			return ((ILogicalTreeNode)element).Children;
		}
		/// <summary>
		/// Gets the x-scale from the graphics.
		/// </summary>
		/// <returns>The x-scale from the graphics.</returns>
		public static float GetScaleX(this Graphics graphics)
		{
			// Only the horizontal component of the DPI scale is returned.
			return DpiHelper.GetDpiScale(graphics).Width;
		}
		public static Control GetCurrentControl()
		{
			return IAY.pnW();
		}
		/// <summary>
		/// Gets the rectangle.
		/// </summary>
		/// <param name="rect">The rectangle.</param>
		/// <returns>The rectangle.</returns>
		public static Rectangle GetRectangle(this Rectangle rect)
		{
			// The rectangle is a value type, so the caller receives a copy.
			return rect;
		}
		/// <summary>
		/// Gets whether the node's visibility is set to <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible" />.
		/// </summary>
		/// <value>
		/// <c>true</c> if the node's visibility is set to <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible" />; otherwise, <c>false</c>.
		/// </value>
		public static bool IsVisible(this IUIElement element)
		{
			// Only Visible counts as visible. Any other visibility value returns false.
			return element.Visibility == Visibility.Visible;
		}
		/// <summary>
		/// Converts a type name string to a valid type.
		/// </summary>
		/// <param name="value">The type name string.</param>
		/// <returns>
		///   <c>null</c> if the value cannot be converted to a type.
		/// </returns>
		public static Type ResolveType(string value)
		{
			// A null value throws here, because nothing guards the call. With no comma the input
			// is taken as not assembly-qualified, so null is returned without searching any
			// assembly.
			int commaIndex = value.IndexOf(',');
			if (commaIndex == -1)
			{
				return null;
			}
			// Only the first comma splits the input. For "Foo.Bar, MyLib, Version=1.0", typeName
			// is "Foo.Bar" and assemblyName is "MyLib, Version=1.0".
			string typeName = value.Substring(0, commaIndex).Trim();
			string assemblyName = value.Substring(commaIndex + 1).Trim();
			// A bare assembly name such as "MyLib" becomes "MyLib, *" before the prefix test
			// below. One that already carries a comma is left as written.
			if (assemblyName.IndexOf(',') == -1)
			{
				assemblyName += ", *";
			}
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			for (int index = 0; index < assemblies.Length; index++)
			{
				Assembly assembly = assemblies[index];
				// The test is a case-insensitive prefix match against each loaded assembly's full
				// name. The first assembly that matches decides the result.
				if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
				{
					// Once an assembly matches, its lookup result is returned as is. If the type
					// is not found there, null comes back and the Type.GetType fallback below is
					// not tried.
					return assembly.GetType(typeName, throwOnError: false, ignoreCase: true);
				}
			}
			// This is reached only when no loaded assembly name matched the prefix. Errors yield
			// null rather than an exception.
			return Type.GetType(value, throwOnError: false, ignoreCase: true);
		}
		internal static bool HasNoInstance()
		{
			return arV == null;
		}
		/// <summary>
		/// Determines whether the points are close together enough to constitute a hover.
		/// </summary>
		/// <param name="pointA">The first point.</param>
		/// <param name="pointB">The second point.</param>
		/// <param name="dateTimeA">The first time value.</param>
		/// <param name="dateTimeB">The second time value.</param>
		/// <param name="useLargeBuffer">Whether to use a larger distance buffer.</param>
		/// <returns><c>true</c> if the points and times are close enough; otherwise, <c>false</c>.</returns>
		public static bool IsHover(Point pointA, Point pointB, DateTime dateTimeA, DateTime dateTimeB, bool useLargeBuffer)
		{
			int buffer = (useLargeBuffer ? 10 : 3);
			TimeSpan timeSpan = dateTimeB.Subtract(dateTimeA);
			// Both times must fall within the system double-click interval. A negative span, where
			// B is earlier than A, also passes this test.
			if (timeSpan.TotalMilliseconds <= (double)DoubleClickTime)
			{
				// The box is anchored at pointA and spans 2 * buffer on each axis.
				// Rectangle.Contains excludes the right and bottom edges. With pointA (100, 100)
				// and buffer 3, pointB counts as a hover for 97 <= x < 103 and 97 <= y < 103.
				Rectangle rectangle = new Rectangle(pointA.X - buffer, pointA.Y - buffer, 2 * buffer, 2 * buffer);
				return rectangle.Contains(pointB);
			}
			return false;
		}
		/// <summary>
		/// Determines whether the points are not close together and thereby constitute a drag action.
		/// </summary>
		/// <param name="pointStart">The first point.</param>
		/// <param name="pointEnd">The second point.</param>
		/// <param name="useLargeBuffer">Whether to use a larger distance threshold.</param>
		/// <returns><c>true</c> if the points are not close together; otherwise, <c>false</c>.</returns>
		public static bool IsDrag(Point pointStart, Point pointEnd, bool useLargeBuffer)
		{
			// The threshold is 6 pixels, or 24 with the large buffer. It is met on either axis
			// alone, so (0, 0) to (6, 0) is a drag while (0, 0) to (5, 5) is not.
			double distance = 6.0;
			int multiplier = (useLargeBuffer ? 4 : 1);
			if (Math.Abs(pointEnd.X - pointStart.X) >= multiplier * distance)
			{
				return true;
			}
			return Math.Abs(pointEnd.Y - pointStart.Y) >= multiplier * distance;
		}
		/// <summary>Indicates whether the specified UTF-16 code unit is a low (trailing) surrogate.</summary>
		/// <param name="c">The UTF-16 code unit to evaluate.</param>
		/// <returns>
		///   <see langword="true" /> if the <paramref name="c" /> parameter is a low (trailing) surrogate; otherwise, <see langword="false" />.</returns>
		public static bool IsLowSurrogate(char c)
		{
			return char.IsLowSurrogate(c);
		}
		/// <summary>
		/// Gets whether a control contains the focus.
		/// </summary>
		/// <param name="control">A reference to a <see cref="T:System.Windows.Forms.Control" />.</param>
		/// <returns>
		/// Whether the <paramref name="control" /> parameter contains the focus.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// Thrown if the <paramref name="control" /> parameter is <c>null</c>. 
		/// </exception>
		public static bool GetFocused(Control control)
		{
			if ((object)control == null)
			{
				throw new ArgumentNullException("control");
			}
			return control.ContainsFocus;
		}
		/// <summary>
		/// Gets whether the editor and document have focus.
		/// </summary>
		/// <value>
		/// <c>true</c> if both the editor and document have focus; otherwise, <c>false</c>.
		/// </value>
		public static bool HasFocus(IEditorView view)
		{
			if (view == null)
			{
				throw new ArgumentNullException("view");
			}
			// Both conditions must hold. The editor control must have focus itself, and this view
			// must be the active one.
			return view.SyntaxEditor.Focused && view.IsActive;
		}
		/// <summary>
		/// Returns whether the <see cref="T:System.Windows.Forms.KeyEventArgs" /> match the <see cref="P:QuaneniaSoftware.UI.WinForms.Input.KeyGesture.Key" />
		/// and <see cref="P:QuaneniaSoftware.UI.WinForms.Input.KeyGesture.Modifiers" /> properties exactly.
		/// </summary>
		/// <param name="e">The <see cref="T:System.Windows.Forms.KeyEventArgs" />.</param>
		/// <param name="gesture">The <see cref="T:QuaneniaSoftware.UI.WinForms.Input.KeyGesture" /> to compare with.</param>
		/// <returns>Whether the <see cref="T:System.Windows.Forms.KeyEventArgs" /> match the <see cref="P:QuaneniaSoftware.UI.WinForms.Input.KeyGesture.Key" />
		/// and <see cref="P:QuaneniaSoftware.UI.WinForms.Input.KeyGesture.Modifiers" /> properties exactly.</returns>
		public static bool MatchesExactly(KeyEventArgs e, KeyGesture gesture)
		{
			// A missing event or gesture is treated as a non-match rather than an error.
			if (e == null || gesture == null)
			{
				return false;
			}
			// Modifiers are read from the current keyboard state through the command helper, not
			// from e.Modifiers. Only the key code comes from the event.
			ModifierKeys modifierKeys = CurrentModifierKeys;
			// Equality is exact, so extra held modifiers make the gesture fail to match.
			if (gesture.Modifiers != modifierKeys)
			{
				return false;
			}
			return gesture.Key == e.KeyCode;
		}
		public static ModifierKeys CurrentModifierKeys
		{
			get
			{
				return CommandLinkCollection.GetCurrentModifierKeys();
			}
		}
		public static int MouseHoverTime
		{
			get
			{
				// Hover time is never shorter than 300 ms, even when the system setting is lower.
				return Math.Max(300, SystemInformation.MouseHoverTime);
			}
		}
		/// <summary>Sets <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.IUIElement.Visibility" /> to <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible" /> or <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed" />.</summary>
		/// <param name="value">
		/// <c>true</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.IUIElement.Visibility" /> property should be set to <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible" />;
		/// otherwise, <c>false</c> if the <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.IUIElement.Visibility" /> property should be set to
		/// <see cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed" />.</param>
		/// <seealso cref="P:QuaneniaSoftware.UI.WinForms.Controls.IUIElement.Visibility" />
		/// <seealso cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Visible" />
		/// <seealso cref="F:QuaneniaSoftware.UI.WinForms.Controls.Visibility.Collapsed" />
		public static void SetVisible(this IUIElement element, bool value)
		{
			// Showing an element also invalidates its measure so its layout is recomputed.
			// Collapsing does not invalidate anything.
			element.Visibility = (value ? Visibility.Visible : Visibility.Collapsed);
			if (value)
			{
				element.InvalidateMeasure();
			}
		}
		/// <summary>
		/// Returns the transform that maps points from the coordinate space of this element
		/// to the coordinate space of a specified ancestor element.
		/// </summary>
		/// <param name="element">The source element, or <c>null</c> for an empty transform.</param>
		/// <param name="other">
		/// The element to determine the transform to, or <c>null</c> to
		/// transform to the coordinate space of the topmost element.
		/// </param>
		/// <returns>
		/// The transform to the specified element's coordinate space.
		/// </returns>
		public static GeneralTransform TransformToAncestor(IUIElement element, IUIElement other)
		{
			// A null source yields a transform built from the default point instead of throwing. A
			// null other is passed through unchanged.
			if (element != null)
			{
				return element.TransformToAncestor(other);
			}
			return new GeneralTransform(default(Point));
		}
		/// <summary>
		/// Returns the transform that maps points from the coordinate space of this element
		/// to the coordinate space of a specified descendant element.
		/// </summary>
		/// <param name="element">The source element, or <c>null</c> for an empty transform.</param>
		/// <param name="descendant">
		/// The element to determine the transform to.
		/// </param>
		/// <returns>
		/// The transform to the specified element's coordinate space.
		/// </returns>
		public static GeneralTransform TransformToDescendant(IUIElement element, IUIElement descendant)
		{
			// A null source yields a transform built from the default point, the same as
			// TransformToAncestor.
			if (element != null)
			{
				return element.TransformToDescendant(descendant);
			}
			Point point = default(Point);
			return new GeneralTransform(point);
		}
	}
	/// <summary>
	/// Represents an immutable range between a start and an end offset.
	/// </summary>
	internal class OffsetRange
	{
		private int startOffset;
		private int endOffset;
		private static OffsetRange instance;
		/// <summary>
		/// Initializes a new instance of the <see cref="T:QuaneniaSoftware.Internal.OffsetRange" /> class.
		/// </summary>
		/// <param name="startOffset">The start offset.</param>
		/// <param name="endOffset">The end offset.</param>
		public OffsetRange(int startOffset, int endOffset)
		{
			// Start and end are stored as given. Nothing here requires the start to be less than
			// or equal to the end.
			RuntimeInitializer.Initialize();
			StartOffset = startOffset;
			EndOffset = endOffset;
		}
		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <returns>
		/// true if the specified object is equal to the current object; otherwise, false.
		/// </returns>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			// The type test also accepts subclasses. Two ranges are equal when both offsets match,
			// whatever their runtime types.
			if (!(obj is OffsetRange))
			{
				return false;
			}
			OffsetRange range = (OffsetRange)obj;
			if (StartOffset != range.StartOffset)
			{
				return false;
			}
			return EndOffset == range.EndOffset;
		}
		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object" />.
		/// </returns>
		public override int GetHashCode()
		{
			// Equal ranges always give equal hashes. Different ranges can collide, though: (1, 2)
			// and (2, 1) both give 3, and (0, 0) and (5, 5) both give 0.
			return StartOffset ^ EndOffset;
		}
		/// <summary>
		/// The start offset.
		/// </summary>
		public int StartOffset
		{
			get
			{
				return startOffset;
			}
			private set
			{
				startOffset = value;
			}
		}
		/// <summary>
		/// The end offset.
		/// </summary>
		public int EndOffset
		{
			get
			{
				return endOffset;
			}
			private set
			{
				endOffset = value;
			}
		}
		/// <summary>
		/// Returns a <see cref="T:System.String" /> that represents the current range.
		/// </summary>
		/// <returns>
		/// A string that represents the current range.
		/// </returns>
		public override string ToString()
		{
			// A range from 3 to 7 is shown as "(3, 7)".
			return "(" + StartOffset.ToString() + ", " + EndOffset.ToString() + ")";
		}
		internal static bool HasNoInstance()
		{
			return instance == null;
		}
		internal static OffsetRange GetInstance()
		{
			return instance;
		}
	}
}
