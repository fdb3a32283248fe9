/*
 * Reads a RIFF file of form type SDIC, passes the id/string entries of each DICT chunk to the
 * supplied delegate, and skips any other chunk. Load checks the outer header and form type, then
 * walks the chunks within the declared length. One entry list is reused: each DICT chunk clears
 * it, so the delegate must copy whatever it keeps. Malformed data raises BadDataException, and
 * input that ends early raises EndOfStreamException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PeltaLix.Support;

namespace PeltaLix {
  public class RiffStringDictionaryLoader : RiffReader {
    private const int k_invalidId = -1;
    
    public RiffStringDictionaryLoader(BinaryReader reader, Action<ICollection<KeyValuePair<int,string>>> addDelegate, string fileName=null) : base(reader) {
      m_reader = reader;
      m_addDelegate = addDelegate;
      m_fileName = fileName ?? string.Empty;
      m_entries = null;
    }

    public void Load() {
      try {
        uint magic,length;
        // The validity result is unused; the exact comparison with the RIFF constant below is
        // stricter.
        ReadChunkHead(out magic, out length);

        if (magic != k_MagicRIFF || length < 4)
          throw new BadDataException("Bad RIFF header.");

        if (m_reader.ReadUInt32() != k_MagicSDIC)
          throw new BadDataException("RIFF file is not the correct type.");

        try {
          m_entries = new List<KeyValuePair<int, string>>();
          // The 4 bytes of the form type are already consumed, so they come off the length.
          ReadStringDictionary(length - 4);
        } finally {
          m_entries = null;
        }
      }
      catch (BadDataException ex) {
        throw ex;
      }
      catch (EndOfStreamException ex) {
        throw ex;
      }
    }

    private void ReadStringDictionary(uint bytesToRead) {
      while (bytesToRead > 0) {
        uint magic,length;
        bool magicValid = ReadChunkHead(out magic, out length);
        bytesToRead -= RiffReader.k_chunkHeadLength;

        // The body must fit in what remains after the head. Example: with 20 bytes left, the head
        // takes 8, so the body may be at most 12.
        if (!magicValid || length > bytesToRead) throw new BadDataException("Bad chunk header.");

        if (magic == k_MagicDICT) {
          ReadDictChunk(length);
        } else {
          m_reader.BaseStream.Seek(length, SeekOrigin.Current);
        }

        bytesToRead -= length;

        // An odd-length body is followed by one pad byte, so a 5-byte body uses 6 bytes.
        uint padding = (length&1);
        m_reader.BaseStream.Seek(padding, SeekOrigin.Current);
        bytesToRead -= padding;
      }
    }

    private void ReadDictChunk(uint chunkBodyLength) {
      if (chunkBodyLength < 8) throw new BadDataException("DICT chunk too small");

      long startPosition = m_reader.BaseStream.Position;
      int encoding = m_reader.ReadInt32();
      int entryCount = m_reader.ReadInt32();

      m_entries.Clear();

      // Capacity grows to the declared count up front. A negative count leaves the capacity
      // unchanged, and the loop below then reads nothing.
      if (m_entries.Capacity < entryCount) {
        m_entries.Capacity = entryCount;
      }

      Encoding strEncoding = null;
      if (encoding == 0) {
        strEncoding = Encoding.UTF8;
      } else if (encoding == 1) {
        strEncoding = Encoding.Unicode;
      } else {
        throw new BadDataException("Unrecognized encoding identifier: " + encoding.ToString());
      }

      // A second reader on the same stream decodes strings in the chunk's encoding: 0 is UTF-8 and
      // 1 is UTF-16 little-endian. ReadString expects a 7-bit-encoded byte length before each
      // string.
      BinaryReader entryReader = new BinaryReader(m_reader.BaseStream, strEncoding);
      while (entryCount-- > 0) {
        int id = entryReader.ReadInt32();
        string value = entryReader.ReadString();
        m_entries.Add(new KeyValuePair<int, string>(id, value));
      }

      long entryBytesRead = entryReader.BaseStream.Position - startPosition;

      // Up to three padding bytes are expected.
      long paddingBytes = chunkBodyLength - entryBytesRead;

      // Example: a 32-byte body whose entries took 30 bytes leaves 2 padding bytes, which the loop
      // below reads to reach a multiple of 4. A result below 0 or above 3 fails.
      if (paddingBytes < 0 || paddingBytes > 3) {
        throw new BadDataException(string.Format("Expected {0} bytes in DICT chunk but read {1} in entries.", chunkBodyLength, entryBytesRead));
      }

      while ((entryBytesRead&3) != 0) {
        ++entryBytesRead;
        entryReader.ReadByte();
      }

      m_addDelegate(m_entries);
    }

    private readonly uint k_MagicRIFF = RiffReader.MakeMagic("RIFF");
    private readonly uint k_MagicSDIC = RiffReader.MakeMagic("SDIC");
    private readonly uint k_MagicDICT = RiffReader.MakeMagic("DICT");

    private BinaryReader m_reader;
    private Action<ICollection<KeyValuePair<int,string>>> m_addDelegate;
    private string m_fileName;

    private List<KeyValuePair<int, string>> m_entries;
  }
}
