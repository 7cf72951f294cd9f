using System;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal{
	/// <summary>
	/// Adds start, stop and destroy members to a keyed object. Start takes the tick count to begin
	/// from.
	/// </summary>
	internal interface IStartableKeyedObject : IKeyedObject {
		/// <summary>
		/// Destroys the object.
		/// </summary>
		void Destroy();
		
		/// <summary>
		/// Returns a value indicating whether the object is enabled.
		/// </summary>
		/// <value><c>true</c> if the object is enabled; otherwise, <c>false</c>.</value>
		bool IsEnabled { get; }
		
		/// <summary>
		/// Starts the object.
		/// </summary>
		/// <param name="startTickCount">The tick count to start with.</param>
		void Start(int startTickCount);
		
		/// <summary>
		/// Stops the object.
		/// </summary>
		void Stop();
	}
}
namespace QuaneniaSoftware.Internal {
	internal class LineColumnPosition {

		private int line;
		private int columnIndex;

		public LineColumnPosition(int line, int columnIndex) {
			this.Line = line;
			this.ColumnIndex = columnIndex;
		}
		
		/// <summary>
		/// Compares this instance to a given object.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance.</param>
		/// <returns><c>true</c> if the instance and the specified object are equal; otherwise <c>false</c>.</returns>
		public override bool Equals(object obj) {
			// Any LineColumnPosition, including a subclass, matches on Line and ColumnIndex. Null
			// and other types give false.
			if (obj is LineColumnPosition) {
				var o = (LineColumnPosition)obj;
				return (this.Line == o.Line && this.ColumnIndex == o.ColumnIndex);
			} else {
				return false;
			}
		}
		
		/// <summary>
		/// Returns a hash code value representing an instance.
		/// </summary>
		/// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
		public override int GetHashCode() {
			// Equal positions hash equally, but swapped pairs collide: (1, 2) and (2, 1) both hash
			// to 3.
			return (this.Line ^ this.ColumnIndex);
		}
		
		/// <summary>
		/// Gets or sets the column index.
		/// </summary>
		/// <value>The column index.</value>
		public int ColumnIndex {
			get {return this.columnIndex; }
			// Private setters fix both values at construction, so the hash stays stable while the
			// object is used as a key.
			private set { this.columnIndex = value; }
		}

		/// <summary>
		/// Gets or sets the line.
		/// </summary>
		/// <value>The line.</value>
		public int Line {
			get { return this.line; }
			private set { this.line = value; }
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.</returns>
		public override string ToString() {
			return "(Line " + this.Line.ToString() + ", ColumnIndex " + this.ColumnIndex.ToString() + ")";
		}
	}

}
