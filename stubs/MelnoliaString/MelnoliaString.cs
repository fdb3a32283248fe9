// A small replacement for the MelnoliaString library, with only the members that this project calls.
using System.IO;

namespace MelnoliaString {
  public static class BasicLatinHelper {
    // Space, tab, line feed, vertical tab, form feed and carriage return.
    public static bool IsSpace(char c) {
      return c == ' ' || (c >= '\t' && c <= '\r');
    }
  }

  // Reads a TextReader line by line into a buffer that the caller owns; a line longer than the buffer comes in pieces.
  // Lines end with '\n' or "\r\n"; neither is put into the buffer.
  public class BufferedLineReader {
    public BufferedLineReader(TextReader reader, char[] buffer) {
      m_reader = reader;
      m_buffer = buffer;
    }

    // Reads the next piece of a line into the buffer and returns its length, or -1 at the end of the input.
    // endOfLine is false when the buffer filled first: the line goes on in the next piece, which may be empty.
    public int Read(out bool endOfLine) {
      int length = 0;
      endOfLine = true;
      while (length < m_buffer.Length) {
        int c = m_reader.Read();
        if (c < 0) return length == 0 ? -1 : length;
        if (c == '\n') return length;
        if (c == '\r' && m_reader.Peek() == '\n') continue;
        m_buffer[length++] = (char)c;
      }
      endOfLine = false;
      return length;
    }

    private TextReader m_reader;
    private char[] m_buffer;
  }
}
