using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	#region VisualStudio2002StatusBarRenderer

	/// <summary>
	/// Represents a <see cref="BarStatusBarRenderer"/> that paints the <see cref="StatusBar"/> in the Microsoft Visual Studio .NET 2002 style.
	/// </summary>
	[Obsolete("Use WindowsClassicStatusBarRenderer instead.  This class will be removed in a future release.")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public class VisualStudio2002StatusBarRenderer : WindowsClassicStatusBarRenderer {
		// Constructors (1) 
		
		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStudio2002StatusBarRenderer"/> class.
		/// </summary>
		public VisualStudio2002StatusBarRenderer() : base() {}
	}
	#endregion
	
	#region BarKeyboardShortcut

	/// <summary>
	/// Represents a keyboard shortcut used to execute a command.
	/// </summary>
	[TypeConverter(typeof(BarKeyboardShortcutConverter))]
	public class BarKeyboardShortcut {
		// Fields (4) 

		private Keys chordKey;
		/// <summary>
		/// Shortcuts start enabled. Only the four-argument constructor or the setter can turn one
		/// off.
		/// </summary>
		private bool enabled = true;
		private Keys key;
		private string mode;

		// Constructors (3) 
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarKeyboardShortcut"/> class.
		/// </summary>
		/// <param name="mode">The mode the shortcut is in.</param>
		/// <param name="chordKey">The chord keys.</param>
		/// <param name="key">The key.</param>
		public BarKeyboardShortcut(string mode, Keys chordKey, Keys key) {
			this.mode = mode;
			this.chordKey = chordKey;
			this.key = key;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarKeyboardShortcut"/> class.
		/// </summary>
		/// <param name="mode">The mode the shortcut is in.</param>
		/// <param name="chordKey">The chord keys.</param>
		/// <param name="key">The key.</param>
		public BarKeyboardShortcut(string mode, int chordKey, int key) : this(mode, (Keys)chordKey, (Keys)key) {}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarKeyboardShortcut"/> class.
		/// </summary>
		/// <param name="mode">The mode the shortcut is in.</param>
		/// <param name="chordKey">The chord keys.</param>
		/// <param name="key">The key.</param>
		/// <param name="enabled">A value indicating whether the shortcut is enabled.</param>
		public BarKeyboardShortcut(string mode, int chordKey, int key, bool enabled) : this(mode, (Keys)chordKey, (Keys)key) {
			// This is assigned after the chained constructor has set mode and keys, and it
			// overrides the default of true.
			this.enabled = enabled;
		}

		// Methods (2) 

		/// <summary>
		/// Gets the specified key's string representation.
		/// </summary>
		/// <param name="key">A <see cref="Keys"/> value representing the key.</param>
		/// <returns>The specified key's string representation.</returns>
		public static string GetKeyString(Keys key) {
			bool control = ((key & Keys.Control) == Keys.Control);
			bool shift = ((key & Keys.Shift) == Keys.Shift);
			bool alt = ((key & Keys.Alt) == Keys.Alt);
			// The KeyCode mask strips the modifier bits, so the switch sees only the base key. For
			// example, Control|Shift|S leaves S.
			Keys keyOnly = (key & Keys.KeyCode);

			string keyString = null;
			switch (keyOnly) {
				case Keys.Add:
					keyString = "+";
					break;
				case Keys.Back:
					keyString = "BACKSPACE";
					break;
				case Keys.D0:
					keyString = "0";
					break;
				case Keys.D1:
					keyString = "1";
					break;
				case Keys.D2:
					keyString = "2";
					break;
				case Keys.D3:
					keyString = "3";
					break;
				case Keys.D4:
					keyString = "4";
					break;
				case Keys.D5:
					keyString = "5";
					break;
				case Keys.D6:
					keyString = "6";
					break;
				case Keys.D7:
					keyString = "7";
					break;
				case Keys.D8:
					keyString = "8";
					break;
				case Keys.D9:
					keyString = "9";
					break;
				case Keys.Decimal:
					// Decimal and OemPeriod both give ".", just as Subtract and OemMinus both give
					// "-". The text alone cannot tell the numeric keypad key from the main key.
					keyString = ".";
					break;
				case Keys.Delete:
					keyString = "DELETE";
					break;
				case Keys.Divide:
					keyString = "/";
					break;
				case Keys.Down:
					keyString = "DOWN";
					break;
				case Keys.Escape:
					keyString = "ESC";
					break;
				case Keys.Insert:
					keyString = "INSERT";
					break;
				case Keys.Left:
					keyString = "LEFT";
					break;
				case Keys.LWin:
					keyString = "LWIN";
					break;
				case Keys.Multiply:
					keyString = "*";
					break;
				case Keys.NumPad0:
					keyString = "NUM 0";
					break;
				case Keys.NumPad1:
					keyString = "NUM 1";
					break;
				case Keys.NumPad2:
					keyString = "NUM 2";
					break;
				case Keys.NumPad3:
					keyString = "NUM 3";
					break;
				case Keys.NumPad4:
					keyString = "NUM 4";
					break;
				case Keys.NumPad5:
					keyString = "NUM 5";
					break;
				case Keys.NumPad6:
					keyString = "NUM 6";
					break;
				case Keys.NumPad7:
					keyString = "NUM 7";
					break;
				case Keys.NumPad8:
					keyString = "NUM 8";
					break;
				case Keys.NumPad9:
					keyString = "NUM 9";
					break;
				case Keys.OemCloseBrackets:
					keyString = "]";
					break;
				case Keys.Oemcomma:
					keyString = ",";
					break;
				case Keys.OemMinus:
					keyString = "-";
					break;
				case Keys.OemOpenBrackets:
					keyString = "[";
					break;
				case Keys.OemPeriod:
					keyString = ".";
					break;
				case Keys.OemPipe:
					keyString = "|";
					break;
				case Keys.Oemplus:
					keyString = "=";
					break;
				case Keys.OemQuestion:
					keyString = "?";
					break;
				case Keys.OemQuotes:
					keyString = "\"";
					break;
				case Keys.OemSemicolon:
					keyString = ";";
					break;
				case Keys.Oemtilde:
					keyString = "~";
					break;
				case Keys.Next:
					keyString = "PGDN";
					break;
				case Keys.Prior:
					keyString = "PGUP";
					break;
				case Keys.Pause:
					keyString = "PAUSE";
					break;
				case Keys.Return:
					keyString = "ENTER";
					break;
				case Keys.Right:
					keyString = "RIGHT";
					break;
				case Keys.RWin:
					keyString = "RWIN";
					break;
				case Keys.Subtract:
					keyString = "-";
					break;
				case Keys.Up:
					keyString = "UP";
					break;
				default:
					// Keys without a case use their enum name. For example, Keys.F5 gives "F5" and
					// Keys.A gives "A".
					keyString = keyOnly.ToString();
					break;
			}

			// Modifiers are always written in the order CTRL, SHIFT, ALT. For example,
			// Control|Alt|Shift|Delete gives "CTRL+SHIFT+ALT+DELETE".
			return (control ? "CTRL+" : String.Empty) +
				(shift ? "SHIFT+" : String.Empty) +
				(alt ? "ALT+" : String.Empty) +
				keyString;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString() {
			// A chord is shown as two parts joined by a comma. For example, chord Control|K with
			// key Control|C gives "CTRL+K,CTRL+C", and with no chord only "CTRL+C".
			return (chordKey != Keys.None ? String.Format("{0},{1}", GetKeyString(chordKey), GetKeyString(key)) : GetKeyString(key));
		}

		// Properties (6) 

		/// <summary>
		/// Gets the chord keys.
		/// </summary>
		/// <value>A <see cref="Keys"/> value representing the chord keys.</value>
		public Keys ChordKey {
			get { return chordKey; }
		}
		
		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			// A null mode is shown as "All Modes". For example, Control|S with no mode gives
			// "CTRL+S (All Modes)".
			get { return String.Format("{0} ({1})", this.ToString(), (mode != null ? mode : "All Modes")); }
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the shortcut is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if the shortcut is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool Enabled {
			get { return enabled; }
			set { enabled = value; }
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="Object"/> is equal to the current <see cref="Object"/>; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj) {
			if ((obj == null) || !(obj is BarKeyboardShortcut)) return false;
			BarKeyboardShortcut shortcut = (BarKeyboardShortcut)obj;
			// Mode is compared as a string value: null only equals null, and the case must match.
			// Enabled takes no part in equality, so a disabled shortcut equals its enabled twin.
			return ((this.chordKey == shortcut.chordKey) && (this.key == shortcut.key) && (this.mode == shortcut.mode));
		}
		
		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode() {
			return unchecked(((int)chordKey * 397) ^ (int)key ^ (mode != null ? mode.GetHashCode() : 0));
		}
		
		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>A <see cref="Keys"/> value representing the key.</value>
		public Keys Key {
			get { return key; }
		}

		/// <summary>
		/// Gets the mode the shortcut is in.
		/// </summary>
		/// <value>
		/// A <see cref="String"/> that represents the mode the shortcut is in, or <c>null</c> to indicate that the shortcut is available in all modes.
		/// </value>
		public string Mode {
			get { return mode; }
		}
	}
	#endregion
	
	#region BarKeyboardShortcutCollection

	/// <summary>
	/// Represents a collection of <see cref="BarKeyboardShortcut"/> instances.
	/// </summary>
	[TypeConverter(typeof(BarKeyboardShortcutCollectionConverter))]
	[Editor("QuaneniaSoftware.Products.Bars.Design.Editors.BarKeyboardShortcutCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
	public class BarKeyboardShortcutCollection : IList {
		// Fields (2) 

		private BarCommand command;
		private ArrayList innerList;

		// Constructors (1) 
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarKeyboardShortcutCollection"/> class.
		/// </summary>
		internal BarKeyboardShortcutCollection(BarCommand command) {
			this.command = command;
		}

		// Interface Implementations (8) 
		
		#region IList Members

			int IList.Add(object value) {
				// A value that is not a BarKeyboardShortcut throws InvalidCastException from the
				// cast, not ArgumentException.
				return Add((BarKeyboardShortcut)value);
			}
			
			void IList.Clear() {
				Clear();
			}
			
			bool IList.Contains(object value) {
				return Contains((BarKeyboardShortcut)value);
			}
			
			int IList.IndexOf(object value) {
				return IndexOf((BarKeyboardShortcut)value);
			}
			
			void IList.Insert(int index, object value) {
				Insert(index, (BarKeyboardShortcut)value);
			}
			
			void IList.Remove(object value) {
				Remove((BarKeyboardShortcut)value);
			}

			void IList.RemoveAt(int index) {
				RemoveAt(index);
			}
			
			object IList.this[int index] {
				// Reads go straight to the inner list. Writes go through the typed indexer, so
				// they are validated and notified.
				get { return this.InnerList[index]; }
				set { this[index] = (BarKeyboardShortcut)value; }
			}
			
		#endregion

		// Properties (1) 

		/// <summary>
		/// Gets the <see cref="BarCommand"/> that owns the collection.
		/// </summary>
		/// <value>A <see cref="BarCommand"/> that owns the collection.</value>
		internal BarCommand Command {
			get { return command; }
		}
		
		// Methods (24) 

		internal void Sort() {
			// Afterwards the list is in BarKeyboardShortcutComparer order: null mode first, then by mode, chord and key.
			// Any index a caller held before sorting may now point at a different shortcut.
			this.InnerList.Sort(new BarKeyboardShortcutComparer());
		}

		// Interface Function Implementations (8)

		#region ICollection Members

			/// <summary>
			/// Adds an object to the end of the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to be added to the end of the <see cref="BarKeyboardShortcutCollection"/>.</param>
			/// <returns>The <see cref="BarKeyboardShortcutCollection.Count"/> index where <paramref name="value"/> has been added.</returns>
			public int Add(BarKeyboardShortcut value) {
				// The index is the count before insertion. For example, adding to two items
				// returns 2.
				int index = this.InnerList.Count;
				this.Insert(index, value);
				return index;
			}

			/// <summary>
			/// Adds the items in the specified array to the collection.
			/// </summary>
			/// <param name="items">An array of <see cref="BarKeyboardShortcut"/> instances to add to the collection.</param>
			public void AddRange(BarKeyboardShortcut[] items) {
				foreach (BarKeyboardShortcut item in items) {
					// Null entries are skipped here, while Add and Insert throw
					// ArgumentNullException for null.
					if (item != null) this.Add(item);
				}
			}

			/// <summary>
			/// Removes all objects from the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			public void Clear() {
				// Clear works in two passes. OnObjectRemoving runs for every item before the list
				// is emptied, and OnObjectRemoved runs only after, both from last to first. Each
				// call gets the index the item had before clearing. An empty collection calls
				// neither.
				object[] itemArray = new object[this.InnerList.Count];

				// Remove from last to first
				for (int index=this.InnerList.Count - 1; index >= 0; index--) {
					BarKeyboardShortcut item = (BarKeyboardShortcut)this[index];
					this.OnObjectRemoving(index, item);
					// Each item is kept by its old index so that the second pass can report it
					// after the list is gone.
					itemArray[index] = item;
				}

				this.InnerList.Clear();

				// Notify removed from last to first
				for (int index=itemArray.Length - 1; index >= 0; index--) {
					this.OnObjectRemoved(index, (BarKeyboardShortcut)itemArray[index]);
				}
			}

			/// <summary>
			/// Determines whether a <see cref="BarKeyboardShortcut"/> is in the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to locate in the <see cref="BarKeyboardShortcutCollection"/>.</param>
			/// <returns><c>true</c> if the <paramref name="value"/> instance is found in the collection; otherwise, <c>false</c>.</returns>
			public virtual bool Contains(BarKeyboardShortcut value) {
				return (IndexOf(value) != -1);
			}

			/// <summary>
			/// Gets the actual number of elements contained in the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <value>The actual number of elements contained in the <see cref="BarKeyboardShortcutCollection"/>.</value>
			public virtual int Count {
				get { return this.InnerList.Count; }
			}
		
			/// <summary>
			/// Copies the entire <see cref="BarKeyboardShortcutCollection"/> collection to a compatible one-dimensional <see cref="Array"/>, starting at the specified index of the target array.
			/// </summary>
			/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="BarKeyboardShortcutCollection"/>. The <see cref="Array"/> must have zero-based indexing.</param>
			/// <param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param>
			public virtual void CopyTo(Array array, int arrayIndex) {
				this.InnerList.CopyTo(array, arrayIndex);
			}
		
			/// <summary>
			/// Returns an enumerator that can iterate through the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <returns>An <b>IEnumerator</b> for the <see cref="BarKeyboardShortcutCollection"/>.</returns>
			public virtual IEnumerator GetEnumerator() {
				return this.InnerList.GetEnumerator();	// Use inner ArrayList's enumerator
			}
		
		#endregion
		
		#region IList Members

			/// <summary>
			/// Determines the index of a specific item in the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> instance to locate in the <see cref="BarKeyboardShortcutCollection"/>.</param>
			/// <returns>
			/// The index of <paramref name="value"/> if found in the collection; otherwise, -1.
			/// </returns>
			public virtual int IndexOf(BarKeyboardShortcut value) {
				// ArrayList.IndexOf uses the overridden Equals, so any shortcut with the same
				// mode, chord and key is found.
				return this.InnerList.IndexOf(value);
			}
			
			/// <summary>
			/// Determines the index of a specific item in the <see cref="BarKeyboardShortcutCollection"/>, using a given starting index to begin searching.
			/// </summary>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> instance to locate in the <see cref="BarKeyboardShortcutCollection"/>.</param>
			/// <param name="startIndex">The zero-based index in <i>BarKeyboardShortcutCollection</i> at which to begin the search.</param>
			/// <returns>
			/// The index of <paramref name="value"/> if found in the collection; otherwise, -1.
			/// </returns>
			public virtual int IndexOf(BarKeyboardShortcut value, int startIndex) {
				return this.InnerList.IndexOf(value, startIndex);
			}

			/// <summary>
			/// Gets the inner <see cref="ArrayList"/> for the collection.
			/// </summary>
			/// <value>The inner <see cref="ArrayList"/> for the collection.</value>
			protected ArrayList InnerList {
				get {
					// The list is created on first use, so a new collection holds no list until
					// one is touched.
					if (this.innerList == null)
						this.innerList = new ArrayList();
					return this.innerList;
				}
			}
				  
			/// <summary>
			/// Inserts an element into the <see cref="BarKeyboardShortcutCollection"/> at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to insert into the <see cref="BarKeyboardShortcutCollection"/>.</param>
			/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero or greater than <see cref="BarKeyboardShortcutCollection.Count"/>.</exception>
			public void Insert(int index, BarKeyboardShortcut value) {
				// Check to see if index is valid
				if ((index < 0) || (index > this.InnerList.Count)) throw new ArgumentOutOfRangeException("index");

				// Validate value
				this.OnValidate(value, -1);

				// Notify of change
				this.OnObjectAdding(index, value);
				// OnObjectAdding runs before the item is in the list and OnObjectAdded runs after,
				// so handlers of the added notification can already find it at index.
				this.InnerList.Insert(index, value);
				this.OnObjectAdded(index, value);
			}

			/// <summary>
			/// Gets a value indicating whether the <see cref="BarKeyboardShortcutCollection"/> has a fixed size.
			/// </summary>
			/// <value><c>false</c> always.</value>
			public virtual bool IsFixedSize {
				get { return false; }
			}
		
			/// <summary>
			/// Gets a value indicating whether the <see cref="BarKeyboardShortcutCollection"/> is read-only.
			/// </summary>
			/// <value><c>false</c> always.</value>
			public virtual bool IsReadOnly {
				get { return false; }
			}
		
			/// <summary>
			/// Gets the synchronization object for thread safe use of the collection.
			/// </summary>
			/// <value>The synchronization object for thread safe use of the collection.</value>
			public virtual bool IsSynchronized {
				get { return this.InnerList.IsSynchronized; }
			}

			/// <summary>
			/// Called when an object is about to be added to the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="index">The zero-based index of the location to insert the <paramref name="value"/>.</param>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to be inserted.</param>
			protected virtual void OnObjectAdding(int index, BarKeyboardShortcut value) {
			}

			/// <summary>
			/// Called when an object has been added in the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="index">The zero-based index of the location the <paramref name="value"/> was inserted.</param>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> added.</param>
			protected virtual void OnObjectAdded(int index, BarKeyboardShortcut value) {
				// A collection without a command sends no notifications at all, so adds only
				// change the inner list.
				if (this.command != null) {
					// Notify the parent that the keyboard shortcut has been removed and readded so that
					//   the keyboard shortcut "bindings" will be resorted in the BarManager
					this.command.Process(new BarProcessEventArgs(BarProcessFlag.NotifyKeyboardShortcutRemoved, value));
					// The added notification carries the owning command as a third argument, and
					// the removed notification just before it does not.
					this.command.Process(new BarProcessEventArgs(BarProcessFlag.NotifyKeyboardShortcutAdded, value, this.command));
				}
			}
		
			/// <summary>
			/// Called when an object is about to be removed from the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="index">The zero-based index of the location the <paramref name="value"/> exists.</param>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to be removed.</param>
			protected virtual void OnObjectRemoving(int index, BarKeyboardShortcut value) {
			}
		
			/// <summary>
			/// Called when an object has been removed from the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="index">The zero-based index of the location the <paramref name="value"/> was removed.</param>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> removed.</param>
			protected virtual void OnObjectRemoved(int index, BarKeyboardShortcut value) {
				// The command is notified only after the item has left the inner list.
				if (this.command != null) {
					// Notify that the keyboard shortcut has been removed
					this.command.Process(new BarProcessEventArgs(BarProcessFlag.NotifyKeyboardShortcutRemoved, value, this.command));
				}
			}

			/// <summary>
			/// Called when an object is being validated to be inserted into the collection.
			/// </summary>
			/// <param name="value">The object being validated.</param>
			/// <param name="existingIndex">The index of the item being replaced, or <c>-1</c> for an insertion.</param>
			/// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
			protected virtual void OnValidate(BarKeyboardShortcut value, int existingIndex) {
				// Can't be null
				if (value == null) throw new ArgumentNullException("value");
			}

			/// <summary>
			/// Removes the first occurrence of a specific <see cref="BarKeyboardShortcut"/> from the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="value">The <see cref="BarKeyboardShortcut"/> to remove from the <see cref="BarKeyboardShortcutCollection"/>.</param>
			public void Remove(BarKeyboardShortcut value) {
				// Check if the object exists in this collection
				int index = this.InnerList.IndexOf(value);
				// The lookup goes through Equals, which matches mode, chord and key. The first
				// equal shortcut is removed even if it is a different instance, and an absent one
				// throws rather than being ignored.
				if (index < 0) throw new ArgumentOutOfRangeException("value");

				// Remove it
				this.RemoveAt(index);
			}
		
			/// <summary>
			/// Removes the <see cref="BarKeyboardShortcut"/> at the specified index from the <see cref="BarKeyboardShortcutCollection"/>.
			/// </summary>
			/// <param name="index">The zero-based index of the <see cref="BarKeyboardShortcut"/> to remove.</param>
			public void RemoveAt(int index) {
				// Get item to remove
				BarKeyboardShortcut itemToRemove = (InnerList[index] as BarKeyboardShortcut);

				// Notify of change
				OnObjectRemoving(index, itemToRemove);

				// Remove object
				this.InnerList.RemoveAt(index);
				OnObjectRemoved(index, itemToRemove);
			}
			
			/// <summary>
			/// Gets an object that can be used to synchronize access to the collection.
			/// </summary>
			/// <value>An object that can be used to synchronize access to the collection.</value>
			public virtual object SyncRoot {
				get { return this.InnerList.SyncRoot; }
			}
		
			/// <summary>
			/// Gets or sets the <see cref="BarKeyboardShortcut"/> at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index of the <see cref="BarKeyboardShortcut"/> to get or set.</param>
			/// <value>The <see cref="BarKeyboardShortcut"/> at the specified index.</value>
			/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero, or <paramref name="index"/> is equal to or greater than <see cref="BarKeyboardShortcutCollection.Count"/>.</exception>
			public BarKeyboardShortcut this[int index] {
				get {
					return (BarKeyboardShortcut)this.InnerList[index];
				}
				set {
					// Check to see if index is valid
					if ((index < 0) || (index >= this.InnerList.Count)) throw new ArgumentOutOfRangeException("index");

					// Validate value
					OnValidate(value, index);

					// Don't do anything if it's the same value
					BarKeyboardShortcut oldValue = (InnerList[index] as BarKeyboardShortcut);
					// This check compares references. An equal but distinct instance (same mode,
					// chord and key) still goes through the full remove and add notifications.
					if (value == oldValue) return;

					// Notify of change
					OnObjectRemoving(index, oldValue);
					// The order is removing, adding, swap, removed, added. The command therefore
					// sees the old shortcut's removal before the new one's addition.
					OnObjectAdding(index, value);
					InnerList[index] = value;
					OnObjectRemoved(index, oldValue);
					OnObjectAdded(index, value);
				}
			}
		
		#endregion

		#region Public Functions
		
		/// <summary>
		/// Gets a text string representation of the "highest priority" keyboard shortcut that currently applies to the collection.
		/// </summary>
		/// <param name="barManager">The <see cref="BarManager"/> to use.</param>
		/// <returns>A text string representation of the "highest priority" keyboard shortcut that currently applies to the collection.  Returns null if no applicable keyboard shortcut is found.</returns>
		public string GetApplicableKeyboardShortcutText(BarManager barManager) {
			if (barManager != null) {
				BarKeyboardShortcut genericShortcut = null;
				foreach (BarKeyboardShortcut comparisonShortcut in this) {
					// An exact mode match wins at once, so the first shortcut in list order for
					// the selected mode is the one shown. If SelectedMode is null, the first
					// null-mode shortcut matches here directly.
					if (comparisonShortcut.Mode == barManager.SelectedMode) {
						return comparisonShortcut.ToString();
					}
					else if (genericShortcut == null) {
						// Only the first null-mode (all modes) shortcut is kept as the fallback.
						// Later ones are ignored, and a later exact mode match still overrides it.
						if (comparisonShortcut.Mode == null) genericShortcut = comparisonShortcut;
					}
				}
				// No mode match and no null-mode shortcut falls through to null, the same result
				// as a null manager or an empty collection.
				if (genericShortcut != null) return genericShortcut.ToString();
			}
			return null;
		}

		/// <summary>
		/// Copies the elements of this collection to a new array.
		/// </summary>
		/// <returns>A one-dimensional array containing copies of the elements of this collection.</returns>
		public BarKeyboardShortcut[] ToArray() {
			return (BarKeyboardShortcut[])this.InnerList.ToArray(typeof(BarKeyboardShortcut));
		}
		
		#endregion

		private class BarKeyboardShortcutComparer : IComparer {
			// Methods (1) 

			public int Compare(object x, object y) {
				// The same reference, or two nulls, compare equal. A null item sorts first.
				if (x == y) return 0;
				if (x == null) return -1;
				if (y == null) return 1;

				// Null-mode (all modes) shortcuts sort ahead of every named mode, so the null
				// cases are settled before String.Compare runs.
				if ((((BarKeyboardShortcut)x).Mode == null) && (((BarKeyboardShortcut)y).Mode != null)) return -1;
				if ((((BarKeyboardShortcut)x).Mode != null) && (((BarKeyboardShortcut)y).Mode == null)) return 1;

				// Named modes are ordered by culture-sensitive String.Compare. Ties fall to
				// ChordKey and then Key, compared as raw Keys values with modifier bits included.
				// For example, Keys.Control|Keys.A sorts after a plain Keys.B, because the Control
				// bit is high.
				int result = String.Compare(((BarKeyboardShortcut)x).Mode, ((BarKeyboardShortcut)y).Mode);
				if (result == 0) result = ((BarKeyboardShortcut)x).ChordKey.CompareTo(((BarKeyboardShortcut)y).ChordKey);
				if (result == 0) return ((BarKeyboardShortcut)x).Key.CompareTo(((BarKeyboardShortcut)y).Key);
				return result;
			}
		}
	}
	#endregion

	#region BarKeyboardShortcutCollectionConverter

	/// <summary>
	/// Converts <see cref="BarKeyboardShortcutCollection"/> data from one representation to another.
	/// </summary>
	internal class BarKeyboardShortcutCollectionConverter : TypeConverter {
		// Methods (2) 

		// Public Methods (2) 

		/// <summary>
		/// Returns whether this converter can convert the object to the specified destination type, using the specified context.
		/// </summary>
		/// <param name="context">The context information.</param>
		/// <param name="destType">The destination type.</param>
		/// <returns>
		/// <b>true</b> if this converter can convert to <paramref name="destType"/> type; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			if (destType == typeof(string)) return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts a specified value to the specified type.
		/// </summary>
		/// <param name="context">The context information.</param>
		/// <param name="culture">The culture ID.</param>
		/// <param name="value">The value.</param>
		/// <param name="destType">The destination type.</param>
		/// <returns>The converted value, or <c>null</c>.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(string)) {
				BarKeyboardShortcutCollection collection = (BarKeyboardShortcutCollection)value;
				// An empty collection shows "(None)". Otherwise the count is shown, with a
				// singular form for one, for example "(3 Keyboard Shortcuts)".
				if (collection.Count == 0) return "(None)";
				return (collection.Count == 1 ? "(1 Keyboard Shortcut)" : "(" + collection.Count.ToString() + " Keyboard Shortcuts)");
			}

			// Other destination types go to the base TypeConverter.
			return base.ConvertTo(context, culture, value, destType);
		}
	}
	#endregion

	#region BarKeyboardShortcutConverter

	/// <summary>
	/// Converts <see cref="BarKeyboardShortcut"/> data from one representation to another.
	/// </summary>
	internal class BarKeyboardShortcutConverter : TypeConverter {
		// Fields (1) 

		private static BarKeyboardShortcutConverter instance;

		// Methods (2) 

		// Public Methods (2) 

		/// <summary>
		/// Returns whether this converter can convert the object to the specified destination type, using the specified context.
		/// </summary>
		/// <param name="context">The context information.</param>
		/// <param name="destType">The destination type.</param>
		/// <returns>
		/// <b>true</b> if this converter can convert to <paramref name="destType"/> type; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
			// InstanceDescriptor support is what lets the designer write each shortcut as a
			// constructor call.
			if (destType == typeof(InstanceDescriptor)) return true;
			return base.CanConvertTo(context, destType);
		}

		/// <summary>
		/// Converts a specified value to the specified type.
		/// </summary>
		/// <param name="context">The context information.</param>
		/// <param name="culture">The culture ID.</param>
		/// <param name="value">The value.</param>
		/// <param name="destType">The destination type.</param>
		/// <returns>The converted value, or <c>null</c>.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
			if (destType == typeof(InstanceDescriptor)) {
				BarKeyboardShortcut keyboardShortcut = (BarKeyboardShortcut)value;
				if (keyboardShortcut != null) {
					// Enabled shortcuts are serialized through the three-argument int constructor,
					// so generated code leaves out the default enabled value. Keys are cast to int
					// to match that overload.
					if (keyboardShortcut.Enabled)
						return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]{typeof(string), typeof(int), typeof(int)}), new object[]{keyboardShortcut.Mode, (int)keyboardShortcut.ChordKey, (int)keyboardShortcut.Key}, true);
					// Only disabled shortcuts use the four-argument constructor, which carries the
					// false flag.
					return new InstanceDescriptor(value.GetType().GetConstructor(new Type[]{typeof(string), typeof(int), typeof(int), typeof(bool)}), new object[]{keyboardShortcut.Mode, (int)keyboardShortcut.ChordKey, (int)keyboardShortcut.Key, keyboardShortcut.Enabled}, true);
				}
			}
			// A null value, or any other destination type, goes to the base converter.
			return base.ConvertTo(context, culture, value, destType);
		}
	}
	
	#endregion
}
