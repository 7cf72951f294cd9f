/*
 * Reads an embedded resource once, passes it through a keyed XOR transform, caches the result in a
 * static buffer, and then serves UTF-16 strings from that buffer by offset. GetString fills the
 * cache on its first call, and later calls read from it. Each entry is a four-byte length followed
 * by that many bytes of text. Transform pairs each four-byte block with a running value built from
 * the key words and Mix, so blocks are handled in order from the start.
 */
using _113wq0XCERLXueSR3e;

internal class StringDecryptor
{
	private static byte[] decryptedData;

	private byte[] key;

	private byte[] iv;

	static StringDecryptor()
	{
		decryptedData = new byte[0];
	}

	private StringDecryptor()
	{
	}

	private StringDecryptor(byte[] key, byte[] iv)
	{
		this.key = key;
		this.iv = iv;
	}

	private void Initialize()
	{
	}

	[StringDecryptor.MarkerAttribute(typeof(StringDecryptor.MarkerAttribute.Holder<object>[]))]
	internal static string GetString(int offset)
	{
		// An empty cache triggers loading. If the resource transforms to zero bytes, the cache
		// stays empty and the load repeats on the next call.
		if (decryptedData.Length == 0)
		{
			using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(StringDecryptor)).Assembly.GetManifestResourceStream("89Q6IuBqBXY3vZTXh6.l80guBVEI57Nf4NyBx")))
			{
				binaryReader.BaseStream.Position = 0L;
				byte[] array = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
				byte[] key = new byte[32];
				byte[] iv = new byte[16];
				decryptedData = new StringDecryptor(key, iv).Transform(array);
			}
		}
		// BitConverter reads the length in machine byte order. For example, offset 8 takes bytes 8
		// to 11 as the length, and the text starts at 12.
		int length = System.BitConverter.ToInt32(decryptedData, offset);
		try
		{
			// A negative length, or a span past the buffer's end, throws here or in Copy, and the
			// catch returns an empty string. An offset too near the end already throws at the
			// length read, which is outside the try.
			byte[] array2 = new byte[length];
			System.Array.Copy(decryptedData, offset + 4, array2, 0, length);
			return System.Text.Encoding.Unicode.GetString(array2, 0, array2.Length);
		}
		catch
		{
			return "";
		}
	}

	private byte[] Transform(byte[] a)
	{
		if (a.Length == 0)
		{
			return new byte[0];
		}
		// For a 10-byte input this gives 2 leftover bytes and 3 blocks, the last one partial.
		int num = a.Length % 4;
		int num2 = a.Length / 4;
		byte[] array = new byte[a.Length];
		int num3 = key.Length / 4;
		uint num4 = 0u;
		uint num5 = 0u;
		uint num6 = 0u;
		if (num > 0)
		{
			num2++;
		}
		uint num7 = 0u;
		for (int i = 0; i < num2; i++)
		{
			// The key word index cycles. With 32 key bytes there are 8 words, so block 9 uses word
			// 1.
			int num8 = i % num3;
			int num9 = i * 4;
			num7 = (uint)(num8 * 4);
			num5 = (uint)((key[(int)num7 + 3] << 24) | (key[(int)num7 + 2] << 16) | (key[(int)num7 + 1] << 8) | key[(int)num7]);
			// The leftover bytes are packed little-endian; for tail bytes x then y the value is
			// y<<8|x. Only those bytes are written back from the XOR result.
			if (i == num2 - 1 && num > 0)
			{
				num6 = 0u;
				uint num10 = 255u;
				int num11 = 0;
				for (int j = 0; j < num; j++)
				{
					if (j > 0)
					{
						num6 <<= 8;
					}
					num6 |= a[a.Length - (1 + j)];
				}
				// num4 depends only on the key and block index, never on the input. The same call
				// therefore both encodes and decodes.
				num4 += num5;
				num4 += Mix(num4);
				uint num12 = num4 ^ num6;
				for (int k = 0; k < num; k++)
				{
					if (k > 0)
					{
						num10 <<= 8;
						num11 += 8;
					}
					array[num9 + k] = (byte)((num12 & num10) >> num11);
				}
			}
			else
			{
				num7 = (uint)num9;
				num6 = (uint)((a[(int)num7 + 3] << 24) | (a[(int)num7 + 2] << 16) | (a[(int)num7 + 1] << 8) | a[(int)num7]);
				num4 += num5;
				num4 += Mix(num4);
				uint num13 = num4 ^ num6;
				array[num9] = (byte)(num13 & 0xFF);
				array[num9 + 1] = (byte)((num13 & 0xFF00) >> 8);
				array[num9 + 2] = (byte)((num13 & 0xFF0000) >> 16);
				array[num9 + 3] = (byte)((num13 & 0xFF000000u) >> 24);
			}
		}
		return array;
	}

	/// <summary>
	/// All the constants are fixed, so every term but the argument is the same on each call. The
	/// output varies only through the shift, XOR and add steps applied to a.
	/// </summary>
	private uint Mix(uint a)
	{
		uint num = a;
		uint num2 = 973202305u;
		uint num4 = 1582787682u;
		uint num5 = 1577548636u;
		uint num6 = 332884210u;
		ulong num7 = num5 * 1313243236u;
		num7 |= 1uL;
		num4 = (uint)(num4 * num4 % num7);
		unchecked
		{
			num2 = (uint)(18446744073207225482uL - (ulong)num4);
		}
		ulong num9 = num4 * 183835789u;
		num9 |= 1uL;
		num5 = (uint)(num5 * num5 % num9);
		uint num10 = (num6 >> 6) | (num6 << 26);
		num10 ^= num4;
		uint num11 = num10 & 0xF0F0F0F;
		num6 = ((num10 & 0xF0F0F0F0u) >> 4) | (num11 << 4);
		num ^= num << 3;
		num += num2;
		num ^= num << 11;
		num += num5;
		num ^= num >> 27;
		num += num6;
		return ((num2 << 11) - num4 ^ num5) - num;
	}

	[StringDecryptor.MarkerAttribute(typeof(StringDecryptor.MarkerAttribute.Holder<object>[]))]
	internal static string DecodeBase64(string value)
	{
		byte[] array = System.Convert.FromBase64String(value);
		return System.Text.Encoding.Unicode.GetString(array, 0, array.Length);
	}

	[StringDecryptor.MarkerAttribute(typeof(StringDecryptor.MarkerAttribute.Holder<object>[]))]
	private static byte[] Decrypt(byte[] a)
	{
		return new StringDecryptor(new byte[32], new byte[16]).Transform(a);
	}

	private byte[] GetKey()
	{
		return null;
	}

	private byte[] GetIv()
	{
		return null;
	}

	internal static bool AlwaysTrue()
	{
		return null == null;
	}

	internal static object AlwaysNull()
	{
		return null;
	}

	internal class MarkerAttribute : System.Attribute
	{
		[StringDecryptor.MarkerAttribute(typeof(StringDecryptor.MarkerAttribute.Holder<object>[]))]
		public MarkerAttribute(object value)
		{
		}

		/// <summary>
		/// Each closed type T gets its own static value, which IsEmpty and GetValue read.
		/// </summary>
		internal class Holder<T>
		{
			internal static object value;

			public Holder()
			{
				w4X4wl9MxwlqqYZEne.iMLl8p();
			}

			internal static bool IsEmpty()
			{
				return StringDecryptor.MarkerAttribute.Holder<T>.value == null;
			}

			internal static object GetValue()
			{
				return StringDecryptor.MarkerAttribute.Holder<T>.value;
			}
		}
	}
}
