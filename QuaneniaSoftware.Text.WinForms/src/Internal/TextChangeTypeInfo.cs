/*
 * Represents a kind of text change as a key paired with a description. Both values are checked for
 * null in the constructor and can be set only from inside the class. A static field holds one
 * shared object, which callers read through two static helpers.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using System;

namespace QuaneniaSoftware.Internal;

internal class TextChangeTypeInfo : ITextChangeType, IKeyedObject
{
    private string description;

    private string key;

    /// <summary>
    /// Shared by every object of this class. HasNoInstance and GetInstance only read it.
    /// </summary>
    internal static TextChangeTypeInfo Instance;

    public string Description
    {
        get
        {
            return description;
        }
        private set
        {
            description = value;
        }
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

    public TextChangeTypeInfo(string key, string description)
        : base()
    {
        // Only null is rejected, so empty strings are accepted for both key and description.
        if (key == null)
        {
            throw new ArgumentNullException(ResourceStrings.GetString(5240));
        }
        if (description == null)
        {
            throw new ArgumentNullException(ResourceStrings.GetString(6372));
        }
        Key = key;
        Description = description;
    }

    /// <summary>
    /// Returns true while the shared field is null.
    /// </summary>
    internal static bool HasNoInstance()
    {
        return Instance == null;
    }

    internal static TextChangeTypeInfo GetInstance()
    {
        return Instance;
    }
}
