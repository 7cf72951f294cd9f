namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a key that is comprised of a character code and virtual key.
	/// </summary>
	internal class KeyPair
	{
		/// <summary>
		/// Both fields are set only through the private setters, which only the constructor calls.
		/// A pair therefore never changes and is suitable as a dictionary key.
		/// </summary>
		private int charCode;
		private int virtualKey;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="KeyPair"/> class.
		/// </summary>
		/// <param name="charCode">The character code.</param>
		/// <param name="virtualKey">The virtual key code.</param>
		public KeyPair(int charCode, int virtualKey)
		{
			this.CharCode = charCode;
			this.VirtualKey = virtualKey;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether the specified <see cref="KeyPair"/> is equal to the current <see cref="KeyPair"/>.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>
		/// <see langword="true"/> if the specified <see cref="KeyPair"/> is equal to the current <see cref="KeyPair"/>; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool Equals(object obj)
		{
			if (obj != null)
			{
				// A subclass instance can compare equal when both codes match.
				if (obj is KeyPair)
				{
					var keyPair = (KeyPair)obj;
					// Equality requires both codes to match. The same character code with a
					// different virtual key is a different pair.
					if (this.CharCode == keyPair.CharCode)
					{
						return (this.VirtualKey == keyPair.VirtualKey);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="KeyPair"/>.</returns>
		public override int GetHashCode()
		{
			// Equal pairs always produce equal hashes. XOR also collides on swapped values: (1, 2)
			// and (2, 1) both hash to 3, and any pair with equal codes hashes to 0.
			return CharCode ^ VirtualKey;
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current instance.
		/// </summary>
		/// <returns>
		/// A <see cref="String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			// For example, CharCode 65 and VirtualKey 65 produce "[65, 65]".
			return ("[" + CharCode.ToString() + ", " + VirtualKey.ToString() + "]");
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the character code for the current key pair.
		/// </summary>
		/// <value>An <see cref="Int32"/> that represents the character code.</value>
		public int CharCode { get { return charCode; } private set { charCode = value; } }

		/// <summary>
		/// Gets the virtual key code for the current key pair.
		/// </summary>
		/// <value>An <see cref="Int32"/> that represents the virtual key code.</value>
		public int VirtualKey { get { return virtualKey; } private set { virtualKey = value; } }

		#endregion
	}
}
