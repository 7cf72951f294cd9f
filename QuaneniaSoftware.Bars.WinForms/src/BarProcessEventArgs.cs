namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
    using System;

    /// <summary>
    /// Provides data for bar processing events.
    /// </summary>
    public class BarProcessEventArgs : EventArgs
    {
        // Fields
        private BarProcessFlag flag;
        /// <summary>
        /// The meaning of both parameters depends on the flag; either may be null, and Param2 is
        /// null when the two-argument constructor is used.
        /// </summary>
        private object param1;
        private object param2;
        /// <summary>
        /// The only value a handler can set; it is null until a handler assigns one, so callers
        /// have to accept null.
        /// </summary>
        private object returnValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarProcessEventArgs"/> class.
        /// </summary>
        /// <param name="flag">A <see cref="BarProcessFlag"/> enumeration value.</param>
        /// <param name="param1">The first parameter to process as specified by <em>flag</em>.</param>
        public BarProcessEventArgs(BarProcessFlag flag, object param1)
            : this(flag, param1, null) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="BarProcessEventArgs"/> class.
        /// </summary>
        /// <param name="flag">A <see cref="BarProcessFlag"/> enumeration value.</param>
        /// <param name="param1">The first parameter to process as specified by <em>flag</em>.</param>
        /// <param name="param2">The second parameter to process as specified by <em>flag</em>.</param>
        public BarProcessEventArgs(BarProcessFlag flag, object param1, object param2)
        {
            this.flag = flag;
            this.param1 = param1;
            this.param2 = param2;
        }

        /// <summary>
        /// Gets the <see cref="BarProcessFlag"/> indicating the type of processing being performed.
        /// </summary>
        public BarProcessFlag Flag
        {
            get { return this.flag; }
        }

        /// <summary>
        /// Gets the first parameter to process as specified by <see cref="Flag"/>.
        /// </summary>
        public object Param1
        {
            get { return this.param1; }
        }

        /// <summary>
        /// Gets the second parameter to process as specified by <see cref="Flag"/>.
        /// </summary>
        public object Param2
        {
            get { return this.param2; }
        }

        /// <summary>
        /// Gets or sets the return value of the processing.
        /// </summary>
        public object ReturnValue
        {
            get { return this.returnValue; }
            set { this.returnValue = value; }
        }
    }
}
