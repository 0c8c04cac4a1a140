using System;
using System.Text;

namespace ZALLETO
{
    /// <summary>
    /// One YMODEM block for the alternate firmware path: SOH with 128 data bytes or STX with 1024,
    /// the block number and its complement, the data area and its CRC16-CCITT, high byte first.
    /// </summary>
    public class Packet
    {
        public bool isinit;
        public bool isend;
        public bool longpacket;
        public int packetnum;
        public string filename;
        public int filelength;
        public byte[] data;
        public byte[] packet;

        public void createPacket()
        {
            int size = longpacket ? 1024 : 128;
            byte[] area = new byte[size];
            if (isinit)
            {
                // The header block holds the file name and its decimal length, each ended by a zero.
                byte[] header = Encoding.ASCII.GetBytes(filename + "\0" + filelength + "\0");
                Array.Copy(header, area, header.Length);
            }
            else if (!isend)
            {
                // A short last block is padded with SUB (0x1A); the end block stays all zeros.
                for (int i = data.Length; i < size; i++)
                    area[i] = 0x1A;
                Array.Copy(data, area, data.Length);
            }
            packet = new byte[size + 5];
            packet[0] = (byte)(longpacket ? 0x02 : 0x01);
            packet[1] = (byte)packetnum;
            packet[2] = (byte)~packetnum;
            Array.Copy(area, 0, packet, 3, size);
            Array.Copy(new CRC16CCITT(InitialCRCValue.Zeros).ComputeChecksumBytes(area), 0, packet, size + 3, 2);
        }
    }
}
