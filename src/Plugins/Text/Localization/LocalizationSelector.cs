/*
 * Holds one process-wide StringTable, created empty, which callers may read or replace.
 */
namespace PeltaLix {
  public static class LocalizationSelector {
    public static PeltaLix.StringTable stringTable {
      get { return m_stringTable; }
      set { m_stringTable = value; }
    }

    private static StringTable m_stringTable = new StringTable();
  }
}
