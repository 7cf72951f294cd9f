/*
 * Holds a pair of integer close and open brace char codes compared by value. Equals needs both
 * codes to match, and GetHashCode XORs them so equal instances hash alike.
 */
namespace QuaneniaSoftware.Internal
{
	internal class ENZ
	{
		private int closeBraceCharCode;

		private int openBraceCharCode;

		public int TilededCloseBraceCharCode
		{
			get
			{
				return closeBraceCharCode;
			}
			private set
			{
				closeBraceCharCode = value;
			}
		}

		public int TilededOpenBraceCharCode
		{
			get
			{
				return openBraceCharCode;
			}
			private set
			{
				openBraceCharCode = value;
			}
		}

		public ENZ(int tilededCloseBraceCharCode, int tilededOpenBraceCharCode)
		{
			RZ3.sNkejz();
			TilededCloseBraceCharCode = tilededCloseBraceCharCode;
			TilededOpenBraceCharCode = tilededOpenBraceCharCode;
		}

		public override bool Equals(object obj)
		{
			if (obj != null && obj is ENZ)
			{
				ENZ eNZ = (ENZ)obj;
				if (TilededCloseBraceCharCode == eNZ.TilededCloseBraceCharCode)
				{
					return TilededOpenBraceCharCode == eNZ.TilededOpenBraceCharCode;
				}
				return false;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Swapped pairs collide: (125, 123) and (123, 125) both hash to 6.
			return TilededCloseBraceCharCode ^ TilededOpenBraceCharCode;
		}

		public override string ToString()
		{
			// Both codes appear in close-then-open order between encoded string pieces.
			return EncodedStrings.Get(220766) + TilededCloseBraceCharCode.ToString() + EncodedStrings.Get(220784) + TilededOpenBraceCharCode.ToString() + EncodedStrings.Get(4696);
		}
	}
}
