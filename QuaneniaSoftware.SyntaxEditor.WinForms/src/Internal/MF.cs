/*
 * A UI element tied to a text view that keeps a keyed list of DA7 position entries and shows their
 * visual elements as its children. Adding an entry re-sorts the whole list and rebuilds the child
 * list to match that order. Measuring takes the largest child size, or, for an EditorView whose
 * ACf returns true, the size from UCO plus the vertical text-area padding. Arranging gives every
 * child the same rectangle, shifted by the horizontal scroll. The cursor comes first from an
 * override, then from the view, then from the arrow flag, and changing the override or the flag
 * refreshes the editor's cursor.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal;

internal class MF : UIElement {
	private Size arrangedSize;

	/// <summary>
	/// Kept in reverse OrderableHelper order, and the children are built in this same order.
	/// </summary>
	private List<DA7> positions;

	private TextView textView;

	/// <summary>
	/// When set, GetCursor returns this cursor before checking anything else.
	/// </summary>
	private Cursor? overrideCursor;

	private bool useArrowCursor;

	internal static MF? kcK;

	public MF(TextView view) {
		positions = new List<DA7>();

		if (view == null) {
			throw new ArgumentNullException("textViewUIElementManager");
		}

		textView = view;
	}

	private void AddPosition(DA7 position) {
		if (position != null) {
			positions.Add(position);

			// The list is sorted and reversed after each add. The children are then rebuilt from
			// it, skipping entries that have no visual element. Keys are not checked for
			// duplicates, so vS4 returns whichever match comes first.
			DA7[] sorted = QuaneniaSoftware.Text.Utility.OrderableHelper.Sort(positions.ToArray());
			Array.Reverse(sorted);
			positions.Clear();
			positions.AddRange(sorted);

			IList children = MAR.jPN(this);
			children.Clear();

			foreach (DA7 item in positions) {
				IUIElement? currentVisualElement = item.VisualElement;

				if (currentVisualElement != null) {
					children.Add((object)currentVisualElement);
				}
			}

			return;
		}

		throw new ArgumentNullException("uiElementPosition");
	}

	internal void tSb() {
		ITextSnapshot currentSnapshot = textView.CurrentSnapshot;

		foreach (object item in (IEnumerable)positions) {
			// Only entries of type iAc receive the current snapshot.
			if (item is iAc iAc) {
				iAc.whx(currentSnapshot);
			}
		}
	}

	protected override Size ArrangeOverride(Size finalSize) {
		// Bjf gets both the old and the new size, so arrangedSize must be overwritten only after
		// this call.
		if (arrangedSize != finalSize) {
			textView.QS6().Bjf(arrangedSize, finalSize);
		}

		textView.FS5().InvalidateRender();

		arrangedSize = finalSize;

		TextViewScrollState scrollState = textView.ScrollState;
		// For example, with a horizontal scroll of 30 and a width of 500, the rectangle is x=-30
		// and width 530, so the right edge stays at 500.
		Rectangle finalRect = new(
			-scrollState.HorizontalAmount,
			0,
			scrollState.HorizontalAmount + finalSize.Width,
			finalSize.Height
		);

		foreach (IUIElement item in MAR.jPN(this)) {
			if (item is MC mC) {
				mC.Q1j(textView as EditorView);
			}

			item.Arrange(finalRect);
		}

		return finalSize;
	}

	public DA7? vS4(string key) {
		foreach (DA7 item in positions) {
			if (((IKeyedObject)item).Key == key) {
				return item;
			}
		}

		return null;
	}

	public DA7? OSo(string key, Lazy<DA7>? defaultUiElementPositionValue) {
		DA7? da = vS4(key);

		// The lazy default is evaluated only when the key is missing. It is then added, so later
		// lookups find it.
		if (da == null && defaultUiElementPositionValue != null) {
			da = defaultUiElementPositionValue.Value;

			if (da != null) {
				AddPosition(da);
			}
		}

		return da;
	}

	public IList<DA7> LSM() {
		// This returns the live list, so direct edits skip the sorting and the child rebuild.
		return positions;
	}

	private void UpdateCursor() {
		if (textView == null) {
			return;
		}

		SyntaxEditor syntaxEditor = textView.SyntaxEditor;
		IUIElement mouseCaptureElement = ((IUIControl)syntaxEditor).MouseCaptureElement;
		Point point = syntaxEditor.PointToClient(Cursor.Position);

		// Without mouse capture, the cursor comes from the hit-tested element, or from the editor
		// if that element is not a UIElement. With capture, the cursor changes only if the
		// capturing element is both an IInputElement and a UIElement.
		if (mouseCaptureElement == null) {
			PointHitTestResult hitTestResult = ((IUIElement)syntaxEditor).HitTestRecursive(
				new PointHitTestParameters(point)
			);

			if (hitTestResult.Element != null && hitTestResult.Element is UIElement) {
				syntaxEditor.Cursor = ((UIElement)(object)hitTestResult.Element).GetCursor(point);
			} else {
				syntaxEditor.Cursor = syntaxEditor.GetCursor(point);
			}

			return;
		}

		if (mouseCaptureElement is IInputElement && mouseCaptureElement is UIElement) {
			syntaxEditor.Cursor = ((UIElement)mouseCaptureElement).GetCursor(point);
		}
	}

	protected override IList CreateChildren() {
		return new UIElementCollection(this);
	}

	public override Cursor GetCursor(Point point) {
		if (overrideCursor != null) {
			return overrideCursor;
		}

		Cursor? cursor = textView.GetCursor(point);

		if (cursor != null) {
			return cursor;
		}

		if (SSa()) {
			return Cursors.Arrow;
		}

		return Cursors.IBeam;
	}

	public bool SSa() {
		return useArrowCursor;
	}

	public void KSt(bool value) {
		if (useArrowCursor == value) {
			return;
		}

		useArrowCursor = value;

		UpdateCursor();
	}

	protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
		Size size = default(Size);

		if (textView != null && !textView.SyntaxEditor.IsMultiLine) {
			// A single-line editor gives its children unlimited height, so they measure at their
			// natural height.
			availableSize.Height = int.MaxValue;
		}

		IEnumerator enumerator = MAR.jPN(this).GetEnumerator();

		try {
			while (enumerator.MoveNext()) {
				UIElement uIElement = (UIElement)enumerator.Current;
				uIElement.Measure(graphics, availableSize);
				size.Width = Math.Max(size.Width, uIElement.DesiredSize.Width);
				size.Height = Math.Max(size.Height, uIElement.DesiredSize.Height);
			}
		} finally {
			if (enumerator is IDisposable disposable) {
				disposable.Dispose();
			}
		}

		EditorView? editorView = textView as EditorView;

		if (editorView != null && editorView.ACf()) {
			// This replaces the child-based size. For example, 40 plus 4 top and 4 bottom padding
			// gives 48, which is then limited to the available size.
			size = editorView.UCO(availableSize);
			Padding textAreaPadding = editorView.TextAreaPadding;
			size.Height += textAreaPadding.Top + textAreaPadding.Bottom;

			if (!double.IsPositiveInfinity(availableSize.Width)) {
				size.Width = Math.Min(availableSize.Width, size.Width);
			}

			if (!double.IsPositiveInfinity(availableSize.Height)) {
				size.Height = Math.Min(availableSize.Height, size.Height);
			}
		}

		return size;
	}

	public void WSe(Cursor? value) {
		overrideCursor = value;

		UpdateCursor();
	}

	internal static bool wcg() {
		return kcK == null;
	}

	internal static MF? PcW() {
		return kcK;
	}
}
