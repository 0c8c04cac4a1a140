/*
 * Computes a 16-bit CRC with polynomial 0x1021, most significant bit first: the constructor fills
 * a 256-entry table once, then each input byte updates the running value with one lookup, starting
 * from the chosen initial value.
 */
using System;

namespace ZALLETO {	
	public class CRC16CCITT {
		const ushort poly = 4129;

		ushort[] table = new ushort[256];

		ushort initialValue;

		public CRC16CCITT(InitialCRCValue initialValue) {
			this.initialValue = (UInt16)initialValue;
			ushort temp, a;
			for(int i = 0; i < table.Length; ++i) {
				temp = 0;
				a = (ushort)(i << 8);
				for(int j = 0; j < 8; ++j) {
					if(((temp ^ a) & 0x8000) != 0) {
						temp = (ushort)((temp << 1) ^ poly);
					}
					else {
						temp <<= 1;
					}
					a <<= 1;
				}
				table[i] = temp;
			}
		}

		public ushort ComputeChecksum(byte[] bytes) {
			ushort crc = this.initialValue;
			for(int i = 0; i < bytes.Length; ++i) {
				crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xFF & bytes[i]))]);
			}
			return crc;
		}
		
		public byte[] ComputeChecksumBytes(byte[] bytes) {
			ushort crc = ComputeChecksum(bytes);
			// The checksum is split high byte first, so 0x1234 becomes { 0x12, 0x34 }.
			return new byte[] { (Byte)(crc >> 8), (Byte)(crc & 0x0FF) };
		}

	}
}
