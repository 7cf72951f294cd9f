/*
 * Holds two integers with value equality. The constructor assigns both through private setters, so
 * a pair never changes once built. Equals and GetHashCode both use the two values, and ToString
 * wraps them in text from EncodedStrings. A static Default slot can hold a shared instance, which
 * callers test with IsDefaultMissing before reading it through GetDefault.
 */
using System.Runtime.CompilerServices;

namespace QuaneniaSoftware.Internal
{
    internal class IntPair
    {
        private int first;

        private int second;

        internal static IntPair Default;

        public IntPair(int first, int second)
        {
            Bootstrap.Initialize();
            this.SetFirst(first);
            this.SetSecond(second);
        }

        public override bool Equals(object obj)
        {
            // The is test already rejects null. Any subclass instance also passes, so it can equal
            // a base IntPair that has the same values.
            if (obj == null || !(obj is IntPair))
            {
                return false;
            }
            IntPair other = (IntPair)obj;
            return this.GetFirst() == other.GetFirst() && this.GetSecond() == other.GetSecond();
        }

        public override int GetHashCode()
        {
            // With XOR, swapped pairs collide: (1,2) and (2,1) both hash to 3, and any (n,n)
            // hashes to 0. Equals still tells these pairs apart.
            return this.GetFirst() ^ this.GetSecond();
        }

        public int GetFirst()
        {
            return this.first;
        }

        private void SetFirst(int value)
        {
            this.first = value;
        }

        public int GetSecond()
        {
            return this.second;
        }

        private void SetSecond(int value)
        {
            this.second = value;
        }

        public override string ToString()
        {
            return EncodedStrings.Get(35782) + this.GetFirst().ToString() + EncodedStrings.Get(35800) + this.GetSecond().ToString() + EncodedStrings.Get(4606);
        }

        internal static bool IsDefaultMissing()
        {
            return Default == null;
        }

        internal static IntPair GetDefault()
        {
            return Default;
        }
    }
}
