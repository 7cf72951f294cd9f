#define CODE_ANALYSIS
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.UI.WinForms.Input;

namespace QuaneniaSoftware.Internal
{
	#region HostViewLine

	/// <summary>Represents a line in a text view.</summary>
	internal class HostViewLine : ViewLineAdornmentBase
	{
		private IUIElement visualElement;

		/// <summary>Initializes a new instance of the <see cref="HostViewLine"/> class.</summary>
		/// <param name="visualElement">The <see cref="IUIElement"/> that is hosted by this line.</param>
		/// <param name="logicalElement">The logical tree node in the document to which the line corresponds.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> to which the host line corresponds.</param>
		/// <param name="associateTextRange">The <see cref="TextSnapshotRange"/> with which the host line is associated; or <c>null</c> to associate the host line with <paramref name="viewLine"/>.</param>
		/// <param name="associateTrackingModes">The tracking modes for <paramref name="associateTextRange"/>.</param>
		/// <param name="hostViewDisposed">The event to occur when the hosted visual element has been disposed.</param>
		public HostViewLine(IUIElement visualElement, object logicalElement, ITextViewLine viewLine, TextSnapshotRange? associateTextRange, TextRangeTrackingModes? associateTrackingModes, Action<IAdornment> hostViewDisposed) : 
			base(logicalElement, viewLine, associateTextRange, associateTrackingModes, hostViewDisposed)
		{
			// Validate
			if (visualElement == null) throw new ArgumentNullException("visualElement");
			
			// Initialize
			this.visualElement = visualElement;
		}
		
		/// <summary>Gets or sets the location of the adornment.</summary>
		public override Point Location
		{
			get
			{
				// The constructor rejects null, so the element is always present here.
				return this.VisualElement.VisualOffset;
			}
			set
			{
				// Arranging at the element's desired size moves it without resizing it.
				if (this.VisualElement != null)
					this.VisualElement.Arrange(new Rectangle(value, this.VisualElement.DesiredSize));
			}
		}
		
		/// <summary>Gets the size of the adornment.</summary>
		public override Size Size
		{
			get
			{
				if (this.VisualElement != null)
					return this.VisualElement.DesiredSize;
				
				return Size.Empty;
			}
		}
		
		/// <summary>Translates the location of the adornment using the specified dimensions.</summary>
		/// <param name="dX">The value by which to translate in the x direction.</param>
		/// <param name="dY">The value by which to translate in the y direction.</param>
		public override void Translate(int dX, int dY)
		{
			// Moves the adornment from its current location the specified distance
			if ((dX != 0) || (dY != 0))
			{
				Point offset = this.Location;
				this.Location = new Point(offset.X + dX, offset.Y + dY);
			}
		}
		
		/// <summary>Gets the visual element for the adornment.</summary>
		/// <value>The visual element for the adornment.</value>
		public override IUIElement VisualElement
		{
			get { return this.visualElement; }
		}
	}

	#endregion
	
	#region IndentationGuideAdornmentManager

	/// <summary>Represents a manager for indentation guide adornments.</summary>
	internal partial class IndentationGuideAdornmentManager : AdornmentManagerBase<ITextView>
	{
		private IAdornment drawerAdornment;
		/// <summary>
		/// Maps each visible line to its indent. A value of zero or more is the line's own indent.
		/// A negative value is the bitwise complement of an indent inherited by a whitespace-only
		/// line, so an inherited 8 is stored as -9 and an inherited 0 as -1. Readers must undo it
		/// with ~ before use.
		/// </summary>
		private Dictionary<ITextViewLine, int> indentAmounts = new Dictionary<ITextViewLine, int>();

		// Looks for any text with indentation, skipping along the way
		private int GetInheritedIndentAmount(ITextViewLine viewLine, Lazy<ITextBufferReader> lazyBufferReader, ref ITextBufferReader workingBufferReader)
		{
			int result = 0;
			ITextView textView = this.View;
			if (textView != null)
			{
				ITextViewLineCollection visibleViewLines = textView.VisibleViewLines;
				if ((visibleViewLines != null) && (visibleViewLines.Count > 0))
				{
					int viewLineIndex = visibleViewLines.IndexOf(viewLine);

					// Look for real indentation amounts
					bool found = false;
					ITextViewLine beforeBeforeViewLine = null;
					// Walks upward through the visible lines and takes the nearest one that
					// already has a cached amount, own or inherited.
					for (int index = viewLineIndex - 1; index >= 0; index--)
					{
						beforeBeforeViewLine = visibleViewLines[index];
						int indent;
						if ((beforeBeforeViewLine != null) && (this.indentAmounts.TryGetValue(beforeBeforeViewLine, out indent)))
						{
							if (indent < 0)
								indent = ~indent;

							found = true;
							result = Math.Max(result, indent);
							break;
						}
					}

					// Look for text
					if (!found)
					{
						// No cached amount was found above, so the search continues from the first
						// visible line into lines above the viewport.
						beforeBeforeViewLine = visibleViewLines[0];
						if (beforeBeforeViewLine != null)
						{
							int safetyCount = 0;
							beforeBeforeViewLine = beforeBeforeViewLine.PreviousLine;
							while (beforeBeforeViewLine != null)
							{
								if (((ViewLine)beforeBeforeViewLine).GetLeadingWhitespaceCount(lazyBufferReader, ref workingBufferReader) < beforeBeforeViewLine.CharacterCount)
								{
									found = true;
									result = Math.Max(result, beforeBeforeViewLine.IndentAmount);
									break;
								}
								else if (beforeBeforeViewLine.IsFirstLine)
									break;

								// Checks at most about 25 lines above the viewport, so a long run
								// of blank lines stays cheap. If the cap is hit, the reverse
								// character scan below still runs.
								if (safetyCount++ > 25)
									break;

								beforeBeforeViewLine = beforeBeforeViewLine.PreviousLine;
							}
						}
					}

					// Get leading whitespace from first line as last-resort
					if (!found && beforeBeforeViewLine != null)
					{
						int safetyCount = 0;
						// Last resort: reads backward from the start of the line where the search
						// stopped, skipping tabs, spaces and newlines, and takes the indent of the
						// line holding the first other character.
						ITextSnapshotReader reader = beforeBeforeViewLine.SnapshotRange.Snapshot.GetReader(beforeBeforeViewLine.StartOffset);
						while (!reader.IsAtSnapshotStart)
						{
							char ch = reader.ReadCharacterReverse();
							if ((ch == '\t') || (ch == '\n') || (ch == ' '))
							{
								// After 10000 whitespace characters the scan stops and uses the
								// indent of the line the reader has reached. If the snapshot start
								// comes first, the result stays 0.
								if (safetyCount++ <= 10000)
									continue;
							}

							result = Math.Max(result, reader.SnapshotLine.IndentAmount);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>Draws the specified <see cref="IAdornment"/>.</summary>
		/// <param name="drawContext">A <see cref="TextViewDrawContext"/> that can be used to manage drawing.</param>
		/// <param name="adornment">The <see cref="IAdornment"/> to draw.</param>
		private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
		{
			// Grab the state of the editor view
			ITextView textView = this.View;
			// Layout may not have run yet, and drawing while inactive would use an empty or stale
			// cache.
			if ((!this.IsActive) || (textView.VisibleViewLines == null))
				return;

			Rectangle textAreaBounds = drawContext.TextAreaBounds;
			int tabSize = textView.SyntaxEditor.Document.TabSize;
			int spaceWidth = textView.DefaultSpaceWidth;

			// Loop through each visible line
			foreach (ITextViewLine viewLine in textView.VisibleViewLines)
			{
				int indent;
				if (!this.indentAmounts.TryGetValue(viewLine, out indent))
					continue;

				if (indent < 0)
					indent = ~indent;

				// An indent smaller than one tab stop produces no guides. This also keeps the
				// multiplier from going negative.
				if (indent < tabSize)
					continue;

				// Draws one guide per full tab stop inside the indent, but not one at the indent
				// column itself. Example with tabSize 4: indent 8 gives 8/4 - 1 = 1 guide, and
				// indent 10 gives 10/4 = 2 guides.
				int multiplier = (indent / tabSize) - ((indent % tabSize != 0) ? 0 : 1);
				// A whitespace-only line has no text sitting at the indent column, so a guide is
				// also drawn there. With indent 8 and tabSize 4 this gives 2 guides.
				if ((indent % tabSize == 0) && viewLine.IsPureWhitespace)
					multiplier++;

				for (int i = 1; i <= multiplier; i++)
				{
					// Guide i sits i tab stops in from the text start, measured in default space
					// widths and shifted by the horizontal scroll.
					int x = textAreaBounds.X + viewLine.TextBounds.X + (i * spaceWidth * tabSize) - textView.ScrollState.HorizontalAmount;
					int y = textAreaBounds.Y + viewLine.Bounds.Y;
					int width = 1;
					int height = viewLine.Bounds.Height;

					Rectangle indentRect = PlatformHelper.ToRectangle(new Rectangle(x, y, width, height));
					drawContext.FillRectangle(indentRect, drawContext.IndentationGuidesBackground);
				}
			}
		}

		/// <summary>Called when the manager is closed.</summary>
		protected override void OnClosed()
		{
			// Detach from events
			this.View.TextAreaLayout -= this.OnViewTextAreaLayout;

			// Release the drawer adornment
			if (this.drawerAdornment != null)
			{
				// Removes the adornment before the base close runs, while the adornment layer is
				// still reachable.
				AdornmentLayer.RemoveAdornment(AdornmentChangeReason.ManagerClosed, this.drawerAdornment);
				this.drawerAdornment = null;
			}
			
			base.OnClosed();
		}

		/// <summary>Invoked when the <see cref="AdornmentManagerBase{TView}.IsActive"/> property has changed.</summary>
		protected override void OnIsActiveChanged()
		{
			this.View.InvalidateRender();
		}

		private ITextBufferReader CreateBufferReader()
		{
			return this.View.CurrentSnapshot.GetReader(0).BufferReader;
		}

		/// <summary>Prepares indentation information for the specified lines.</summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The <see cref="TextViewTextAreaLayoutEventArgs"/> that contains the event data.</param>
		private void OnViewTextAreaLayout(object sender, TextViewTextAreaLayoutEventArgs e)
		{
			// Refreshes the active state on every layout, because visibility settings can change
			// between layouts. An inactive manager drops its cache so stale values are not reused
			// later.
			this.UpdateIsActive();
			if (!this.IsActive)
			{
				if (this.indentAmounts.Count > 0)
					this.indentAmounts.Clear();
				return;
			}

			if (this.indentAmounts.Count > 0)
			{
				// Forget changed lines and find the first changed position
				TextPosition firstChangedPosition = new TextPosition(int.MaxValue, int.MaxValue, false);
				foreach (ITextViewLine viewLine in e.RemovedViewLines)
				{
					firstChangedPosition = TextPosition.First(firstChangedPosition, viewLine.StartPosition);
					this.indentAmounts.Remove(viewLine);
				}
				foreach (ITextViewLine viewLine in e.AddedOrUpdatedViewLines)
				{
					firstChangedPosition = TextPosition.First(firstChangedPosition, viewLine.StartPosition);
					this.indentAmounts.Remove(viewLine);
				}

				// Forget inherited indentation that follows the first change
				if (this.indentAmounts.Count > 0)
				{
					foreach (ViewLine viewLine in e.View.VisibleViewLines)
					{
						int indent;
						// Inherited values after the first change may come from lines that have
						// changed, so they are dropped and recomputed. A line's own measured
						// indent stays valid.
						if ((viewLine.StartPosition > firstChangedPosition) && (this.indentAmounts.TryGetValue(viewLine, out indent)) && (indent < 0))
							this.indentAmounts.Remove(viewLine);
					}
				}
			}

			// The reader is created only when some line actually needs its leading whitespace
			// counted. It is then shared by every line in this pass.
			Lazy<ITextBufferReader> lazyBufferReader = new Lazy<ITextBufferReader>(this.CreateBufferReader);
			ITextBufferReader workingBufferReader = null;

			// Loop through each visible view line
			foreach (ViewLine viewLine in e.View.VisibleViewLines)
			{
				if (this.indentAmounts.ContainsKey(viewLine))
					continue;

				// A line holding any non-whitespace character keeps its own indent. Otherwise it
				// inherits one and is stored complemented.
				if (viewLine.GetLeadingWhitespaceCount(lazyBufferReader, ref workingBufferReader) < viewLine.CharacterCount)
					this.indentAmounts[viewLine] = viewLine.IndentAmount;
				else
					this.indentAmounts[viewLine] = ~GetInheritedIndentAmount(viewLine, lazyBufferReader, ref workingBufferReader);
			}
		}

		/// <summary>Updates whether the manager is active.</summary>
		private void UpdateIsActive()
		{
			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView printerView = this.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView;
			// A printer view follows the print settings. An on-screen view follows the editor's
			// own setting.
			this.IsActive = ((printerView != null) ? printerView.SyntaxEditor.PrintSettings.AreIndentationGuidesVisible : this.View.SyntaxEditor.AreIndentationGuidesVisible);
		}

		/// <summary>
		/// The constructor is called only for its side effect, so the new instance is not kept.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "QuaneniaSoftware.Windows.Controls.SyntaxEditor.Adornments.Implementation.IndentationGuideAdornmentManager")]
		public static void Create(ITextView view)
		{
			new IndentationGuideAdornmentManager(view);
		}
	}
	#endregion

	#region SquiggleLineAdornmentManager

	/// <summary>Represents a manager for spell check squiggle adornments.</summary>
	internal partial class SquiggleLineAdornmentManager : DecorationAdornmentManagerBase<ITextView, ISquiggleTag>
	{
		private void DrawAdornment(TextViewDrawContext drawContext, IAdornment adornment)
		{
			ITextView textView = this.View;
			Rectangle textAreaBounds = drawContext.TextAreaBounds;

			Rectangle bounds = new Rectangle(new Point(
				textAreaBounds.X + adornment.Location.X - textView.ScrollState.HorizontalAmount,
				textAreaBounds.Y + adornment.Location.Y),
				adornment.Size);

			// Squiggles outside the current clip region are skipped without drawing.
			if (!drawContext.ClipBounds.IntersectsWith(bounds))
			{
				return;
			}
			// Red is used unless the tag's classification has a style that defines a foreground
			// color.
			Color color = Color.Red;
			var squiggleTag = adornment.Tag as ISquiggleTag;
			if (squiggleTag != null)
			{
				var classificationType = squiggleTag.ClassificationType;
				if (classificationType != null)
				{
					var highlightingStyleRegistry = textView.HighlightingStyleRegistry;
					if (highlightingStyleRegistry != null)
					{
						var style = highlightingStyleRegistry[classificationType];
						if (style != null)
						{
							Color? colorValue = style.Foreground;
							if (colorValue.HasValue)
							{
								colorValue = style.Foreground;
								color = colorValue.Value;
							}
						}
					}
				}
			}
			drawContext.DrawSquiggleLine(bounds, color);
		}

		/// <summary>Updates whether the manager is active.</summary>
		private void UpdateIsActive()
		{

			QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView printerView = this.View as QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IPrinterView;
			// Squiggles always show on screen. Only printing can turn them off.
			this.IsActive = ((printerView != null) ? printerView.SyntaxEditor.PrintSettings.AreSquiggleLinesVisible : true);
		}

		/// <summary>Adds an <see cref="IAdornment"/>.</summary>
		/// <param name="reason">The <see cref="AdornmentChangeReason"/> value specifying the reason.</param>
		/// <param name="viewLine">The <see cref="ITextViewLine"/> to which the range corresponds.</param>
		/// <param name="tagSnapshotRange">The <see cref="TagSnapshotRange{TTag}"/> of the squiggle line adornment to create.</param>
		/// <param name="textBounds">The <see cref="TextBounds"/> where the squiggle line will appear.</param>
		protected override void AddAdornment(AdornmentChangeReason reason, ITextViewLine viewLine, TagSnapshotRange<ISquiggleTag> tagSnapshotRange, TextBounds textBounds)
		{
			// An inactive manager returns before any argument checks, so null arguments do not
			// throw in that state.
			if (!this.IsActive)
				return;

			if (viewLine == null) throw new ArgumentNullException("viewLine");
			if (tagSnapshotRange == null) throw new ArgumentNullException("tagSnapshotRange");

			// Get the corresponding bounds
			Rectangle bounds = textBounds.Rect;

			// Create the adornment
			this.AdornmentLayer.AddAdornment(reason, DrawAdornment, bounds, tagSnapshotRange.Tag, viewLine, tagSnapshotRange.SnapshotRange, QuaneniaSoftware.Text.TextRangeTrackingModes.ExpandBothEdges, null);
		}


		/// <summary>Creates a new <see cref="SquiggleLineAdornmentManager"/> instance for the specified view.</summary>
		/// <param name="view">The <see cref="ITextView"/> that will be managed.</param>
		/// <returns>A <see cref="SquiggleLineAdornmentManager"/> instance.</returns>
		public static SquiggleLineAdornmentManager Create(ITextView view)
		{
			return new SquiggleLineAdornmentManager(view);
		}
	}

	#endregion
	
	#region PlatformHelper
	
	/// <summary>Provides various helper methods.</summary>
	internal static class PlatformHelper
	{
		private static int DoubleClickTime
		{
			get
			{
				return SystemInformation.DoubleClickTime;
			}
		}
		
		/// <summary>Provides a way to submit a one-way method invocation to an asynchronous thread.</summary>
		/// <typeparam name="T">The first type of argument.</typeparam>
		/// <param name="parent">The parent <see cref="Control"/>.</param>
		/// <param name="method">A method that does not return a value.</param>
		/// <param name="obj1">The first argument.</param>
		public static void BeginInvokeIfHandleCreated<T>(Control parent, Action<T> method, T obj1)
		{
			// Validate
			if (parent == null) throw new ArgumentNullException("parent");
			if (method == null) throw new ArgumentNullException("method");

			#pragma warning disable 618
			// BeginInvoke needs a window handle. Without one, the method runs synchronously on the
			// caller's thread instead of being queued.
			if (parent.IsHandleCreated)
				parent.BeginInvoke(method, obj1);
			else
				method(obj1);
			#pragma warning restore 618
		}
		
		/// <summary>Provides a way to submit a one-way method invocation to an asynchronous thread.</summary>
		/// <typeparam name="T">The first type of argument.</typeparam>
		/// <param name="parent">The parent <see cref="Control"/>.</param>
		/// <param name="method">A method that does not return a value.</param>
		/// <param name="obj1">The first argument.</param>
		public static void BeginInvokeIfRequired<T>(Control parent, Action<T> method, T obj1)
		{
			// Validate
			if (parent == null) throw new ArgumentNullException("parent");
			if (method == null) throw new ArgumentNullException("method");

			#pragma warning disable 618
			// Queues the call only when the caller is off the control's thread. Otherwise it runs
			// immediately and synchronously.
			if (parent.InvokeRequired)
				parent.BeginInvoke(method, obj1);
			else
				method(obj1);
			#pragma warning restore 618
		}
		
		/// <summary>Returns an array of assemblies in the current application domain.</summary>
		/// <returns>An array of assemblies in the current application domain.</returns>
		public static Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}
		
		public static IList GetLogicalChildren(this IUIElement element)
		{
			// The element must also implement ILogicalTreeNode, otherwise the cast throws.
			return ((ILogicalTreeNode)element).Children;
		}
		
		public static float GetDpiScale(this Graphics graphics)
		{
			return DpiHelper.GetDpiScale(graphics).Width;
		}
		
		public static Control GetFocusedControl()
		{
			return FocusHelper.GetFocusedControl();
		}
		
		public static Rectangle ToRectangle(this Rectangle rect)
		{
			// Builds a new rectangle with the same left, top, width and height.
			return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
		}
		
		public static bool IsVisible(this IUIElement element)
		{
			return element.Visibility == Visibility.Visible;
		}
		
		public static Type ResolveType(string fullyQualifiedTypeName)
		{
			int index = fullyQualifiedTypeName.IndexOf(',');
			if (index != -1)
			{
				string type = fullyQualifiedTypeName.Substring(0, index).Trim();
				string assemblyName = fullyQualifiedTypeName.Substring(index + 1).Trim();
				// A trailing comma makes a bare name such as "Foo" match only an assembly whose
				// full name begins "Foo,". Without it, "FooBar" would also match. If the name
				// already contains a comma, it is matched as a prefix of the full name.
				if (assemblyName.IndexOf(',') == -1)
					assemblyName += ",";
				Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
				for (int i = 0; i < assemblies.Length; i++)
				{
					Assembly assembly = assemblies[i];
					// Returns the first loaded assembly whose name matches, compared
					// case-insensitively. Assemblies that are not already loaded are never
					// searched, and null comes back when nothing matches.
					if (assembly.FullName.StartsWith(assemblyName, StringComparison.OrdinalIgnoreCase))
						return assembly.GetType(type, false, true);
				}

				return null;
			}
			else
				return Type.GetType(fullyQualifiedTypeName, false, true);
		}
		
		public static bool IsWithinClickThreshold(Point handMovedFrom, Point handMovedTo, DateTime downTime, DateTime upTime, bool drag)
		{
			int margin = drag ? 10 : 3;
			// A click counts only if the button is released within the system double-click time.
			if (upTime.Subtract(downTime).TotalMilliseconds <= DoubleClickTime)
			{
				// The box spans 2 * margin on each axis starting at -margin, and Contains excludes
				// its right and bottom edges. With margin 3 the allowed X offsets are therefore -3
				// through 2.
				return new Rectangle(handMovedFrom.X - margin, handMovedFrom.Y - margin, 2 * margin, 2 * margin).Contains(handMovedTo);
			}
			return false;
		}

		public static bool IsMovementThresholdExceeded(Point handMovedFrom, Point handMovedTo, bool dragMode)
		{
			double minCharacterWidth = 6;

			int multiplier = (dragMode ? 4 : 1);

			// Movement on either axis is enough to exceed the threshold, and the limit is
			// inclusive: 6 pixels normally or 24 in drag mode.
			return ((Math.Abs((double)handMovedTo.X - handMovedFrom.X) >= (multiplier * minCharacterWidth)) ||
				(Math.Abs((double)handMovedTo.Y - handMovedFrom.Y) >= (multiplier * minCharacterWidth)));
		}
		
		public static bool IsLowSurrogate(char ch)
		{
			return Char.IsLowSurrogate(ch);
		}
		
		public static bool ContainsFocus(Control control)
		{
			if (control == null) throw new ArgumentNullException("control");
			return control.ContainsFocus;
		}
		
		public static bool IsViewFocused(IEditorView view)
		{
			if (view == null) throw new ArgumentNullException("view");
			// Focus on the editor alone is not enough; the view must also be the active one.
			if (view.SyntaxEditor.Focused)
				return view.IsActive;
			return false;
		}
		
		public static bool MatchesKeyGesture(KeyEventArgs e, KeyGesture gesture)
		{
			// Compares against the modifier keys held now rather than e.Modifiers. Both arguments
			// may be null, in which case the result is false.
			return (e != null) && (gesture != null) && (gesture.Modifiers == CurrentModifierKeys) && (gesture.Key == e.KeyCode);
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

		public static void SetIsVisible(this IUIElement element, bool isVisible)
		{
			// Hiding uses Collapsed, so the element gives up its layout space.
			element.Visibility = (isVisible ? Visibility.Visible : Visibility.Collapsed);

			// Showing an element again requires a new measure, because its size may be out of
			// date.
			if (isVisible)
				element.InvalidateMeasure();
		}
		
		public static GeneralTransform GetTransformToAncestor(IUIElement element, IUIElement ancestor)
		{
			// A null element yields an identity-like transform with a zero offset instead of
			// throwing.
			if (element != null)
				return element.TransformToAncestor(ancestor);
			else
				return new GeneralTransform(Point.Empty);
		}

		public static GeneralTransform GetTransformToDescendant(IUIElement element, IUIElement descendant)
		{
			if (element != null)
				return element.TransformToDescendant(descendant);
			else
				return new GeneralTransform(Point.Empty);
		}
	}
	
	#endregion
	
	#region DocumentLineLocation

	/// <summary>Specifies a location in a line within a document.</summary>
	internal class DocumentLineLocation
	{
		private int lineIndex;
		private int offset;

		/// <summary>Initializes a new instance of the <see cref="DocumentLineLocation" /> class.</summary>
		/// <param name="lineIndex">Index within the document.</param>
		/// <param name="offset">Offset within the line.</param>
		public DocumentLineLocation(int lineIndex, int offset)
		{
			this.LineIndex = lineIndex;
			this.Offset = offset;
		}
		
		/// <summary>Determines whether the specified object is equal to the current object.</summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			// Subclass instances also compare equal when their line index and offset match.
			if (obj is DocumentLineLocation)
			{
				DocumentLineLocation documentLineLocation = (DocumentLineLocation)obj;
				if ((this.LineIndex == documentLineLocation.LineIndex) && (this.Offset == documentLineLocation.Offset))
					return true;
			}

			return false;
		}

		/// <summary>Serves as a hash function for a particular type.</summary>
		/// <returns>A hash code for the current object.</returns>
		public override int GetHashCode()
		{
			// XOR keeps equal locations hashing equally, but swapped pairs such as (1, 2) and (2,
			// 1) collide.
			return this.LineIndex ^ this.Offset;
		}

		/// <summary>Gets the index of the line within the document.</summary>
		public int LineIndex
		{
			get { return this.lineIndex; }
			private set { this.lineIndex = value; }
		}

		/// <summary>Gets the offset within the line.</summary>
		public int Offset
		{
			get { return this.offset; }
			private set { this.offset = value; }
		}

		/// <summary>Converts the instance to a suitable string representation.</summary>
		/// <returns>A String that represents the current object.</returns>
		public override string ToString()
		{
			// Formats as "(line, offset)", for example "(3, 12)".
			return "(" + this.LineIndex.ToString() + ", " + this.Offset.ToString() + ")";
		}
		
	}
	
	#endregion

	#region DelegateProxyBinder

	internal class DelegateProxyBinder
	{
		internal delegate void ObjectCallback(object o);
		internal static Module resolutionModule;

		internal static void BindDelegateFields(int typeToken)
		{
			Type type = resolutionModule.ResolveType(33554432 + typeToken);
			FieldInfo[] fields = type.GetFields();
			foreach (FieldInfo fld in fields)
			{
				MethodInfo method = (MethodInfo)resolutionModule.ResolveMethod(fld.MetadataToken + 100663296);
				fld.SetValue(null, Delegate.CreateDelegate(type, method));
			}
		}

		public DelegateProxyBinder()
		{
		}

		static DelegateProxyBinder()
		{
			resolutionModule = typeof(DelegateProxyBinder).Assembly.ManifestModule;
		}
	}
	
	#endregion
}
