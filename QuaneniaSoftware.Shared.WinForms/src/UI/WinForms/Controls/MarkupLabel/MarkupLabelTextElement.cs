namespace QuaneniaSoftware.UI.WinForms.Controls.MarkupLabel;

/// <summary>Represents a markup label element that can contain a run of text.</summary>
public class MarkupLabelTextElement : MarkupLabelElement {
    /// <summary>The text.</summary>
    private string text = null!;

    /// <summary>Initializes a new instance of the <see cref="MarkupLabelTextElement"/> class.</summary>
    public MarkupLabelTextElement()
    : base(null) {
    }

    /// <summary>
    /// Creates the <see cref="IUIElement"/> used to display the instance within a <see cref="MarkupLabel"/> control.
    /// </summary>
    /// <param name="parentUIElement">The parent UI element.</param>
    protected internal override void CreateUIElement(IUIElement parentUIElement) {
        // Text must be set first, or Split throws on null. Runs of separators yield empty parts:
        // "a  b" gives "a", "", "b".
        var parts = Text.Split(' ', '\t', '\r', '\n');
        var lastWasWhitespace = false;

        for (var i = 0; i < parts.Length; i++) {
            MarkupLabelUIElement uiElement;

            // An empty part marks a run of separators. Only one whitespace element is added per
            // run.
            if (parts[i].Length <= 0) {
                // Collapse consecutive whitespace
                if (!lastWasWhitespace) {
                    uiElement = new MarkupLabelWhitespaceUIElement(this);
                    parentUIElement.Children.Add(uiElement);
                    lastWasWhitespace = true;
                }
                continue;
            }

            // Two adjacent words had one separator between them, so one whitespace element is
            // added unless one was just added. The i > 0 check stops this before the first word.
            if (!lastWasWhitespace && i > 0) {
                uiElement = new MarkupLabelWhitespaceUIElement(this);
                parentUIElement.Children.Add(uiElement);
                lastWasWhitespace = true;
            }

            var j = parts[i].IndexOf('\u00A0'); // nonbreaking space
            if (j == -1) {
                uiElement = new MarkupLabelTextUIElement(this, parts[i]);
                parentUIElement.Children.Add(uiElement);
                lastWasWhitespace = false;
                continue;
            }

            var k = 0;
            while (j != -1) {
                if (j > k) {
                    uiElement = new MarkupLabelTextUIElement(this, parts[i].Substring(k, j - k));
                    parentUIElement.Children.Add(uiElement);
                    lastWasWhitespace = false;
                }
                uiElement = new MarkupLabelWhitespaceUIElement(this);
                parentUIElement.Children.Add(uiElement);
                lastWasWhitespace = true;
                k = j + 1;
                j = parts[i].IndexOf('\u00A0', k);
            }

            // Adds the text after the last nonbreaking space. A part ending in one adds no empty
            // text element.
            if (k <= parts[i].Length - 1) {
                uiElement = new MarkupLabelTextUIElement(this, parts[i].Substring(k));
                parentUIElement.Children.Add(uiElement);
                lastWasWhitespace = false;
            }
        }
    }

    /// <summary>Gets a the text.</summary>
    /// <value>The text.</value>
    public string Text {
        get => text;
        set => text = value;
    }

    /// <summary>Returns a string that represents the current object.</summary>
    /// <returns>A string that represents the current object.</returns>
    public override string ToString() => Text;
}
