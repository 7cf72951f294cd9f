/*
 * Gives each distinct item a dense index starting at zero, and maps an index back to its item. An
 * item gets the next free number the first time it is seen and the same number every time after.
 * The first item sits in a single field. A dictionary (item to index) and a list (index to item)
 * are only allocated when a second distinct item arrives.
 */
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering
{
	internal class CachingList<T>
	{
		/// <summary>
		/// default(T) is null for reference types and Nullable&lt;T&gt;, so for those types a null
		/// single slot can mean empty; other value types need myHasSingleItem.
		/// </summary>
		static CachingList()
		{
			myIsReferenceType = default(T) == null;
		}

		public void Clear()
		{
			mySingleItem = default(T);
			myHasSingleItem = false;
			myDictionary = null;
			myList = null;
		}

        /// <summary>
        /// Example: "a" gives 0, "b" gives 1, "b" again gives 1 from the dictionary, and "a" again
        /// gives 0 from the first check; item is dereferenced, so it must not be null.
        /// </summary>
        public int GetIndex(T item)
        {
            // For value types the flag stops default(T), such as 0 for int, from matching an empty
            // slot.
            if (item.Equals(mySingleItem) && (myIsReferenceType || myHasSingleItem))
                return 0;

            // An empty single slot holds null for reference types; for value types a flag records
            // whether it is filled. The first item is stored there as index 0.
            if (myIsReferenceType)
            {
                if (mySingleItem == null)
                {
                    mySingleItem = item;
                    return 0;
                }
            }
            else
            {
                if (!myHasSingleItem)
                {
                    mySingleItem = item;
                    myHasSingleItem = true;
                    return 0;
                }
            }

            if (myDictionary == null)
            {
                myDictionary = new Dictionary<T, int>();
            }
            else if (myDictionary.TryGetValue(item, out int result))
            {
                return result;
            }

            if (myList == null)
            {
                myList = new List<T>(2);
                myList.Add(mySingleItem);
                myList.Add(item);
                myDictionary[mySingleItem] = 0;
                myDictionary[item] = 1;
                return 1;
            }
            else
            {
                int result = myList.Count;
                myDictionary[item] = result;
                myList.Add(item);
                return result;
            }
        }

		/// <summary>
		/// Before the list exists, every index returns the single slot, or default(T) when nothing
		/// has been added.
		/// </summary>
		public T this[int index]
		{
			get
			{
				return (myList == null ? mySingleItem : myList[index]);
			}
		}
		private T mySingleItem;
		private Dictionary<T, int> myDictionary;
		private List<T> myList;
		private bool myHasSingleItem;
		private static readonly bool myIsReferenceType;

	}
}
