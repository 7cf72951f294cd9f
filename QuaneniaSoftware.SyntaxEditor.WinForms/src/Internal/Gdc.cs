namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a pair of integers defining a group number and display column.
/// </summary>
internal class Gdc
{
    /// <summary>
    /// Group and display column are both used in equality and hashing, so the two fields define
    /// identity.
    /// </summary>
    private int _group;
    private int _displayColumn;

    /// <summary>
    /// Initializes a new instance of the <see cref="Gdc"/> class.
    /// </summary>
    /// <param name="group">The group.</param>
    /// <param name="displayColumn">The display column.</param>
    public Gdc(int group, int displayColumn)
    {
        // Set values
        this.SetGroup(group);
        // Both values are fixed at construction; the setters are private, so an instance never
        // changes and stays stable as a hash key.
        this.SetDisplayColumn(displayColumn);
    }

    /// <inheritdoc/>
    public override bool Equals(object obj)
    {
        // Equal only when both group and display column match and the other object is a Gdc or
        // derived type.
        return obj switch
        {
            // Return false if not specified or not of the right type
            null => false,
            Gdc valuePair => this.GetGroup() == valuePair.GetGroup()
                             && (this.GetDisplayColumn() == valuePair.GetDisplayColumn()),
            _ => false
        };
    }

    /// <inheritdoc/>
    public override int GetHashCode() => this.GetGroup() ^ this.GetDisplayColumn();

    /// <summary>
    /// Gets the group number.
    /// </summary>
    /// <returns>The group number.</returns>
    public int GetGroup() => _group;

    /// <summary>
    /// Sets the group number.
    /// </summary>
    /// <param name="value">The new group number.</param>
    private void SetGroup(int value) => _group = value;

    /// <summary>
    /// Gets the display column.
    /// </summary>
    /// <returns>The display column.</returns>
    public int GetDisplayColumn() => _displayColumn;

    /// <summary>
    /// Sets the display column.
    /// </summary>
    /// <param name="value">The new display column.</param>
    private void SetDisplayColumn(int value) => _displayColumn = value;

    /// <inheritdoc/>
    public override string ToString() => string.Concat("Gdc<Group=", this.GetGroup().ToString(), "; DisplayColumn=", this.GetDisplayColumn().ToString(), ">");
}
