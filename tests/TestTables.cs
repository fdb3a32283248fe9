using System.Collections.Generic;
using Xunit;

// The tests share LocalizationSelector.stringTable and TextLocalizationHelper's builder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeltaLix.Tests {
  internal static class TestTables {
    public static KeyValuePair<int, string> Item(int id, string value) {
      return new KeyValuePair<int, string>(id, value);
    }

    /// <summary>
    /// The table is finished before it is returned, so tests can look it up and enumerate it at
    /// once.
    /// </summary>
    public static StringTable Table(params KeyValuePair<int, string>[] items) {
      var table = new StringTable();
      table.AddItems(items);
      table.FinishAdding();
      return table;
    }
  }
}
