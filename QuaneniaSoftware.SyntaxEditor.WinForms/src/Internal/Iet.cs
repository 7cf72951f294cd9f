/*
 * Event arguments carrying one string key, fixed at construction because the setter is private.
 */
using System;

namespace QuaneniaSoftware.Internal;

internal class Iet : EventArgs
{
    private string key;

    public Iet(string key)
    {
        Key = key;
    }

    public string Key
    {
        get
        {
            return key;
        }
        private set
        {
            key = value;
        }
    }
}
