/*
 * Parses text made of items separated by mark lines, each a '%' with an optional decimal id, into
 * id/string pairs added to the collection. Load receives each line in one or more pieces in the
 * shared buffer and appends text to a StringBuilder through a StringWriter. Each mark line, and
 * the end of input, finishes the current item, which is added only if its mark had an id. Text
 * before the first mark, and items whose mark had no id, are dropped.
 */
using System.Collections.Generic;
using System.IO;

namespace PeltaLix {
  public class CookieJarLoader {
    private const char k_endl = '\n';
    private const char k_itemMark = '%';
    private const int k_bufferLength = 1024;

    private const int k_invalidId = -1;

    public CookieJarLoader(
      TextReader reader,
      ICollection<KeyValuePair<int,string>> collection,
      string fileName=null) {
      m_buffer = new char[k_bufferLength];
      m_reader = new MelnoliaString.BufferedLineReader(reader, m_buffer);
      m_fileName = fileName ?? string.Empty;
      m_collection = collection;
      m_currentId = k_invalidId;
      m_stringBuilder = new System.Text.StringBuilder(k_bufferLength);
      m_stringWriter = new StringWriter(m_stringBuilder);
    }

    public void Load() {
      bool lineStart = true, lineEnd, itemStart = true;
      int length, id;
      while ((length = m_reader.Read(out lineEnd)) >= 0) {
        // A mark counts only when the whole line arrives as a single piece; a line split across
        // reads is kept as item text.
        if (lineStart && lineEnd && ParseItemMark(length, out id)) {
          EndItem();
          m_currentId = id;
          itemStart = true;
        } else {
          // A newline goes before each later line of an item but not before its first, so an item
          // never starts with a newline and gets none after its last line.
          if (lineStart && !itemStart) m_stringWriter.Write(k_endl);
          m_stringWriter.Write(m_buffer, 0, length);
          itemStart = false;
        }
        lineStart = lineEnd;
      }
      EndItem();
    }

    // A line of '%' and an optional decimal id, with spaces around the id, starts an item.
    private bool ParseItemMark(int length, out int id) {
      id = k_invalidId;
      if (length == 0 || m_buffer[0] != k_itemMark) return false;

      int i = 1;
      while (i < length && MelnoliaString.BasicLatinHelper.IsSpace(m_buffer[i])) ++i;
      int idStart = i, number = 0;
      while (i < length && m_buffer[i] >= '0' && m_buffer[i] <= '9') number = number * 10 + (m_buffer[i++] - '0');
      // Example: "% 42 " yields id 42 and true; "%" alone yields true with no id; "%4x" yields
      // false.
      if (i > idStart) id = number;
      while (i < length && MelnoliaString.BasicLatinHelper.IsSpace(m_buffer[i])) ++i;
      return i == length;
    }

    private void EndItem() {
      if (m_currentId == k_invalidId) WarnIdNotPresent();
      FinishItem();
    }

    private void FinishItem() {
      m_stringWriter.Flush();

      if (m_currentId != k_invalidId) {
        m_collection.Add(new KeyValuePair<int, string>(m_currentId, m_stringBuilder.ToString()));
        m_currentId = k_invalidId;
      }

      m_stringBuilder.Length = 0;
    }

    [System.Diagnostics.Conditional("MELNOLIA_ENABLE_TRACE")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void WarnIdNotPresent() {
      for (int i = (m_stringBuilder.Length - 1); i >= 0; --i) {
        char c = m_stringBuilder[i];
        if (!MelnoliaString.BasicLatinHelper.IsSpace(c)) break;
      }
    }

    private MelnoliaString.BufferedLineReader m_reader;
    private ICollection<KeyValuePair<int,string>> m_collection;
    private string m_fileName;
    private int m_currentId;
    private char[] m_buffer;
    private System.Text.StringBuilder m_stringBuilder;
    private StringWriter m_stringWriter;
  }
}
