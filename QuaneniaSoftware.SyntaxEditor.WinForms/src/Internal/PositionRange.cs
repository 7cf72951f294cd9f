namespace QuaneniaSoftware.Internal
{
	using System;

	/// <summary>Encapsulates a pair of positions used to define a range.</summary>
	internal class PositionRange
	{
		#region Fields
		/// <summary>The start position in the range.</summary>
		private int startPosition;

		/// <summary>The end position in the range.</summary>
		private int endPosition;
		#endregion

		/// <summary>
		/// Stays null until assigned elsewhere; callers should check IsSharedInstanceMissing before
		/// using GetSharedInstance.
		/// </summary>
		internal static PositionRange sharedInstance;

		/// <summary>Initializes a new instance of the PositionRange class.</summary>
		/// <param name="start">A start position.</param>
		/// <param name="end">An end position.</param>
		public PositionRange(int start, int end)
		{
			// Runs before the positions are assigned, on every construction.
			RuntimeInitializer.Initialize();
			this.SetStartPosition(start);
			this.SetEndPosition(end);
		}

		#region Methods

		/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
		/// <param name="obj">Any type.</param>
		/// <returns>true if the two objects are equal; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;
			// A null reference also fails the is test, so the null check above only returns early.
			if (!(obj is PositionRange))
				return false;

			// Only start and end are compared, so two separate instances with the same positions
			// are equal.
			PositionRange other = (PositionRange)obj;
			if (this.GetStartPosition() != other.GetStartPosition())
				return false;
			return this.GetEndPosition() == other.GetEndPosition();
		}

		/// <summary>Generates a hash code that is suitable for use in hashing algorithms and data structures.</summary>
		/// <returns>A hash code for the current <see cref="Object"></see>.</returns>
		public override int GetHashCode()
		{
			// XOR of the two positions: equal ranges give equal hashes, as Equals requires, but
			// (3,5) and (5,3) both give 6, and any range with start equal to end gives 0.
			return this.GetStartPosition() ^ this.GetEndPosition();
		}

		/// <summary>Returns a <see cref="String"></see> that represents the current <see cref="Object"></see>.</summary>
		/// <returns>A <see cref="String"></see> that represents the current <see cref="Object"></see>.</returns>
		public override string ToString()
		{
			// The start and end values appear in order, separated by fixed text pieces.
			return EncodedStrings.Get(35782) + GetStartPosition().ToString() + EncodedStrings.Get(35800) + GetEndPosition().ToString() + EncodedStrings.Get(4606);
		}

		/// <summary>Gets the start position in the range.</summary>
		/// <returns>An <see cref="Int32"></see>.</returns>
		public int GetStartPosition()
		{
			return this.startPosition;
		}

		/// <summary>Sets the start position in the range.</summary>
		/// <param name="value">An <see cref="Int32"></see>.</param>
		private void SetStartPosition(int value)
		{
			startPosition = value;
		}

		/// <summary>Gets the end position in the range.</summary>
		/// <returns>An <see cref="Int32"></see>.</returns>
		public int GetEndPosition()
		{
			return this.endPosition;
		}

		/// <summary>Sets the end position in the range.</summary>
		/// <param name="value">An <see cref="Int32"></see>.</param>
		private void SetEndPosition(int value)
		{
			endPosition = value;
		}
		#endregion

		internal static bool IsSharedInstanceMissing()
		{
			return sharedInstance == null;
		}

		internal static PositionRange GetSharedInstance()
		{
			// May return null.
			return sharedInstance;
		}
	}
}
