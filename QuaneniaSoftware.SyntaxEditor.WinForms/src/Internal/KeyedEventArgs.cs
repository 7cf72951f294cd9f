using System;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;

namespace QuaneniaSoftware.Internal 
{
    /// <summary>
    /// Provides event data that carries a key.
    /// </summary>
    internal class KeyedEventArgs : EventArgs
    {
        // Members
        private String key;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedEventArgs"/> class.
        /// </summary>
        /// <param name="key">The <see cref="String"/> key.</param>
        public KeyedEventArgs(String key)
        {
            // A null key is stored as given; it is not checked.
            this.Key = key;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>The <see cref="String"/> key.</value>
        public String Key
        {
            get { return key; }
            // The private setter makes the key read-only once constructed.
            private set { key = value; }
        }
    }
}
