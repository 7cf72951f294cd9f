using System;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Encapsulates a pair of integer coordinates.
    /// </summary>
    internal class CoordinatePair
    {
        // Private members
        private int _x;
        /// <summary>
        /// The fields are set only through the private setters in the constructor, so a pair never
        /// changes once built.
        /// </summary>
        private int _y;

        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinatePair"/> class.
        /// </summary>
        /// <param name="x">The x-coordinate.</param>
        /// <param name="y">The y-coordinate.</param>
        public CoordinatePair(int x, int y)
        {
            // A pair never changes after construction, which keeps its hash stable while it is
            // stored in a hashed collection.
            this.X = x;
            this.Y = y;
        }
        
        /// <summary>
        /// Returns whether <i>this</i> <see cref="Object"/> is equal to another specified <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare this <see cref="Object"/> to.</param>
        /// <returns>A value indicating whether <i>this</i> object is equal to the object passed in.</returns>
        public override bool Equals(object obj)
        {
            // A subclass instance with equal coordinates compares equal, since the test uses is
            // rather than an exact type check.
            if (obj is CoordinatePair && this.X == ((CoordinatePair)obj).X)
                return (this.Y == ((CoordinatePair)obj).Y);
            return false;
        }
        
        /// <summary>
        /// Returns a hash code for the <see cref="CoordinatePair"/>.
        /// </summary>
        /// <returns>A hash code for this <see cref="CoordinatePair"/>.</returns>
        public override int GetHashCode()
        {
            // XOR makes swapped pairs collide; for example (1, 2) and (2, 1) both hash to 3, and
            // every (n, n) hashes to 0.
            return (this.X ^ this.Y);
        }

        /// <summary>Gets the X-coordinate.</summary>
        /// <value>An Integer that specifies the X-coordinate.</value>
        public int X
        {
            get { return this._x; }
            private set { this._x = value; }
        }

        /// <summary>Gets the Y-coordinate.</summary>
        /// <value>An Integer that specifies the Y-coordinate.</value>
        public int Y
        {
            get { return this._y; }
            private set { this._y = value; }
        }

        /// <summary>
        /// Gets the string representation.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            // For example, (3, -1) is formatted as "X=3, Y=-1".
            return "X=" + this.X + ", Y=" + this.Y;
        }
    }
}
