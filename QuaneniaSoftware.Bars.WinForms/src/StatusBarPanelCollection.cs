namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing.Design;

	#region StatusBarPanelCollection

	/// <summary>
	/// A collection container of <see cref="StatusBarPanel"/> objects.
	/// </summary>
	/// <remarks>
	/// You can gain access to this object through the <see cref="StatusBar.Panels"/> property.
	/// </remarks>
	[Editor("QuaneniaSoftware.Products.Bars.Design.Editors.StatusBarPanelCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(System.Drawing.Design.UITypeEditor))]
	public class StatusBarPanelCollection : UIElementCollection {

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBarPanelCollection"/> class.
		/// </summary>
		/// <param name="owner">The <see cref="IUIElement"/> that owns this collection.</param>
		public StatusBarPanelCollection(IUIElement owner) : base(owner) {}
		
		/// <summary>
		/// Adds the specified <see cref="StatusBarPanel"/> object to the collection.
		/// </summary>
		/// <param name="item">The object to be added to the end of the collection.</param>
		/// <returns>The zero-based index at which <paramref name="item"/> was inserted.</returns>
		public int Add(StatusBarPanel item) {
			return this.AddCore(item);
		}
		
		/// <summary>
		/// Adds the specified <see cref="StatusBarPanel"/> objects to the collection.
		/// </summary>
		/// <param name="items">An array of <see cref="StatusBarPanel"/> objects to add to the collection.</param>
		public void AddRange(StatusBarPanel[] items) {
			// A null array throws here; null entries inside the array are skipped rather than
			// passed to Add, so one gap does not stop the rest from being added.
			foreach (StatusBarPanel item in items) {
				if (item != null)
					this.Add(item);
			}
		}
		
		/// <summary>
		/// Removes all objects from the collection.
		/// </summary>
		public void Clear() {
			this.ClearCore();
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains an object with the specified key.
		/// </summary>
		/// <param name="key">The key to check for in the collection.</param>
		/// <returns>
		/// <c>true</c> if the collection contains an object with the specified key; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool Contains(string key) {
			// Only the first panel with a matching key counts, so duplicate keys still report
			// true.
			return (IndexOf(key) != -1);
		}
		
		/// <summary>
		/// Gets the index of an object in the collection using its specified key.
		/// </summary>
		/// <param name="key">The key of an object in the collection.</param>
		/// <returns>A zero-based index.</returns>
		public int IndexOf(string key) {
			// This is a linear scan in list order that uses ordinal string equality, so the match
			// is case-sensitive. A null key matches a panel whose Key is null.
			for (int index = 0; index < this.Count; index++) {
				if (this[index].Key == key)
					return index;
			}
			// A return of -1 means no panel has the key. Contains and the string indexer both rely
			// on this value.
			return -1;
		}
		
		/// <summary>
		/// Inserts an object into the <see cref="UIElementCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The index at which item should be inserted.</param>
		/// <param name="item">The object to insert. The value can be null.</param>
		public void Insert(int index, StatusBarPanel item) {
			this.InsertCore(index, item);
		}
		
		/// <summary>
		/// Gets a value indicating whether the collection is read only.
		/// </summary>
		public override bool IsReadOnly {
			get { return false; }
		}

		/// <summary>
		/// Called when an object is added to the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which the object was added.</param>
		/// <param name="value">The object that was added.</param>
		protected override void OnObjectAdded(int index, ILogicalTreeNode value) {
			// The base call runs first so the panel is already in the list when the owner
			// relayouts. A collection with no owner skips the refresh.
			base.OnObjectAdded(index, value);
			if (this.OwnerCore != null)
				((IUIElement)this.OwnerCore).Invalidate(InvalidationLevels.Content | InvalidationLevels.Layout, InvalidationTypes.All);
		}

		/// <summary>
		/// Called before an object is removed from the collection.
		/// </summary>
		/// <param name="index">The zero-based index from which the object is being removed.</param>
		/// <param name="value">The object that is being removed.</param>
		protected override void OnObjectRemoving(int index, ILogicalTreeNode value) {
			// The owner is invalidated before the panel leaves the list, so the panel is still
			// present when this call runs.
			base.OnObjectRemoving(index, value);
			if (this.OwnerCore != null)
				((IUIElement)this.OwnerCore).Invalidate(InvalidationLevels.Content | InvalidationLevels.Layout, InvalidationTypes.All);
		}
		
		/// <summary>
		/// Removes the specified <see cref="StatusBarPanel"/> object from the collection.
		/// </summary>
		/// <param name="pane">The pane to remove from the collection.</param>
		public void Remove(StatusBarPanel pane) {
			this.RemoveCore(pane);
		}
		
		/// <summary>
		/// Removes the object at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		public void RemoveAt(int index) {
			this.RemoveAtCore(index);
		}
		
		/// <summary>
		/// Gets the singular name of the element represented in this collection.
		/// </summary>
		protected override string SingularElementName {
			get { return "Panel"; }
		}
		
		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		public new StatusBarPanel this[int index] {
			// The cast throws if the inner list holds anything other than a StatusBarPanel.
			get { return (StatusBarPanel)this.InnerList[index]; }
			set { this.SetCore(index, value);}
		}

		/// <summary>
		/// Gets the <see cref="StatusBarPanel"/> with the specified key.
		/// </summary>
		/// <param name="key">The key of the item to locate in the collection.</param>
		/// <returns>The item in the collection with the specified key, if found; otherwise, <c>null</c>.</returns>
		public StatusBarPanel this[string key] {
			// This returns null instead of throwing when the key is not found, and it returns the
			// first match when keys repeat.
			get {
				int index = this.IndexOf(key);
				if (index != -1)
					return this[index];
				else
					return null;
			}
		}

		/// <summary>
		/// Copies all of the items in the list to a new array.
		/// </summary>
		/// <returns>The array that was created.</returns>
		public StatusBarPanel[] ToArray() {
			// The returned array is a new one, so changing it does not alter the collection.
			return (StatusBarPanel[])this.InnerList.ToArray(typeof(StatusBarPanel));
		}

	}
	
	#endregion
	
	#region StatusBarPanelConverter
	
	/// <summary>
	/// This converter lets the designer write a panel as a call to its parameterless constructor. A
	/// panel type without such a constructor gives a null constructor here.
	/// </summary>
	internal class StatusBarPanelConverter : TypeConverter {
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            if (destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType) {
		    // The cast throws for a value that is not a StatusBarPanel, and a null value falls
		    // through to the base converter.
		    if ((destType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) && ((StatusBarPanel)value != null)){
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(value.GetType().GetConstructor(new Type[0]), new object[0], false);
            }

            return base.ConvertTo(context, culture, value, destType);
		}
	}
	
	#endregion
}
