/*
 * Base for readers of RIFF-style files. Each chunk starts with an 8-byte head: a four-character
 * magic and a body length, both read by the wrapped BinaryReader as little-endian uint32.
 * Subclasses build magic constants with MakeMagic and call ReadChunkHead for each head.
 */
using System;
using System.IO;

namespace PeltaLix.Support {
  public class RiffReader {
    protected const int k_chunkHeadLength = 8;

    protected RiffReader(BinaryReader reader) {
      m_reader = reader;
    }

    protected static uint MakeMagic(byte[] fourCC) {
      if (fourCC == null) throw new ArgumentNullException("fourCC");
      if (fourCC.Length != 4) throw new ArgumentException("Length must be 4.", "fourCC");

      uint c0 = (uint)fourCC[0] << 0;
      uint c1 = (uint)fourCC[1] << 0;
      uint c2 = (uint)fourCC[2] << 0;
      uint c3 = (uint)fourCC[3] << 0;

      // The first character goes into the low byte, which matches how ReadUInt32 sees the four
      // stored bytes in little-endian order.
      return (c3 << 24) | (c2 << 16) | (c1 << 8) | (c0 << 0);
    }

    protected static uint MakeMagic(string fourCC) {
      if (fourCC == null) throw new ArgumentNullException("fourCC");
      if (fourCC.Length != 4) throw new ArgumentException("Length must be 4.", "fourCC");

      uint c0 = (uint)fourCC[0] << 0;
      uint c1 = (uint)fourCC[1] << 0;
      uint c2 = (uint)fourCC[2] << 0;
      uint c3 = (uint)fourCC[3] << 0;

      // Any code above 0x7F is rejected, so each character fits in one byte.
      uint invalidMask = ~0x0000007Fu;

      if (((c0|c1|c2|c3)&invalidMask) != 0)
        throw new ArgumentException("Characters in fourCC must be Basic Latin", "fourCC");

      return (c3 << 24) | (c2 << 16) | (c1 << 8) | (c0 << 0);
    }

    protected bool ReadChunkHead(out uint magic, out uint bodyLength) {
      magic = m_reader.ReadUInt32();
      bodyLength = m_reader.ReadUInt32();

      return IsValidMagic(magic);
    }

    private bool IsValidMagic(uint magic) {
      // A magic is valid only if every byte is below 0x80 and has bit 0x20 or 0x40 set, so each
      // byte is at least 0x20 and control codes fail.
      return ((magic & 0x80808080) == 0)
        && ((magic & 0x60000000) != 0)
        && ((magic & 0x00600000) != 0)
        && ((magic & 0x00006000) != 0)
        && ((magic & 0x00000060) != 0);
    }

    private BinaryReader m_reader;
  }
}
