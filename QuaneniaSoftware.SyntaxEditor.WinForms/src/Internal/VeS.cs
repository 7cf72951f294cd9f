/*
 * Event data that carries one string key, set in the constructor and read-only from outside.
 */
using System;

namespace QuaneniaSoftware.Internal
{
    internal class VeS : EventArgs
    {
        private string key;

        public VeS(string key)
        {
            Key = key;
        }

        public string Key
        {
            get { return key; }
            private set { key = value; }
        }
    }
}
