/*
 * Holds one adornment that is attached to a text view line. It keeps a required draw callback, a
 * size fixed at construction and a location that can be set or shifted, and it hands the owner,
 * the target line, the tracked range and the removal callback to the base class. Static accessors
 * report on and return the class-wide Instance field.
 */
namespace QuaneniaSoftware.Internal;

using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using System.Drawing;
using System.Windows.Forms;

internal class ColumnGuideAdornment : TextViewLineAdornmentBase
{
    
    // Fields
    private DrawAdornmentCallback fDrawCallback;
    private Point fLocation;
    private Size fSize;
    private static ColumnGuideAdornment Instance;

    // Methods
    public ColumnGuideAdornment(DrawAdornmentCallback drawCallback, Size size, object owner, ITextViewLine targetViewLine, QuaneniaSoftware.Text.TextSnapshotRange? textSnapshotRangeToTrack, QuaneniaSoftware.Text.TextRangeTrackingModes? textRangeTrackingMode, Action<IAdornment> removeCallback) : base(owner, targetViewLine, textSnapshotRangeToTrack, textRangeTrackingMode, removeCallback)
    {
        // The draw callback is required, so a null value throws before any field is stored.
        if (drawCallback == null)
        {
            throw new ArgumentNullException("drawCallback");
        }
        this.fDrawCallback = drawCallback;
        this.fSize = size;
    }

    // Properties
    public override DrawAdornmentCallback DrawCallback
    {
        get
        {
            return this.fDrawCallback;
        }
    }

    public override Point Location
    {
        get
        {
            return this.fLocation;
        }
        set
        {
            this.fLocation = value;
        }
    }

    public override Size Size
    {
        get
        {
            return this.fSize;
        }
    }

    // Methods
    public override void Translate(int x, int y)
    {
        // Point is a struct, so the location is copied, changed and then written back through the
        // setter. For example, (10,5) translated by (3,-2) becomes (13,3).
        Point location = this.Location;
        location.X += x;
        location.Y += y;
        this.Location = location;
    }

    internal static bool IsInstanceNull()
    {
        return Instance == null;
    }

    internal static ColumnGuideAdornment GetInstance()
    {
        return Instance;
    }
}
