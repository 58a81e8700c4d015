using UnityEngine;

namespace ExifLib
{
	/// <summary>
	/// Reads fixed-width values at offset in either byte order; offset plus the value's width must
	/// fit inside Data.
	/// </summary>
	public static class ExifIO
	{
		//Reads a SHORT from a byte array in a certain endian order
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static short ReadShort(byte[] Data, int offset, bool littleEndian)
		{
			// When the requested order matches the machine's, BitConverter reads in place;
			// otherwise the bytes are copied reversed first. Example: bytes 0x12,0x34 read
			// big-endian on a little-endian machine become {0x34,0x12}, giving 0x1234.
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToInt16(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] { Data[offset + 1], Data[offset] };
			return System.BitConverter.ToInt16(Tmp, 0);
		}

		//Reads a USHORT from a byte array in a certain endian order
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static ushort ReadUShort(byte[] Data, int offset, bool littleEndian)
		{
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToUInt16(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] { Data[offset + 1], Data[offset] };
			return System.BitConverter.ToUInt16(Tmp, 0);
		}

		//Reads a INT from a byte array in a certain endian order
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static int ReadInt(byte[] Data, int offset, bool littleEndian)
		{
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToInt32(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] {
				Data[offset + 3],
				Data[offset + 2],
				Data[offset + 1],
				Data[offset]};
			return System.BitConverter.ToInt32(Tmp, 0);
		}

		//Reads a UINT from a byte array in a certain endian order
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static uint ReadUInt(byte[] Data, int offset, bool littleEndian)
		{
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToUInt32(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] {
				Data[offset + 3],
				Data[offset + 2],
				Data[offset + 1],
				Data[offset]};
			return System.BitConverter.ToUInt32(Tmp, 0);
		}


		//Reads a float-single from a byte array in a certain endianness
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static float ReadSingle(byte[] Data, int offset, bool littleEndian)
		{
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToSingle(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] {
				Data[offset + 3],
				Data[offset + 2],
				Data[offset + 1],
				Data[offset]};
			return System.BitConverter.ToSingle(Tmp, 0);
		}


		//Reads a double (8bytes) from a byte array in a certain endianness
		//Note: BitConverter will return a LITTLE ENDIAN number
		public static double ReadDouble(byte[] Data, int offset, bool littleEndian)
		{
			if ((littleEndian && System.BitConverter.IsLittleEndian)
				|| (!littleEndian && !System.BitConverter.IsLittleEndian))
			{
				return System.BitConverter.ToDouble(Data, offset);
			}

			//reverse the bytes and convert again. Not the fastest proness in the world
			byte[] Tmp = new byte[] {
				Data[offset + 7],
				Data[offset + 6],
				Data[offset + 5],
				Data[offset + 4],
				Data[offset + 3],
				Data[offset + 2],
				Data[offset + 1],
				Data[offset]
			};
			return System.BitConverter.ToDouble(Tmp, 0);
		}
	}
}
