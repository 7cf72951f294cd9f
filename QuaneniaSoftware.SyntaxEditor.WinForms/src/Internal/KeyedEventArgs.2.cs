/*
 * Event data carrying a single string key, fixed at construction because its setter is private.
 */
using System;

namespace QuaneniaSoftware.Internal {
    internal class KeyedEventArgs : EventArgs {
        private string key;
        public KeyedEventArgs(string key) {
            Key = key;
        }
        public string Key {
            get {
                return key;
            }
            private set {
                key = value;
            }
        }
    }
}
