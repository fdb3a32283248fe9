/*
 * Builds RIFF files in memory with Chunk and DictBody, then loads them with
 * RiffStringDictionaryLoader into a StringTable. DICT chunks in either string encoding are added
 * and other chunks are skipped. Bad headers or bodies throw BadDataException, and truncated input
 * throws EndOfStreamException.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using PeltaLix.Support;
using Xunit;

namespace PeltaLix.Tests {
  public class RiffStringDictionaryLoaderTests {
    [Fact]
    public void Load_AddsTheDictChunksOfBothEncodings_AndSkipsOtherChunks() {
      // Entries arrive out of order and end up sorted by FinishAdding. The LIST chunk must be
      // skipped by its size.
      var table = Load(Chunk("RIFF", Encoding.ASCII.GetBytes("SDIC"),
        Chunk("LIST", new byte[4]),
        Chunk("DICT", DictBody(0, Encoding.UTF8, TestTables.Item(2, "Zwei"), TestTables.Item(1, "Eins"))),
        Chunk("DICT", DictBody(1, Encoding.Unicode, TestTables.Item(3, "Drei \u00fc")))));

      // Enumerating the table yields its ids in ascending order.
      Assert.Equal(new[] { 1, 2, 3 }, table);
      Assert.Equal("Eins", table[1]);
      Assert.Equal("Zwei", table[2]);
      Assert.Equal("Drei \u00fc", table[3]);
    }

    [Theory]
    [InlineData("RIFX", "SDIC", "DICT", 0, 0)]
    [InlineData("RIFF", "WAVE", "DICT", 0, 0)]
    [InlineData("RIFF", "SDIC", "DIC\t", 0, 0)]
    [InlineData("RIFF", "SDIC", "DICT", 2, 0)]
    [InlineData("RIFF", "SDIC", "DICT", 0, 4)]
    public void Load_ThrowsBadDataException_ForABadHeaderTypeChunkEncodingOrLength(string magic, string type, string chunk, int encoding, int extraBytes) {
      // The cases are: the wrong magic, the wrong form type, a bad chunk name, an unknown encoding
      // value, and four bytes left in the chunk after the dictionary.
      var file = Chunk(magic, Encoding.ASCII.GetBytes(type), Chunk(chunk, DictBody(encoding, Encoding.UTF8, TestTables.Item(1, "Eins")), new byte[extraBytes]));
      Assert.Throws<BadDataException>(() => Load(file));
    }

    [Fact]
    public void Load_ThrowsEndOfStreamException_ForACutOffFile() {
      var file = Chunk("RIFF", Encoding.ASCII.GetBytes("SDIC"), Chunk("DICT", DictBody(0, Encoding.UTF8, TestTables.Item(1, "Eins"))));
      // Cutting four bytes leaves the size fields claiming more data than remains.
      System.Array.Resize(ref file, file.Length - 4);
      Assert.Throws<EndOfStreamException>(() => Load(file));
    }

    private static StringTable Load(byte[] file) {
      var table = new StringTable();
      new RiffStringDictionaryLoader(new BinaryReader(new MemoryStream(file)), table.AddItems).Load();
      table.FinishAdding();
      return table;
    }

    /// <summary>
    /// The body is an int encoding code, an int count, and then for each entry an int id followed
    /// by a length-prefixed string written in stringEncoding.
    /// </summary>
    private static byte[] DictBody(int encoding, Encoding stringEncoding, params KeyValuePair<int, string>[] entries) {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream, stringEncoding);
      writer.Write(encoding);
      writer.Write(entries.Length);
      foreach (var entry in entries) {
        writer.Write(entry.Key);
        writer.Write(entry.Value);
      }
      while (stream.Length % 4 != 0) writer.Write((byte)0);
      return stream.ToArray();
    }

    private static byte[] Chunk(string magic, params byte[][] body) {
      var stream = new MemoryStream();
      var writer = new BinaryWriter(stream);
      writer.Write(Encoding.ASCII.GetBytes(magic));
      // The size is written as zero first and patched once the body is known.
      writer.Write(0);
      foreach (var part in body) writer.Write(part);
      stream.Position = 4;
      // The size excludes the 4-byte magic and the 4-byte size field, so a 12-byte body gives a
      // 20-byte chunk with size 12.
      writer.Write((int)stream.Length - 8);
      return stream.ToArray();
    }
  }
}
