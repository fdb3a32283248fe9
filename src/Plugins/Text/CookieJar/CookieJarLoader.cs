using System.Collections.Generic;
using System.IO;

namespace PeltaLix {
  public class CookieJarLoader {
    private const char k_endl = '\n';
    private const int k_bufferLength = 1024;

    private int k_invalidId = -1;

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
