/*
 * Feeds text to CookieJarLoader and compares the id and value pairs it collects.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace PeltaLix.Tests {
  public class CookieJarLoaderTests {
    [Fact]
    public void Load_AddsTheItemsWithIds_InFileOrder() {
      // Text before the first id is skipped, and a "%" line with no number drops what follows it.
      // Spaces around an id are allowed, but "%0 has joined" is read as text. Values keep inner
      // and trailing line breaks, as with id 17.
      var items = Load("text before any id\n%1\nStart game\n% 2 \nFirst line\nsecond line\n%\nthis text has no id\n%17\n%0 has joined\n\n%3\n");
      Assert.Equal(new[] { TestTables.Item(1, "Start game"), TestTables.Item(2, "First line\nsecond line"), TestTables.Item(17, "%0 has joined\n"), TestTables.Item(3, "") }, items);
    }

    [Fact]
    public void Load_ReadsLinesLongerThanTheBuffer_WithCarriageReturnLineFeeds() {
      // This line arrives in pieces and must be joined again. "\r\n" becomes '\n', and a value at
      // the end of the input without a final newline is still added.
      var longLine = new string('x', 2048);
      var items = Load("%1\r\n" + longLine + "\r\nlast\r\n%2\r\n" + longLine);
      Assert.Equal(new[] { TestTables.Item(1, longLine + "\nlast"), TestTables.Item(2, longLine) }, items);
    }

    private static List<KeyValuePair<int, string>> Load(string text) {
      var items = new List<KeyValuePair<int, string>>();
      new CookieJarLoader(new StringReader(text), items).Load();
      return items;
    }
  }
}
