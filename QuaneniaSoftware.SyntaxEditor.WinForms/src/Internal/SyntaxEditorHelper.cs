using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Input;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a collection of <see cref="TextPositionRange"/> objects.
	/// </summary>
	internal class TextPositionRangeCollection : ITextPositionRangeCollection
	{
		private SelectionModes													selectionMode					= SelectionModes.ContinuousStream;	// The selection mode
		private List<TextPositionRange>											positionRanges					= new List<TextPositionRange>( 1 );	// The collection of position ranges
		private IList<int>														pixelStartPositionsForPositions;									// The collection of pixel start positions for the positions
		private int																primaryIndex;										// The primary index

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPositionRangeCollection"/> class.
		/// </summary>
		public TextPositionRangeCollection() : base()
			=> Add( default( TextPositionRange ), false, false );
		
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			=> GetEnumerator();
		
		/// <summary>
		/// Joins overlapping position ranges.
		/// </summary>
		private void															JoinOverlaps()
		{
			// Join any adjacent position ranges that overlap
			for ( int joinIndex = 0; joinIndex < positionRanges.Count - 1; joinIndex++ )
			{
				TextPositionRange			joinRange1								= positionRanges[ joinIndex ];
				TextPositionRange			joinRange2								= positionRanges[ joinIndex + 1 ];
				// Touching ranges also merge, because last >= first. Example: [0-3] and [3-5]
				// become [0-5].
				if ( joinRange1.LastPosition >= joinRange2.FirstPosition )
				{
					// Create the new position range
					TextPositionRange	joinedRange							= TextPositionRange.Union( joinRange1, joinRange2 );

					// Maintain the direction of the primary position range
					if ( ( primaryIndex == joinIndex + 1 ) && ( !joinRange2.IsNormalized ) )
						joinedRange												= new TextPositionRange( joinedRange.EndPosition, joinedRange.StartPosition );
					
					// Replace the selection ranges
					positionRanges[ joinIndex ]								= joinedRange;
					positionRanges.RemoveAt( joinIndex + 1 );
					// The pixel list runs parallel to the ranges and must lose the same entry to
					// stay index-aligned.
					if ( pixelStartPositionsForPositions != null )
						pixelStartPositionsForPositions.RemoveAt( joinIndex + 1 );
					
					// Maintain the primary selection range
					if ( primaryIndex > joinIndex )
						primaryIndex--;
					joinIndex--;
				}
			}
		}

		/// <summary>
		/// Joins the position range at the specified index with any following position ranges that overlap it, assuming that the position ranges are sorted.
		/// </summary>
		/// <param name="index">The index of the position range.</param>
		private void															JoinPixelStartPositionsForPositions(int index)
		{
			while ( index < positionRanges.Count - 1 )
			{
				TextPositionRange											positionRange1					= positionRanges[ index ];
				TextPositionRange											positionRange2					= positionRanges[ index + 1 ];
				// Stops at the first range that does not overlap. This relies on the list being
				// sorted by first position.
				if ( !( positionRange1.LastPosition >= positionRange2.FirstPosition ) )
					break;

				// Replace the selection ranges
				positionRanges[ index ]										= TextPositionRange.Union( positionRange1, positionRange2 );
				positionRanges.RemoveAt( index + 1 );
				if ( pixelStartPositionsForPositions != null )
					pixelStartPositionsForPositions.RemoveAt( index + 1 );
				
				// Maintain the primary selection range
				if ( primaryIndex > index )
					primaryIndex--;
			}
		}
		
		/// <summary>
		/// Adds a position range.
		/// </summary>
		/// <param name="positionRange">The position range to add.</param>
		/// <param name="isPrimary">A value indicating if the position range is the primary of the collection.</param>
		/// <param name="join">A value indicating if position ranges should be joined on the additional of new positions.</param>
		/// <returns>Returns <c>true</c> if the collection has changed; otherwise, <c>false</c>.</returns>
		public bool Add( TextPositionRange positionRange, bool isPrimary, bool join )
		{
			// Invalidate the pixel start positions
			InvalidatePixelStartPositionsForPositions();
			int														index							= 0;
			
			if ( positionRanges.Count > 0 )
			{
				TextPosition										firstPostion					= positionRange.FirstPosition;
				TextPositionRange									lastPositionRange				= positionRanges[ positionRanges.Count - 1 ];

				// Fast path: a range starting after the current last range is appended without
				// searching.
				if ( firstPostion > lastPositionRange.LastPosition )
				{
					// We can quickly see the selection range will be added to the end
					index												= positionRanges.Count;
				}
				else
				{
					// Find the insertion index of the selection range
					index												= BinarySearch( firstPostion );
					// A negative result is the bitwise complement of the insertion index, so
					// flipping it gives the slot that keeps the list sorted.
					if ( index < 0 )
						index												= ~index;
						
					// The toggle-and-absorb logic runs only when joining is requested and there is
					// more than one range. A lone range falls through to the union branch below
					// instead.
					if ( ( join ) && ( positionRanges.Count > 1 ) )
					{
						// If we aren't past the end, check if any position ranges are simply removed
						if ( index < positionRanges.Count )
						{
							TextPositionRange							testPositionRange				= positionRanges[ index ];
							// Adding a range equal to an existing one, ignoring direction, removes
							// it instead. Adding the same range twice with join therefore toggles
							// it off, and false reports that nothing was added.
							if ( testPositionRange.NormalizedTextPositionRange == positionRange.NormalizedTextPositionRange )
							{
								// Remove the position range
								positionRanges.RemoveAt( index );

								// Decrease the primary index if necessary
								if ( primaryIndex >= index )
									primaryIndex									= Math.Max( 0, primaryIndex - 1 );
									
								// The primary index is clamped at 0, so removing range 0 while it
								// is primary leaves the new first range as primary.
								return false;
							}
						}
							
						// If we aren't at the very beginning, walk back
						if ( ( index > 0 ) && ( positionRanges[ index - 1 ].LastPosition >= firstPostion ) )
						{
							// The previous range reaches into the new one, so it is dropped and
							// the new range takes its slot. Its extent is not unioned in; only the
							// new range survives.
							index												= index - 1;
							positionRanges.RemoveAt( index );
							
							// Decrease the primary index if necessary
							if ( primaryIndex >= index )
								primaryIndex									= Math.Max( 0, primaryIndex - 1 );
						}
						
						// Every following range that starts at or before the new range's end is
						// swallowed. The sort order means the loop can stop at the first one that
						// starts later.
						TextPosition										positionRangeLastPosition		= positionRange.LastPosition;
						while ( index < positionRanges.Count )
						{
							TextPositionRange								testPositionRange				= positionRanges[ index ];

							if ( testPositionRange.FirstPosition <= positionRangeLastPosition )
							{
								positionRanges.RemoveAt( index );
								
								// Decrease the primary index if necessary
								if ( primaryIndex >= index )
									primaryIndex									= Math.Max( 0, primaryIndex - 1 );
							}
							else
								break;
						}
					}
					else
					{
						// If we aren't at the very beginning, walk back
						if ( index > 0 )
						{
							TextPositionRange								testPositionRange				= positionRanges[ index - 1 ];
							if ( testPositionRange.LastPosition >= firstPostion )
							{
								// Adjust the range to be joined
								positionRange										= TextPositionRange.Union( testPositionRange, positionRange );
								// The union replaces the previous range in place. The
								// pre-decrement makes index point at it, so the primary index and
								// the forward join use the merged slot.
								positionRanges[ --index ]							= positionRange;

								// Set the primary index if necessary
								if ( isPrimary )
									primaryIndex										= index;
									
								// Join any following position ranges that now overlap
								JoinPixelStartPositionsForPositions( index );
								
								return true;
							}
						}
					}
				}
			}
			
			// Add the selection range
			positionRanges.Insert( index, positionRange );
			
			// Set the primary index if necessary
			if ( isPrimary )
				primaryIndex											= index;
			else if ( ( primaryIndex >= index ) && ( positionRanges.Count > 1 ) )
				primaryIndex++;
				
			// Join any following position ranges that now overlap
			JoinPixelStartPositionsForPositions( index );
			
			return true;
		}
		
		/// <summary>
		/// Performs a binary search of the collection to find the available insertion index of the position.
		/// </summary>
		/// <param name="position">The position to search for.</param>
		/// <returns>
		/// The index of the specified argument in the sorted collection, if item exists; otherwise, the
		/// index of the first element greater than position. If all the elements of the sorted
		/// collection are less than position, the return value is a negative number which is the
		/// bitwise complement of the index of the last element plus 1.
		/// </returns>
		public int BinarySearch( TextPosition position )
		{
			int														min								= 0;
			int														max								= positionRanges.Count - 1;
			
			while ( min <= max )
			{
				// Midpoint probe. Ranges are kept sorted and non-overlapping, so comparing against
				// each range's last position is enough to pick a half.
				int													index							= ( min + max ) / 2;
				TextPositionRange									positionRange					= positionRanges[ index ];
				
				// A position equal to a range's first position counts as a hit, so an empty range
				// at that spot is still found.
				if ( ( positionRange.Contains( position ) ) || ( positionRange.FirstPosition == position ) )
					return index;
				else if ( positionRange.LastPosition > position )
					max													= index - 1;
				else
					min													= index + 1;
			}
			
			// After the loop, max is the last range that ends at or before the position, or -1.
			// Example: ranges [0-2] and [5-7] searching 4 ends with max 0; [0-2] ends before 4, so
			// the result is ~1 (-2) and the caller inserts at index 1.
			if ( max >= 0 )
			{
				if ( positionRanges[ max ].LastPosition > position )
					return ~max;
				else
					return ~( max + 1 );
			}
			else
				return -1;
		}

		/// <summary>
		/// Changes the selection mode to the specified value.
		/// </summary>
		/// <param name="mode">The new mode.</param>
		/// <exception cref="ArgumentException"><paramref name="mode"/> does not contain a valid value.</exception>
		public void															ChangeMode( SelectionModes mode )
		{
			if ( mode == SelectionModes.None )
				return;
				
			if ( ( mode != SelectionModes.Block ) && ( mode != SelectionModes.ContinuousStream ) )
				throw new ArgumentException( QuaneniaSoftware.Products.SyntaxEditor.SR.GetString( QuaneniaSoftware.Products.SyntaxEditor.SRName.ExInvalidSelectionMode ) );
				
			selectionMode															= mode;
		}
		
		/// <summary>
		/// Gets the number of intervals contained in the collection.
		/// </summary>
		public int Count
			=> positionRanges.Count;

		/// <summary>
		/// Returns an enumerator that iterates through the interval scheme.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the interval scheme.</returns>
		public IEnumerator< TextPositionRange > GetEnumerator()
			=> positionRanges.GetEnumerator();
		
		/// <summary>
		/// Invalidates the position start positions for the collection.
		/// </summary>
		public void															InvalidatePixelStartPositionsForPositions()
			=> pixelStartPositionsForPositions									= null;
			
		/// <summary>
		/// Gets if this is a block selection.
		/// </summary>
		public bool IsBlock
			=> ( selectionMode == SelectionModes.Block );

		/// <summary>
		/// Gets the mode of the selection.
		/// </summary>
		public SelectionModes SelectionMode
			=> selectionMode;

		/// <summary>
		/// Gets the primary <see cref="TextPositionRange"/> in the collection.
		/// </summary>
		public TextPositionRange Primary
			=> this[ primaryIndex ];

		/// <summary>
		/// Gets the index of the primary <see cref="TextPositionRange"/> in the collection.
		/// </summary>
		public int PrimaryIndex
			=> primaryIndex;

		/// <summary>
		/// Gets or sets a collection of pixel start positions for each position range, if any.
		/// </summary>
		public IList<int> PixelStartPositionsForPositions
		{
			get => pixelStartPositionsForPositions;
			set
			{
				// A pixel list whose count differs from the range count cannot be matched index by
				// index, so it is discarded and stored as null.
				if ( ( value != null ) && ( positionRanges.Count != value.Count ) )
					value													= null;
					
				pixelStartPositionsForPositions							= value;
			}
		}
		
		/// <summary>
		/// Resets the collection to contain the single specified position range.
		/// </summary>
		/// <param name="positionRange">The position range.</param>
		public void ReplaceAll( TextPositionRange positionRange )
		{
			// With a single range the count is unchanged, so the range is overwritten in place and
			// the primary index stays 0.
			if ( positionRanges.Count == 1 )
				positionRanges[ 0 ]											= positionRange;
			else
			{
				// Clear and set the new range
				InvalidatePixelStartPositionsForPositions();
				positionRanges.Clear();
				Add( positionRange, true, false );
			}
		}
		
		/// <summary>
		/// Replaces all of the current position ranges with the specified ones.
		/// </summary>
		/// <param name="newPositionRanges">The new position ranges.</param>
		/// <param name="newPrimaryIndex">The new primary range index; otherwise <c>null</c> to maintain the existing one.</param>
		public void ReplaceAll( TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null )
		{
			// Sorting by first position is needed because the copy below overwrites by index and
			// expects sorted order before overlaps are merged.
			if ( newPositionRanges.Length == positionRanges.Count )
			{
				// If the current position range count matches the new position range count, replace entire array contents
				Array.Sort( newPositionRanges, ( x, y ) => x.FirstPosition.CompareTo( y.FirstPosition ) );

				for ( int i = newPositionRanges.Length - 1; i >= 0; i-- )
					positionRanges[ i ]										= newPositionRanges[ i ];

				// Sanity check to ensure list doesn't have overlaps
				JoinOverlaps();
			}
			else
			{
				InvalidatePixelStartPositionsForPositions();
				positionRanges.Clear();
				
				foreach ( var item in newPositionRanges )
					Add( item, newPrimaryIndex == null, false );

				// Make sure that there is at least a single position range in the collection
				if ( positionRanges.Count == 0 )
					Add( default( TextPositionRange ), newPrimaryIndex == null, false );
			}
			
			if ( newPrimaryIndex != null )
				primaryIndex													= Math.Max( 0, Math.Min( positionRanges.Count - 1, newPrimaryIndex.Value ) );
		}

		/// <summary>
		/// Gets a particular position range in the current collection.
		/// </summary>
		public TextPositionRange this[ int index ]
			=> positionRanges[ index ];
	}

	/// <summary>
	/// Represents the state of the selection state that was holding
	/// </summary>
	internal class EditorViewSelectionState : IEditorViewSelectionState
	{
		private SelectionModes													selectionMode;
		private ITextSnapshot													snapshot;
		private TextRangeTrackingModes											trackingModes;
		private IEditorView														view;
		private ITextPositionRangeCollection									ranges;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewSelectionState"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> whose state was saved.</param>
		/// <param name="ranges">A collection of <see cref="TextPositionRange"/> objects representing the selections.</param>
		/// <param name="selectionMode">The selection mode.</param>
		/// <param name="snapshot">The <see cref="ITextSnapshot"/> for the ranges.</param>
		/// <param name="trackingModes">The tracking modes to use when restoring the state.</param>
		internal EditorViewSelectionState( IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes )
		{
			// Validate
			if ( view == null )
				throw new ArgumentNullException( "view" );
			if ( ranges == null )
				throw new ArgumentNullException( "ranges" );

			// Set values
			this.view												= view;
			this.Ranges												= ranges;
			this.selectionMode										= selectionMode;
			// A null snapshot means the ranges are read against the view's snapshot at save time.
			this.snapshot											= snapshot ?? view.CurrentSnapshot;
			this.trackingModes										= trackingModes;
		}
		
		/// <summary>
		/// Gets the text position ranges that represent the selection state.
		/// </summary>
		public ITextPositionRangeCollection Ranges
		{
			get => ranges;
			private set => ranges = value;
		}

		/// <summary>
		/// Restores the currently active selection(s) to the state that was saved.
		/// </summary>
		public void Restore()
			=> Restore( false );

		/// <summary>
		/// Restores the currently active selection(s) to the state that was saved.
		/// </summary>
		/// <param name="collapseToEdge">A value indicating whether the selection should collapse to the edge of the spans.</param>
		public void Restore( bool collapseToEdge )
		{
			// Get the current snapshot
			ITextSnapshot											snapshot				= view.CurrentSnapshot;
			// Ranges saved against a different document cannot be translated, so restore does
			// nothing.
			if ( this.snapshot.Document != snapshot.Document )
				return;

			// Restore the state but with translated spans
			TextPositionRange[]										positionRangesArray		= Ranges.ToArray();
			// Each slot is rebuilt from its own saved range only, so the copied array can be
			// overwritten in place.
			for ( int index = positionRangesArray.Length - 1; index >= 0; index-- )
			{
				// Get the virtual space deltas of the position range being restored
				TextPositionRange									sourcePositionRange		= positionRangesArray[ index ];
				// Virtual space: the number of lines the start lies past the saved snapshot's end.
				// Tracking cannot carry these, so they are re-added after translation. Example: 10
				// lines with the start on line 12 gives 3.
				int													startLineDelta			= Math.Max( 0, sourcePositionRange.StartPosition.Line + 1 - this.snapshot.Lines.Count );
				// When the line itself is virtual, the whole character offset is virtual.
				// Otherwise only the part past the line's length counts. Example: line length 4
				// and character 6 give 2.
				int													startCharacterDelta		= Math.Max( 0, startLineDelta > 0 ? sourcePositionRange.StartPosition.Character : sourcePositionRange.StartPosition.Character - this.snapshot.Lines[ sourcePositionRange.StartPosition.Line ].Length );
				
				int													endLineDelta;
				int													endCharacterDelta;
				// For an empty range the end deltas must equal the start deltas so the caret stays
				// a single point.
				if ( sourcePositionRange.IsZeroLength )
				{
					endLineDelta											= startLineDelta;
					endCharacterDelta										= startCharacterDelta;
				}
				else
				{
					endLineDelta											= Math.Max( 0, sourcePositionRange.EndPosition.Line + 1 - this.snapshot.Lines.Count );
					endCharacterDelta										= Math.Max( 0, endLineDelta > 0 ? sourcePositionRange.EndPosition.Character : sourcePositionRange.EndPosition.Character - this.snapshot.Lines[ sourcePositionRange.EndPosition.Line ].Length );
				}
				
				// Collapsing drops all virtual-space deltas so the result lands on real text.
				if ( collapseToEdge )
				{
					startLineDelta											= 0; 
					startCharacterDelta										= 0; 
					endLineDelta											= 0;
					endCharacterDelta										= 0;

					// Remove the virtual tracking modes
					if ( selectionMode == SelectionModes.Block )
						trackingModes											&= ~TextRangeTrackingModes.Virtual;
				}
				
				// Restore the selection
				TextRange												textRange				= this.snapshot.PositionRangeToTextRange( sourcePositionRange );
				
				// Translate the text range, normalizing first
				TextSnapshotRange										normalizedTextRange		= new TextSnapshotRange( this.snapshot, textRange ).TranslateTo( snapshot, trackingModes );
				// Translation normalizes the range, so a reversed original is flipped back to keep
				// the caret at the same edge.
				TextPositionRange										normalizedPositionRange	= textRange.IsNormalized ? normalizedTextRange.PositionRange : new TextPositionRange( normalizedTextRange.EndPosition, normalizedTextRange.StartPosition );
				
				// Adjust the positions, possibly handling the case of collapse to edge for virtual space
				TextPosition											endPosition				= new TextPosition( normalizedPositionRange.EndPosition.Line + endLineDelta, normalizedPositionRange.EndPosition.Character + endCharacterDelta );
				TextPosition											startPosition;
				if ( collapseToEdge )
				{
					// A block collapses to a column. The start is moved from the end by the
					// original line span, so the block keeps its height.
					if ( selectionMode == SelectionModes.Block )
						startPosition											= view.PositionFinder.GetPositionForLineDelta( normalizedPositionRange.EndPosition, normalizedPositionRange.StartPosition.Line - normalizedPositionRange.EndPosition.Line, null, true ); // Move to original line
					else
						startPosition											= endPosition;
				}
				else
					startPosition											= new TextPosition( normalizedPositionRange.StartPosition.Line + startLineDelta, normalizedPositionRange.StartPosition.Character + startCharacterDelta );

				// Update the copied array
				positionRangesArray[ index ]							= new TextPositionRange( startPosition, endPosition );
			}
			
			// Handle special case of reselecting a block collapsed to edge
			if ( ( selectionMode == SelectionModes.Block ) && ( positionRangesArray.Length == 1 ) )
				view.Selection.SelectRange( positionRangesArray[ 0 ], selectionMode );
			else
				view.Selection.SelectRanges( positionRangesArray, Ranges.PrimaryIndex );
		}
	}

	/// <summary>
	/// Manages the visibility of mouse cursor controls while the user has a control key pressed.
	/// </summary>
	internal class HideMouseCursorWhileCtrlDownHelper
	{
		#region Type: StatePair
		/// <summary>
		/// Represents a state pair.
		/// </summary>
		private class StatePair
        {
            /// <summary>
            /// A weak reference keeps a registered control from being held alive by this helper.
            /// GetControl returns null once it is collected.
            /// </summary>
            private WeakReference												controlReference;
            private double														controlKeyDownOpacity;

			/// <summary>
			/// Initializes a new instance of the <see cref="StatePair"/> class.
			/// </summary>
			/// <param name="control">The control.</param>
			/// <param name="controlKeyDownOpacity">The opacity when a control key is pressed.</param>
			public StatePair(Control control, double controlKeyDownOpacity)
			{
				// Validate
				if (control == null)
					throw new ArgumentNullException("control");
				
				// Set values
				this.controlReference = new WeakReference(control);
				this.ControlKeyDownOpacity = controlKeyDownOpacity;
			}
			
			/// <summary>
			/// Gets the opacity when a control key is pressed
			/// </summary>
			public double ControlKeyDownOpacity
			{
				get => controlKeyDownOpacity;
				private set => controlKeyDownOpacity = value;
			}

			/// <summary>
			/// Gets a reference to the control.
			/// </summary>
			/// <returns>A reference to the control; otherwise <c>null</c> if the control has been garbage-collected.</returns>
			public Control GetControl()
			{
				// Get the target and make sure it's still alive
				if (controlReference != null)
				{
					// Once the target is found dead, the reference is dropped so later calls skip
					// the check.
					if (controlReference.IsAlive)
						return (controlReference.Target as Control);
					else
						controlReference = null;
				}
				
				// Fallback that we couldn't find the control
				return null;
			}
		}
		#endregion
		
		#region State
		/// <summary>
		/// Represents the current helper state.
		/// </summary>
		private enum State
		{
			KeyUp,
			KeyDownPending,
			KeyDown,
		}
		#endregion

		private List<StatePair>													stateList;				// The list of state pairs
		private ElapsedTimer													elapsedTimer;			// The helper timer
		private State															state					= State.KeyUp;			// The current state
		
		/// <summary>
		/// Initializes a new instance of the <see cref="HideMouseCursorWhileCtrlDownHelper"/> class.
		/// </summary>
		public HideMouseCursorWhileCtrlDownHelper(UI.WinForms.Controls.SyntaxEditor.SyntaxEditor syntaxEditor) : base()
		{
			// Validate
			if (syntaxEditor == null)
				throw new ArgumentNullException("syntaxEditor");
			
			// Add timer
			this.elapsedTimer = syntaxEditor.GetTimerManager().GetTimer("Internal:HideMouseCursorWhileCtrlDown", this.OnTimerElapsed);
		}
		
		/// <summary>
		/// Gets if the modifier key combination that fades the controls is down.
		/// </summary>
		/// <returns><c>true</c> if the modifier key combination is down; otherwise <c>false</c>.</returns>
		private static bool IsControlDown()
		{
			// True only when Ctrl is held and Shift is not.
			ModifierKeys											modifierKeys					= Keyboard.GetModifierKeys();
			bool													isCtrlKeyDown					= ( ( modifierKeys & ModifierKeys.Control ) == ModifierKeys.Control );
			bool													isShiftKeyDown					= ( ( modifierKeys & ModifierKeys.Shift ) == ModifierKeys.Shift );
			return ( ( isCtrlKeyDown ) && ( !isShiftKeyDown ) );
		}
		
		/// <summary>
		/// Finds the index of a particular control.
		/// </summary>
		/// <param name="control">The control to find.</param>
		/// <returns>The index of the control; otherwise -1.</returns>
		private int FindControlIndex(Control control)
		{
			// Find the position of the control's state pair
			int														index							= -1;
			if (stateList != null)
			{
				// Walking backwards lets dead pairs be removed without skipping entries. A found
				// index above a removed pair is shifted down to stay valid.
				for (int pairIndex = stateList.Count - 1; pairIndex >= 0; pairIndex--)
				{
					Control											currentControl					= stateList[pairIndex].GetControl();

					// Handle the rare case of dereferenced controls
					if (currentControl == null)
					{
						stateList.RemoveAt(pairIndex);
						if (index != -1)
							index--;
					}
					else if (currentControl == control)
						index = pairIndex;
				}
			}

			return index;
		}

		/// <summary>
		/// Returns a value indicating whether the specified <see cref="KeyEventArgs"/> matches our monitored key combinations.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		/// <returns>
		/// Returns <c>true</c> if the specified key combination was found; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsSpecifiedKeyCode(KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				// These are the KeyData values that arrive when the modifier key itself is
				// pressed, so only that key starts the fade.
				case Keys.LButton | Keys.ShiftKey | Keys.Control:	// These contextual keys are weird, but this is what comes through on the KeyData
				case Keys.RButton | Keys.ShiftKey | Keys.Alt:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Called when the global timer elapses.
		/// </summary>
		private void OnTimerElapsed()
		{
			// Only transition while a fade is pending
			if (state != State.KeyDownPending)
				return;

			// Check which state we're transitioning to
			if (HideMouseCursorWhileCtrlDownHelper.IsControlDown())
				OnTimerElapsed_FadeDown();
			else
				OnTimerElapsed_FadeUp();
		}

		/// <summary>
		/// Called when the global timer elapses while transitioning to the key down state.
		/// </summary>
		private void OnTimerElapsed_FadeDown()
		{
			if (state == State.KeyDown)
				return;

			// Backwards for the same reason, so dead controls can be removed mid-loop.
			int														index							= ( ( stateList == null ) ? -1 : ( stateList.Count - 1 ) );
			while (index >= 0)
			{
				StatePair											pair							= stateList[index];
				Control												control							= pair.GetControl();
				
				if (control != null)
					HideMouseCursorWhileCtrlDownHelper.Setstate_FadeControl(control, pair.ControlKeyDownOpacity, 200);
				else
					stateList.RemoveAt(index);
					
				index--;
			}

			// Set after all controls are processed. A repeat call returns early through the
			// KeyDown check.
			this.state = State.KeyDown;
		}
		
		/// <summary>
		/// Called when the global timer elapses while transitioning to the key up state.
		/// </summary>
		private void OnTimerElapsed_FadeUp()
		{
			if (state == State.KeyUp)
				return;

			int														index							= ( ( stateList == null ) ? -1 : ( stateList.Count - 1 ) );
			while (index >= 0)
			{
				StatePair											pair							= stateList[index];
				Control												control							= pair.GetControl();
				
				if (control != null)
					HideMouseCursorWhileCtrlDownHelper.Setstate_FadeControl(control, 1d, 100);
				else
					stateList.RemoveAt(index);
					
				index--;
			}

			this.state = State.KeyUp;
		}

		/// <summary>
		/// Called when the Ctrl key is no longer down.
		/// </summary>
		public void OnControlDown()
			=> OnTimerElapsed_FadeUp();

		/// <summary>
		/// Called when the key down event is raised on the editor.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		public void OnEditorKeyDown(KeyEventArgs e)
		{
			// Ignore other keys while in the normal state
			if ((!IsSpecifiedKeyCode(e)) && (this.state == State.KeyUp))
				return;

			// Start fading if the key is down; otherwise return to normal
			if (HideMouseCursorWhileCtrlDownHelper.IsControlDown())
				OnStartFading();
			else
				OnTimerElapsed_FadeUp();
		}

		/// <summary>
		/// Called when a control should start fading.
		/// </summary>
		private void OnStartFading()
		{
			if (state == State.KeyUp)
			{
				state = State.KeyDownPending;
				
				// The body runs at most once. The timer is started with a 500 delay only if it is
				// not already running, and the fade waits for it to elapse.
				while (!this.elapsedTimer.IsEnabled)
				{
					this.elapsedTimer.Start(500);
					return;
				}
			}
		}

		/// <summary>
		/// Registers a new control as one that the mouse pointer should fade.
		/// </summary>
		/// <param name="control">The control to register.</param>
		/// <param name="controlKeyDownOpacity">The opacity at which to set the control when the key is down.</param>
		public void RegisterControl(Control control, double controlKeyDownOpacity)
		{
			if (control != null)
			{
				// Ignore controls that would not fade
				if (controlKeyDownOpacity == 1d)
					return;
				
				// Don't add a control more than once
				if (this.stateList == null)
					this.stateList = new List<StatePair>();
				// FindControlIndex also prunes collected controls as a side effect.
				if (this.FindControlIndex(control) == -1)
					this.stateList.Add(new StatePair(control, controlKeyDownOpacity));

				// Start transition if necessary
				this.elapsedTimer.Stop();	// Don't let the transition work while registering
			}
		}
		
		/// <summary>
		/// Changes the opacity of the specified control.
		/// </summary>
		private static void Setstate_FadeControl(Control control, double toValue, int duration)
		{
            control.Visible = true;
		}

		/// <summary>
		/// Unregisters a control that was previously registered.
		/// </summary>
		/// <param name="control">The control to unregister.</param>
		public void UnregisterControl(Control control)
		{
			if (control != null)
			{
				// Handle if in the list
				int													index							= this.FindControlIndex(control);
				// The index comes from FindControlIndex after its pruning, so it matches the
				// current list.
				if (index != -1)
					this.stateList.RemoveAt(index);
			}
		}
	}
}
