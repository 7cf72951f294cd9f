/*
 * Abstract base for drawing layers. Each layer has a required key and an ordering list stored as
 * given. Each implements Draw, which receives the draw context, and has a VisualElement that
 * defaults to null for layers that only paint.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.Internal;

internal abstract class UeM : Tek, IOrderable, IKeyedObject
{
    private string key;

    private IEnumerable<Ordering> orderings;

    public abstract void Draw(TextViewDrawContext drawContext);

    protected UeM(string key, IEnumerable<Ordering> orderings)
    {
        // A null key throws ArgumentNullException; orderings is not checked.
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        Key = key;
        Orderings = orderings;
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

    public IEnumerable<Ordering> Orderings
    {
        get
        {
            return orderings;
        }
        private set
        {
            orderings = value;
        }
    }

    public virtual IUIElement VisualElement => null;
}
