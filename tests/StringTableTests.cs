/*
 * Checks that StringTable merges queued items in FinishAdding, looks up absent ids, and handles
 * Clear and ReduceMemoryUsage.
 */
using Xunit;

namespace PeltaLix.Tests {
  public class StringTableTests {
    [Fact]
    public void FinishAdding_SortsTheQueue_KeepsTheLastValueOfAnId_AndMergesAroundTheItemsThere() {
      var table = TestTables.Table(TestTables.Item(20, "b"), TestTables.Item(10, "a"), TestTables.Item(30, "c"));
      // Queued items replace existing ones (20 becomes "B"). Among duplicates within the queue,
      // the later one wins (5 becomes "e", not "first").
      table.AddItems(new[] { TestTables.Item(35, "x"), TestTables.Item(5, "first"), TestTables.Item(15, "y"), TestTables.Item(20, "B"), TestTables.Item(5, "e"), TestTables.Item(25, "z") });
      table.FinishAdding();

      // Queued and existing ids are merged into a single ascending order.
      Assert.Equal(new[] { 5, 10, 15, 20, 25, 30, 35 }, table);
      Assert.Equal("e", table[5]);
      Assert.Equal("y", table[15]);
      Assert.Equal("B", table[20]);
      Assert.Equal("c", table[30]);
      Assert.Equal("x", table[35]);
    }

    [Fact]
    public void Lookup_OfAnAbsentId_GivesNullOrTheFallback() {
      var table = TestTables.Table(TestTables.Item(1, "a"));
      Assert.Null(table[2]);
      // The two-argument indexer returns the fallback only when the id is absent.
      Assert.Equal("fallback", table[2, "fallback"]);
      Assert.Equal("a", table[1, "fallback"]);
    }

    [Fact]
    public void Clear_EmptiesTheTable_AndReduceMemoryUsageKeepsEveryItem() {
      // The capacity is larger than needed, so ReduceMemoryUsage has room to trim but must keep
      // all three items.
      var table = new StringTable(100);
      table.AddItems(new[] { TestTables.Item(3, "c"), TestTables.Item(1, "a"), TestTables.Item(2, "b") });
      table.FinishAdding();
      table.ReduceMemoryUsage();
      Assert.Equal(new[] { 1, 2, 3 }, table);
      Assert.Equal("c", table[3]);

      table.Clear();
      Assert.Empty(table);
      // After Clear, lookups give null just as for absent ids.
      Assert.Null(table[1]);
    }
  }
}
