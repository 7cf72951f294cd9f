using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using QuaneniaSoftware.Products.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a single measurable quantity of text.
    /// </summary>
    internal class TextStatistic : ITextStatistic, IKeyedObject
    {
        private string _description;
        private string _name;
        private object _value;

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public string Key
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets the string representation of the <see cref="Value"/> of the current <see cref="TextStatistic"/> instance.
        /// </summary>
        /// <value>
        /// The string representation of the <see cref="Value"/> of the current <see cref="TextStatistic"/> instance.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// This property uses the <see cref="P:QuaneniaSoftware.Text.ITextStatistic.Value"/> property to determine the value of this property.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public string StringValue
        {
            get
            {
                // Doubles use "0.#" with the current culture, giving at most one fractional digit
                // with no trailing zero. For example, 3.14159 gives "3.1", 2.0 gives "2", and 2.96
                // gives "3".
                if (this._value is double)
                {
                    return ((double) this._value).ToString("0.#", (IFormatProvider) CultureInfo.CurrentCulture);
                }
                // Values of any other type use their own ToString. A null value yields an empty
                // string, never null.
                if (this._value != null)
                    return this._value.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public object Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }
    }
}

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a version that stores range tracking information.
    /// </summary>
    internal class TextVersion : ITextVersion
    {
        private TextVersion _next;
        private IList<ITextChangeRangedOperation> _operations;
        private ITextDocument _document;
        private int _length;
        private int _number;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextVersion"/> class.
        /// </summary>
        internal TextVersion(ITextDocument document, int number, int length)
        {
            Document = document;
            Number = number;
            Length = length;
        }

        /// <summary>
        /// Clears any cached data.
        /// </summary>
        internal void ClearNextVersion()
        {
            // This drops both the link and the operations together, so this version becomes the
            // end of the chain again. Operations is then null rather than empty, unlike after
            // CreateNextVersion.
            this._next = null;
            this._operations = null;
        }

        /// <summary>
        /// Creates a next version which will have a number increased by one (or reset to <see cref="F:System.Int32.MinValue"/> if needed).
        /// </summary>
        /// <returns>The next version.</returns>
        internal TextVersion CreateNextVersion()
        {
            // An empty, non-null operation list marks a version step with no text change. The new
            // version therefore keeps this version's length unchanged.
            this._operations = new ITextChangeRangedOperation[0];
            // Same wrap rule as ApplyChange. A current number of int.MaxValue - 1 or higher yields
            // int.MinValue.
            int number = this.Number >= int.MaxValue - 1 ? int.MinValue : this.Number + 1;
            // The new version shares this document. Only the new version's number and length
            // differ from this one.
            this._next = new TextVersion(this.Document, number, this.Length);
            return this._next;
        }

        /// <summary>
        /// Creates a next version with operations defined by the specified <see cref="T:QuaneniaSoftware.Text.ITextChange"/>.
        /// </summary>
        /// <param name="textChange">The <see cref="T:QuaneniaSoftware.Text.ITextChange"/> representing the operations.</param>
        /// <returns>The next version.</returns>
        internal TextVersion ApplyChange(ITextChange textChange)
        {
            if (textChange == null)
                throw new ArgumentNullException(nameof(textChange));
            // A change must carry at least one operation. A null list and an empty list both
            // throw, so a version is never derived from a change with no operations.
            if (textChange.Operations == null || textChange.Operations.Count == 0)
                throw new ArgumentException(SR.GetString(SRName.ExTextChangeRequiresOneOperation), nameof(textChange));
            int lengthDelta = 0;
            IList<ITextChangeOperation> operations = textChange.Operations;
            List<ITextChangeRangedOperation> list = new List<ITextChangeRangedOperation>();
            for (int index = 0; index < operations.Count; ++index)
            {
                // Each operation's length delta is summed while the operations are wrapped, in
                // their original order, as ranged operations.
                lengthDelta += operations[index].LengthDelta;
                list.Add(new TextChangeRangedOperation(operations[index]));
            }
            // The operations are stored on this version, not on the new one. They describe the
            // step from this version to Next, and the read-only wrapper keeps callers from
            // changing that history.
            this._operations = new System.Collections.ObjectModel.ReadOnlyCollection<ITextChangeRangedOperation>(list);
            // The number wraps before overflow. For example, 2147483645 becomes 2147483646, and
            // 2147483646 becomes int.MinValue, so int.MaxValue itself is never used as a number.
            int number = this.Number >= int.MaxValue - 1 ? int.MinValue : this.Number + 1;
            // The new length is this length plus the summed deltas. For example, a length of 100
            // with operation deltas of +5 and -3 gives 102.
            this._next = new TextVersion(this.Document, number, this.Length + lengthDelta);
            return this._next;
        }

        /// <summary>
        /// Creates a new versioned range between the specified start and end positions.
        /// </summary>
        /// <param name="start">The inclusive start position of the range to create.</param>
        /// <param name="end">The exclusive end position of the range to create.</param>
        /// <returns>The new versioned range.</returns>
        public ITextVersionRange CreateRange(int start, int end)
        {
            // The end is exclusive, so CreateRange(3, 7) covers positions 3 through 6, using the
            // default tracking modes.
            return this.CreateRange(TextRange.FromSpan(start, end), TextRangeTrackingModes.Default);
        }

        /// <summary>
        /// Creates a new versioned range between the specified start and end positions with the specified <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/>.
        /// </summary>
        /// <param name="start">The inclusive start position of the range to create.</param>
        /// <param name="end">The exclusive end position of the range to create.</param>
        /// <param name="trackingModes">A bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values to create.</param>
        /// <returns>The new versioned range.</returns>
        public ITextVersionRange CreateRange(int start, int end, TextRangeTrackingModes trackingModes)
        {
            return this.CreateRange(TextRange.FromSpan(start, end), trackingModes);
        }

        /// <summary>
        /// Creates a new versioned range from the specified text range.
        /// </summary>
        /// <param name="textRange">The <see cref="T:QuaneniaSoftware.Text.TextRange"/> representing the positions of the new versioned range.</param>
        /// <returns>The new versioned range.</returns>
        public ITextVersionRange CreateRange(TextRange textRange)
        {
            return this.CreateRange(textRange, TextRangeTrackingModes.Default);
        }

        /// <summary>
        /// Creates a new versioned range from the specified text range with the specified <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/>.
        /// </summary>
        /// <param name="textRange">The <see cref="T:QuaneniaSoftware.Text.TextRange"/> representing the positions of the new versioned range.</param>
        /// <param name="trackingModes">A bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values to create.</param>
        /// <returns>The new versioned range.</returns>
        public ITextVersionRange CreateRange(TextRange textRange, TextRangeTrackingModes trackingModes)
        {
            // The tracking modes are fixed at creation. A line-based range may still change its
            // stored range and version when translated to a snapshot.
            return new TrackedVersionRange(this, textRange, trackingModes);
        }

        /// <summary>
        /// Creates a new versioned range from the specified text range with tracking modes provided by a function.
        /// </summary>
        /// <param name="textRange">The <see cref="T:QuaneniaSoftware.Text.TextRange"/> representing the positions of the new versioned range.</param>
        /// <param name="trackingModesFunc">A method that returns the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> to use.</param>
        /// <returns>The new versioned range.</returns>
        public ITextVersionRange CreateRange(TextRange textRange, Func<TextRangeTrackingModes> trackingModesFunc)
        {
            // The tracking modes come from the function at each translation rather than being
            // fixed when the range is created.
            return new DelegatedVersionRange(this, textRange, trackingModesFunc);
        }

        /// <summary>
        /// Gets the <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version.
        /// </summary>
        /// <value>
        /// The <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public ITextDocument Document
        {
            get
            {
                return this._document;
            }
            private set
            {
                this._document = value;
            }
        }

        /// <summary>
        /// Gets the length of the document after this version is applied.
        /// </summary>
        /// <value>
        /// The length of the document after this version is applied.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public int Length
        {
            get
            {
                return this._length;
            }
            private set
            {
                this._length = value;
            }
        }

        /// <summary>
        /// Gets the next the next version in the chain.
        /// </summary>
        /// <value>
        /// The next the next version in the chain.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public ITextVersion Next
        {
            get
            {
                return this._next;
            }
        }

        /// <summary>
        /// Gets the version number.
        /// </summary>
        /// <value>
        /// The version number.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public int Number
        {
            get
            {
                return this._number;
            }
            private set
            {
                this._number = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="T:QuaneniaSoftware.Text.ITextChangeRangedOperation"/> instances representing the changes from the previous version to this version.
        /// </summary>
        /// <value>
        /// The <see cref="T:QuaneniaSoftware.Text.ITextChangeRangedOperation"/> instances representing the changes from the previous version to this version.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public IList<ITextChangeRangedOperation> Operations
        {
            get
            {
                return this._operations;
            }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current instance.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current instance.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            // The number is formatted with the current culture, for example "Version #5".
            return string.Format((IFormatProvider) CultureInfo.CurrentCulture, "Version #{0}", (object) this.Number);
        }
    }
}

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a text range within a <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> for a specific <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> with specific <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/>.
    /// </summary>
    internal class TrackedVersionRange : ITextVersionRange
    {
        private TextRange _range;
        private ITextVersion _version;
        private TextRangeTrackingModes _trackingModes;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackedVersionRange"/> class with version, tracking modes, and text range information.
        /// </summary>
        /// <param name="version">The <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> that the ranges belongs to.</param>
        /// <param name="textRange">The <see cref="T:QuaneniaSoftware.Text.TextRange"/> used to represent the range.</param>
        /// <param name="trackingModes">A bitwise combination of <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values.</param>
        public TrackedVersionRange(
          ITextVersion version,
          TextRange textRange,
          TextRangeTrackingModes trackingModes)
        {
            // The version is required because Document and every translation read from it.
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            this._version = version;
            // The range is kept in its normalized form. Equals, hashing and translation all work
            // on this stored form, not on the range as passed in.
            this._range = textRange.NormalizedTextRange;
            this._trackingModes = trackingModes;
        }

        /// <summary>
        /// Gets the <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version range.
        /// </summary>
        /// <value>
        /// The <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version range.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public ITextDocument Document
        {
            get
            {
                return this._version.Document;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object? obj)
        {
            // Two ranges are equal only when they hold the same version object and equal stored
            // ranges. Tracking modes are not compared.
            if (obj is TrackedVersionRange range && this._version == range._version)
                return this._range.Equals(range._range);
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Only the range feeds the hash. Equal instances always share a range, so this stays
            // consistent with Equals.
            return this._range.GetHashCode();
        }

        /// <summary>
        /// Gets a bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values used to track this version range.
        /// </summary>
        /// <value>
        /// A bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values used to track this version range.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public TextRangeTrackingModes TrackingModes
        {
            get
            {
                return this._trackingModes;
            }
            private set
            {
                this._trackingModes = value;
            }
        }

        /// <summary>
        /// Translates this version range to a read-only <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> using the specified <see cref="T:QuaneniaSoftware.Text.ITextSnapshot"/>.
        /// </summary>
        /// <param name="snapshot">The <see cref="T:QuaneniaSoftware.Text.ITextSnapshot"/> containing the text lines.</param>
        /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> with the translated range and text.</returns>
        /// <filterpriority>2</filterpriority>
        public TextSnapshotRange Translate(ITextSnapshot snapshot)
        {
            if (snapshot == null)
                throw new ArgumentNullException(nameof(snapshot));
            // The snapshot's version drives translation, which may also move this range forward as
            // a side effect.
            TextSnapshotRange textSnapshotRange = new TextSnapshotRange(snapshot, this.Translate(snapshot.Version));
            // For line-based tracking, a range that is not deleted and does not already span whole
            // lines is replaced by the range from the start of its start line to the end of its end
            // line. The deleted check comes first so a removed range is never widened.
            if (!textSnapshotRange.IsDeleted && (this.TrackingModes & TextRangeTrackingModes.LineBased) == TextRangeTrackingModes.LineBased && (TextRange) textSnapshotRange != new TextRange(textSnapshotRange.StartLine.TextRange.StartOffset, textSnapshotRange.EndLine.TextRange.EndOffset))
            {
                textSnapshotRange = new TextSnapshotRange(snapshot, new TextRange(textSnapshotRange.StartLine.TextRange.StartOffset, textSnapshotRange.EndLine.TextRange.EndOffset));
                // The widened range is stored only when the snapshot is not older than the stored
                // version. Otherwise a lookup into the past would overwrite newer tracking state.
                if (snapshot.Version.Number >= this._version.Number)
                {
                    this._range = (TextRange) textSnapshotRange;
                    this._version = snapshot.Version;
                }
            }
            return textSnapshotRange;
        }

        /// <summary>
        /// Translates to the specified <see cref="T:QuaneniaSoftware.Text.TextRange"/> using the specified <see cref="T:QuaneniaSoftware.Text.ITextVersion"/>.
        /// </summary>
        /// <param name="version">The <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> to translate to.</param>
        /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> with the translated range and text.</returns>
        /// <filterpriority>2</filterpriority>
        public TextRange Translate(ITextVersion version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            // Versions are compared by reference here, so an equal-numbered but distinct version
            // object is still translated. A later version moves the stored range forward and keeps
            // the result, so later calls start from the newer version. An earlier version only
            // returns a translated copy, and the stored range and version stay as they are.
            if ((object) version != (object) this._version)
            {
                if (version.Number > this._version.Number)
                {
                    this._range = this._range.Translate(this._version, version, this.TrackingModes);
                    this._version = version;
                }
                else
                    return this._range.Translate(this._version, version, this.TrackingModes);
            }
            return this._range;
        }
    }
}

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a text range within a <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> for a specific <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> with specific <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/>.
    /// </summary>
    internal class DelegatedVersionRange : ITextVersionRange
    {
        private TextRange _range;
        private ITextVersion _version;
        private Func<TextRangeTrackingModes>? _trackingModesFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelegatedVersionRange"/> class with version, tracking modes, and text range information.
        /// </summary>
        /// <param name="version">The <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> that the ranges belongs to.</param>
        /// <param name="textRange">The <see cref="T:QuaneniaSoftware.Text.TextRange"/> used to represent the range.</param>
        /// <param name="trackingModesFunc">A method that provides the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> to use.</param>
        public DelegatedVersionRange(
          ITextVersion version,
          TextRange textRange,
          Func<TextRangeTrackingModes> trackingModesFunc)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            // A tracking-mode function is required because TrackingModes calls it without a null
            // check.
            if (trackingModesFunc == null)
                throw new ArgumentNullException(nameof(trackingModesFunc));
            this._version = version;
            // The range is kept in its normalized form, and later equality and translation use
            // that form.
            this._range = textRange.NormalizedTextRange;
            this._trackingModesFunc = trackingModesFunc;
        }

        /// <summary>
        /// Gets the <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version range.
        /// </summary>
        /// <value>
        /// The <see cref="T:QuaneniaSoftware.Text.ITextDocument"/> that created this version range.
        /// </value>
        /// <filterpriority>1</filterpriority>
        public ITextDocument Document
        {
            get
            {
                return this._version.Document;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="T:System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object? obj)
        {
            // Two ranges are equal only when they hold the same version object and equal stored
            // ranges. The tracking-mode function is not compared.
            if (obj is DelegatedVersionRange range && this._version == range._version)
                return this._range.Equals(range._range);
            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Only the range feeds the hash, which matches Equals because equal instances share a
            // range.
            return this._range.GetHashCode();
        }

        /// <summary>
        /// Gets a bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values used to track this version range.
        /// </summary>
        /// <value>
        /// A bitwise combination of the <see cref="T:QuaneniaSoftware.Text.TextRangeTrackingModes"/> values used to track this version range.
        /// </value>
        /// <remarks>
        /// This is read-only at runtime.
        /// </remarks>
        /// <filterpriority>1</filterpriority>
        public TextRangeTrackingModes TrackingModes
        {
            get
            {
                // The function is called on every read, so each translation uses whatever modes it
                // returns at that moment. The constructor rejects null, so the function is always
                // set.
                return this._trackingModesFunc();
            }
        }

        /// <summary>
        /// Translates this version range to a read-only <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> using the specified <see cref="T:QuaneniaSoftware.Text.ITextSnapshot"/>.
        /// </summary>
        /// <param name="snapshot">The <see cref="T:QuaneniaSoftware.Text.ITextSnapshot"/> containing the text lines.</param>
        /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> with the translated range and text.</returns>
        /// <filterpriority>2</filterpriority>
        public TextSnapshotRange Translate(ITextSnapshot snapshot)
        {
            if (snapshot == null)
                throw new ArgumentNullException(nameof(snapshot));
            // Unlike the tracked range, this applies no line-based widening. The result is exactly
            // the translated range.
            return new TextSnapshotRange(snapshot, this.Translate(snapshot.Version));
        }

        /// <summary>
        /// Translates to the specified <see cref="T:QuaneniaSoftware.Text.TextRange"/> using the specified <see cref="T:QuaneniaSoftware.Text.ITextVersion"/>.
        /// </summary>
        /// <param name="version">The <see cref="T:QuaneniaSoftware.Text.ITextVersion"/> to translate to.</param>
        /// <returns>A <see cref="T:QuaneniaSoftware.Text.TextSnapshotRange"/> with the translated range and text.</returns>
        /// <filterpriority>2</filterpriority>
        public TextRange Translate(ITextVersion version)
        {
            if (version == null)
                throw new ArgumentNullException(nameof(version));
            // Same rule as the tracked range. Moving forward replaces the stored range and
            // version, while moving back returns a copy and leaves both untouched.
            if ((object) version != (object) this._version)
            {
                if (version.Number > this._version.Number)
                {
                    this._range = this._range.Translate(this._version, version, this.TrackingModes);
                    this._version = version;
                }
                else
                    return this._range.Translate(this._version, version, this.TrackingModes);
            }
            return this._range;
        }
    }
}
