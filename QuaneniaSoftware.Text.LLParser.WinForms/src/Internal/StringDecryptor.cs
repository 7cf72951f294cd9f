/*
 * Reads an embedded manifest resource once, runs it through the keyed transform in Transform,
 * caches the result in the static data buffer and then serves strings out of it by byte offset.
 * Each entry is a 32-bit length read with BitConverter, followed by that many bytes of UTF-16
 * little-endian text. The static constructor sets data to an empty array, and the first
 * GetResourceString call fills it. GetResourceField takes a different path: it decodes Base64 text
 * passed in directly.
 */
#region Imports

using System;
using System.IO;
using System.Reflection;
using System.Text;

#endregion

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides encryption functionality.
	/// </summary>
	internal class StringDecryptor
	{
		private static readonly byte[] ResourceKey = new byte[32];
		private static readonly byte[] ResourceVector = new byte[16];

		/// <summary>
		/// Returns the decrypted string for the specified resource ID.
		/// </summary>
		/// <param name="resourceID">The resource ID to decrypt.</param>
		/// <returns>The decrypted string at the specified resource ID.</returns>
		[MarkerAttribute(typeof(MarkerAttribute.Holder<object>[]))]
		internal static string GetResourceString(int resourceID)
		{
			// An empty buffer means the resource hasn't been loaded yet, so later calls reuse the
			// cached bytes.
			if (StringDecryptor.data.Length == 0)
			{
				using (BinaryReader reader = new BinaryReader(typeof(StringDecryptor).GetTypeInfo().Assembly.GetManifestResourceStream("A7XP7SXuPbD6n7Fdmp.iGVxJRC7EhSEYZ94iF")))
				{
					reader.BaseStream.Position = 0L;
					byte[] rawData = reader.ReadBytes((int)reader.BaseStream.Length);
					StringDecryptor.data = new StringDecryptor(ResourceKey, ResourceVector).Transform(rawData);
				}
			}

			// resourceID is a byte offset into the buffer, not an index. For example, offset 10
			// reads the length from bytes 10 to 13, and the text starts at byte 14. This read sits
			// outside the try, so an out-of-range offset throws here.
			int length = BitConverter.ToInt32(StringDecryptor.data, resourceID);
			// Bad entries, such as a negative length or text that runs past the buffer end, make
			// Array.Copy or the constructor throw, and the caller gets an empty string.
			try
			{
				byte[] stringBytes = new byte[length];
				Array.Copy(StringDecryptor.data, resourceID + sizeof(Int32), stringBytes, 0, length);
				return Encoding.Unicode.GetString(stringBytes, 0, stringBytes.Length);
			}
			catch
			{
				return "";
			}
		}
		static StringDecryptor()
		{
			StringDecryptor.data = new byte[] {};
		}
		private void Noop()
			{
			}
		private static byte[] data;
		private byte[] _key;
		private byte[] _vector;
		private StringDecryptor()
		{
		}
		private StringDecryptor(byte[] key, byte[] vector)
		{
			_key = key;
			_vector = vector;
		}
		/// <summary>
		/// Works on 4-byte little-endian words. Before each word, the running state s3 is advanced
		/// by the next key word, cycling through the key, and then by Mix. The word is XORed with
		/// s3. Because the same key gives the same sequence of s3 values, running Transform again
		/// restores the input.
		/// </summary>
		private byte[] Transform(byte[] input)
		{
			if (input.Length == 0)
				return new byte[] {};

			byte[] result = new byte[input.Length];
			uint s3 = 0;
			uint s4 = 0;
			uint klvOutVal = 0;
			unchecked {
				// Example: a 10-byte input gives rmnNum 2 and mpx 3, so words 0 and 1 are full and
				// the last pass handles 2 bytes.
				int rmnNum = (input.Length % 4);
				int mpx = (input.Length / 4);
				if (rmnNum > 0)
					mpx++;
				int lenKey = (_key.Length / 4);
				uint datPos = 0;
				int kVectPos = 0;
				int inPos = 0;
				
				for (int i = 0; i < mpx; i++) {
					kVectPos = (i % lenKey);
					inPos = (i * 4);
					datPos = (uint)(kVectPos * 4);
					s4 = ((uint)_key[datPos + 3] << 24 | (uint)_key[datPos + 2] << 16 | (uint)_key[datPos + 1] << 8 | (uint)_key[datPos]);
					// The tail bytes are read backwards and then unpacked with a mask that moves
					// up one byte per step. These two reversals cancel, so output byte inPos+r
					// still pairs with input byte inPos+r.
					if (i == (mpx - 1) && rmnNum > 0) {
						klvOutVal = 0;
						uint remTranMask = 255;
						int remByteShitCount = 0;
						for (int z = 0; z < rmnNum; z++)
						{
							if (z > 0)
								klvOutVal = klvOutVal << 8;
							klvOutVal = klvOutVal | input[input.Length - (1 +(z))];
						}
						s3 = s3 + s4;
						s3 += Mix(s3);
						uint xorVal = (s3 ^ klvOutVal);
						for (int r = 0; r < rmnNum; r++)
						{
							if (r > 0)
							{
								remTranMask = remTranMask << 8;
								remByteShitCount += 8;
							}
							result[inPos + r] = (byte)((xorVal & remTranMask) >> remByteShitCount);
						}
					}
					else {
						datPos = (uint)inPos;
						klvOutVal = ((uint)input[datPos + 3] << 24 | (uint)input[datPos + 2] << 16 | (uint)input[datPos + 1] << 8 | (uint)input[datPos]);
						s3 = s3 + s4;
						s3 += Mix(s3);
						uint finalVal = (s3 ^ klvOutVal);
						result[inPos] = (byte)(finalVal & 0xff);
						result[(inPos + 1)] = (byte)((finalVal & 0xff00) >> 8);
						result[(inPos + 2)] = (byte)((finalVal & 0xff0000) >> 16);
						result[(inPos + 3)] = (byte)((finalVal & 0xff000000) >> 24);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Everything before the nx steps uses only fixed literals, so o, v, u and w come out the
		/// same on every call. Only the shift, XOR and add steps on nx depend on op.
		/// </summary>
		private uint Mix(uint op)
		{
			unchecked {
				uint nx = op;
				uint o = 973202305;
				uint w = 1582787682;
				uint v = 1577548636;
				uint u = 332884210;
				ulong rem;
				rem = (ulong)(v * 1313243236u);
				rem = rem | 1;
				w = (uint)((w * w) % rem);
				o = (uint)(18446744073207225482UL - w);
				
				uint ndVal = u;
				ulong rem3 = (ulong)(w * 183835789u);
				rem3 = rem3 | 1;
				v = (uint)((v * v) % rem3);
				uint shft0Val = w;
				uint right2 = ((ndVal >> 6) | (ndVal << 26)) ^ shft0Val;
				uint mask2 = right2 & 0xf0f0f0f;
				u = (((uint)(right2 & 4042322160) >> 4) | (mask2 << 4));
				nx = nx ^ (nx << 3);
				nx += o;
				nx = nx ^ (nx << 11);
				nx += v;
				nx = nx ^ (nx >> 27);
				nx += u;
				nx = (((o << 11) - w) ^ v) - nx;
				return nx;
			}
		}
		[MarkerAttribute(typeof(MarkerAttribute.Holder<object>[]))]
		internal static string GetResourceField(string input)
		{
			// The cached buffer isn't used here. Malformed Base64 throws FormatException rather
			// than returning an empty string.
			input = input.Trim();
			var dataBytes = Convert.FromBase64String(input);
			return Encoding.Unicode.GetString(dataBytes, 0, dataBytes.Length);
		}
		[MarkerAttribute(typeof(MarkerAttribute.Holder<object>[]))]
		private static byte[] EncodeData(byte[] input)
		{
			// Builds a new instance with its own fresh key and vector arrays and runs the same XOR
			// transform on the input.
			StringDecryptor td = new StringDecryptor(new byte[32], 
				new byte[16]
			);
			return td.Transform(input);
		}
		private byte[] GetKeyData()
		{
			return default(byte[]);
		}
		private byte[] GetVectorData()
		{
			return default(byte[]);
		}
		internal static bool AlwaysTrue()
		{
			return null == null;
		}
		internal static object AlwaysNull()
		{
			return null;
		}
		internal class MarkerAttribute: Attribute
		{
			[MarkerAttribute(typeof(MarkerAttribute.Holder<object>[]))]
			public MarkerAttribute(object value)
			{
			}
			internal class Holder<T>
			{
				/// <summary>
				/// Each closed type Holder&lt;T&gt; has its own Instance. IsEmpty reports true
				/// until something assigns that field.
				/// </summary>
				internal static object Instance;
				public Holder()
				{
					rcu.Q68BI7();
				}
				internal static bool IsEmpty()
				{
					return Holder<T>.Instance == null;
				}
				internal static object GetInstance()
				{
					return Holder<T>.Instance;
				}
			}
		}
	}
}
