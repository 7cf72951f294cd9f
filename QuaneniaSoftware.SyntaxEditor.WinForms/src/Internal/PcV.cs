/*
 * Tracks caret state for a SyntaxEditor: the cached look of the caret, its blink cycle, and a
 * separate drop caret tied to one view. Settings are copied from the editor lazily by
 * EnsureSettings and kept until YpR drops them. Each timer tick flips isCaretVisible and re-arms
 * the timer. Bp7 forces a visibility and marks blinking suspended, so the next tick stops the
 * timer instead of flipping.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.Internal
{
	internal class PcV
	{
		private int blinkInterval;

		private Color caretColor;

		private CaretKind insertKind;

		private int insertWidth;

		private CaretKind overwriteKind;

		private int overwriteWidth;

		private TextPosition? dropPosition;

		private IEditorView dropView;

		private bool isOverwriteModeActive;

		private bool areSettingsCached;

		private bool isCaretVisible;

		private tnQ blinkTimer;

		private bool isBlinkSuspended;

		private SyntaxEditor editor;

		public Color dpe()
		{
			EnsureSettings();
			return caretColor;
		}

		public PcV(SyntaxEditor editor)
		{
			// These values apply until EnsureSettings first reads the editor's settings.
			blinkInterval = 500;
			insertWidth = 1;
			overwriteKind = CaretKind.Block;
			overwriteWidth = 1;
			if (editor == null)
			{
				throw new ArgumentNullException();
			}
			this.editor = editor;
			blinkTimer = editor.z8b().Xwa("Internal.SyntaxEditor.Caret.BlinkCallback", OnBlinkTimerTick);
		}

		public Rectangle Np1(ITextViewLine textViewLine, TextPosition position)
		{
			EnsureSettings();
			TextBounds characterBounds = textViewLine.GetCharacterBounds(position);
			CaretKind num = (isOverwriteModeActive ? overwriteKind : insertKind);
			// Width is clamped to 1..8. A 1-pixel caret is widened when zoomed out: zoom 0.5 gives
			// ceil(1 / 0.5) = 2, and zoom is floored at 0.25, so the widest result is 4.
			int num2 = Math.Max(1, Math.Min(8, isOverwriteModeActive ? overwriteWidth : insertWidth));
			if (num2 == 1)
			{
				double num3 = Math.Max(0.25, textViewLine.View.ZoomLevel);
				if (num3 < 1.0)
				{
					num2 = (int)Math.Ceiling((double)num2 / num3);
				}
			}
			// At a boundary between left-to-right and right-to-left text, a thin caret takes the
			// preceding character's rectangle while keeping the current character's direction.
			if (num == CaretKind.Thin && position.Character > 0 && position <= textViewLine.EndPosition)
			{
				TextBounds characterBounds2 = textViewLine.GetCharacterBounds(new TextPosition(position.Line, position.Character - 1, false));
				if (characterBounds2.IsYValid && characterBounds.IsRightToLeft != characterBounds2.IsRightToLeft)
				{
					characterBounds = new TextBounds(characterBounds2.Rect, characterBounds.IsRightToLeft);
				}
			}
			// Underline sits at the bottom of the cell and block fills it; thin hugs the left edge
			// for left-to-right text and the right edge otherwise.
			return num switch
			{
				CaretKind.HorizontalUnderline => new Rectangle(characterBounds.X, characterBounds.Height - num2, characterBounds.Width, num2), 
				CaretKind.Block => new Rectangle(characterBounds.X, 0, characterBounds.Width, characterBounds.Height), 
				_ => (!characterBounds.IsLeftToRight) ? new Rectangle(characterBounds.Right - num2, 0, num2, characterBounds.Height) : new Rectangle(characterBounds.X, 0, num2, characterBounds.Height), 
			};
		}

		public TextPosition? BpA(IEditorView view)
		{
			if (view == null || view != dropView)
			{
				return null;
			}
			return dropPosition;
		}

		public void Jpx(bool restartBlinking)
		{
			// The drop caret is cleared first; the normal caret then blinks again only when asked
			// and when the active view has focus.
			if (BpN())
			{
				dropView = null;
				dropPosition = null;
				editor.M8H(JcZ.DropCaret);
			}
			Bp7(visible: false);
			if (restartBlinking && editor.ActiveView.HasFocus)
			{
				BpI();
			}
			((Control)editor).Invalidate();
			editor.ResumePainting();
		}

		public void YpR()
		{
			caretColor = default(Color);
			// Forces the next EnsureSettings call to reread every setting from the editor.
			areSettingsCached = false;
		}

		public bool Tp4()
		{
			// Blinking counts as active only while the timer runs and no Bp7 suspension is
			// pending.
			if (isBlinkSuspended)
			{
				return false;
			}
			return blinkTimer.IsEnabled;
		}

		public bool BpN()
		{
			return dropPosition.HasValue;
		}

		public bool IsOverwriteModeActive
		{
			get
			{
				EnsureSettings();
				return isOverwriteModeActive;
			}
		}

		public bool Hpb()
		{
			return isCaretVisible;
		}

		private void SetCaretVisible(bool newVisibility)
		{
			if (isCaretVisible != newVisibility)
			{
				isCaretVisible = newVisibility;
				editor.M8H(JcZ.CursorVisibility);
			}
		}

		public void BpI()
		{
			SetCaretVisible(newVisibility: true);
			RestartBlinkTimer();
		}

		public void TpC()
		{
			if (Tp4())
			{
				BpI();
			}
		}

		public void Ap9(IEditorView view, TextPosition position)
		{
			// Notifications fire only when the view or the position changes, but every call shows
			// the caret and repaints.
			if (dropView != view || dropPosition != position)
			{
				dropView = view;
				dropPosition = position;
				editor.M8H(JcZ.DropCaret);
				editor.M8H(JcZ.CursorVisibility);
			}
			Bp7(visible: true);
			((Control)editor).Invalidate();
			editor.ResumePainting();
		}

		public void Bp7(bool visible)
		{
			// The forced visibility holds until BpI restarts blinking.
			isBlinkSuspended = true;
			SetCaretVisible(visible);
		}

		private void EnsureSettings()
		{
			if (!areSettingsCached)
			{
				caretColor = (editor.ActiveView.IsDefaultBackgroundColorLight ? Color.Black : Color.White);
				blinkInterval = Math.Max(0, editor.CaretBlinkInterval);
				insertKind = editor.CaretInsertKind;
				insertWidth = editor.CaretInsertWidth;
				overwriteKind = editor.CaretOverwriteKind;
				overwriteWidth = editor.CaretOverwriteWidth;
				isOverwriteModeActive = editor.IsOverwriteModeActive;
				areSettingsCached = true;
			}
		}

		private void OnBlinkTimerTick()
		{
			if (isBlinkSuspended)
			{
				isBlinkSuspended = false;
				blinkTimer.Stop();
			}
			else
			{
				SetCaretVisible(!Hpb());
				// With a zero interval the timer is not re-armed here.
				if (blinkInterval > 0)
				{
					blinkTimer.Start(blinkInterval);
				}
			}
		}

		private void RestartBlinkTimer()
		{
			isBlinkSuspended = false;
			if (blinkInterval > 0)
			{
				blinkTimer.Start(blinkInterval);
			}
			else
			{
				blinkTimer.Stop();
			}
		}
	}
}
