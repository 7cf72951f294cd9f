/*
 * Holds using directives behind a read-only flag that callers see through IsReadOnly. AddInternal
 * and RemoveInternal let code in the assembly change the contents whatever the flag says. Each
 * takes the collection's SyncRoot lock, clears the flag for a single Add or Remove, and then puts
 * back the value it found, so callers see the same read-only state before and after. Empty is a
 * shared instance marked read-only in the static constructor.
 */
namespace QuaneniaSoftware.Internal
{
    using QuaneniaSoftware.Text.Languages.DotNet.Reflection;
    using QuaneniaSoftware.Text.Utility;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    internal class UsingDirectiveCollection : SimpleSynchronizedCollection<IUsingDirective>, IUsingDirectiveCollection, IObservableCollection<IUsingDirective>, IList<IUsingDirective>, ICollection<IUsingDirective>, IEnumerable<IUsingDirective>, IEnumerable
    {
        public static readonly IUsingDirectiveCollection Empty;
        private bool isReadOnly;

        /// <summary>
        /// A null directive throws before the lock is taken.
        /// </summary>
        internal void AddInternal(IUsingDirective usingDirective)
        {
            if (usingDirective == null)
            {
                throw new ArgumentNullException(Strings.SR(0x8576));
            }
            object syncRoot = ((ICollection) this).SyncRoot;
            // The lock keeps the flag change, the Add and the restore together, so other code
            // using the same SyncRoot never sees the flag briefly cleared.
            lock (syncRoot)
            {
                // The prior value is saved and restored, not forced to true, so a collection that
                // was writable stays writable.
                bool flag = this.IsReadOnlyInternal;
                this.IsReadOnlyInternal = false;
                ((Collection<IUsingDirective>) this).Add(usingDirective);
                this.IsReadOnlyInternal = flag;
            }
        }

        internal bool IsReadOnlyInternal
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                this.isReadOnly = value;
            }
        }

        /// <summary>
        /// Mirrors AddInternal. A directive not in the list leaves it unchanged, since the result
        /// of Remove is ignored.
        /// </summary>
        internal void RemoveInternal(IUsingDirective usingDirective)
        {
            if (usingDirective == null)
            {
                throw new ArgumentNullException(Strings.SR(0x8576));
            }
            object syncRoot = ((ICollection) this).SyncRoot;
            lock (syncRoot)
            {
                bool flag = this.IsReadOnlyInternal;
                this.IsReadOnlyInternal = false;
                ((Collection<IUsingDirective>) this).Remove(usingDirective);
                this.IsReadOnlyInternal = flag;
            }
        }

        /// <summary>
        /// Public view of the internal flag.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return this.IsReadOnlyInternal;
            }
        }

        /// <summary>
        /// Empty starts read-only, so public callers see it as unmodifiable.
        /// </summary>
        static UsingDirectiveCollection()
        {
            UsingDirectiveCollection collection = new UsingDirectiveCollection();
            collection.IsReadOnlyInternal = true;
            Empty = collection;
        }
    }
}
