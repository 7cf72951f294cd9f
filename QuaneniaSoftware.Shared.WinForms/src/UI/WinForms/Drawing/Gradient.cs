namespace QuaneniaSoftware.UI.WinForms.Drawing
{
    /// <summary>
    /// Represents a gradient <see cref="BackgroundFill"/>.
    /// </summary>
    public abstract class Gradient : BackgroundFill
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Gradient"/> class.
        /// </summary>
        protected Gradient()
            : base()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Gradient"/> class.
        /// </summary>
        /// <param name="copyFrom">The <see cref="Gradient"/> instance from which all properties should be copied.</param>
        protected Gradient(Gradient copyFrom)
            : base(copyFrom)
        {}
        #endregion

        #region Equals

        /// <summary>
        /// Determines whether this instance is equal to the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified object is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Gradient adds no state of its own. Two fills are equal when the other object is also
            // a Gradient and BackgroundFill reports them equal.
            if ((obj == null) || (!(obj is Gradient)) || (!base.Equals(obj)))
                return false;
            return true;
        }
        #endregion

        #region GetHashCode

        /// <summary>
        /// Returns a hash code for this instance suitable for use in hashing algorithms and data structures like a hashtable.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hashtable.</returns>
        public override int GetHashCode()
        {
            // Uses the base hash so that instances equal under Equals, which compares only base
            // state, hash alike.
            return base.GetHashCode();
        }
        #endregion
    }
}
