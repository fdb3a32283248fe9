using PeltaLix.Internal;
using System.Collections.Generic;

namespace PeltaLix {
  /// <summary>
  /// The first m_count slots of m_ids and m_strings hold ids in strictly ascending order with their
  /// strings, and the rest is spare capacity. Adds are queued and merged only by FinishAdding.
  /// </summary>
  public class StringTable : IEnumerable<int> {
    private const int k_invalidId = int.MinValue;

    public StringTable(int capacity = 0) {
      m_capacity = capacity;
      m_count = 0;

      m_ids = new int[m_capacity];
      m_strings = new string[m_capacity];
      m_addItemList = new List<KeyValuePair<int, string>>(capacity);

      InvalidateCache();
    }

    private void InvalidateCache() {
    }

    public string GetItem(int id) {
      return this[id];
    }

    public string GetItem(int id, string fallback) {
      return this[id, fallback];
    }

    public string this[int id] {
      get {
        // Binary search needs m_ids sorted, which FinishAdding keeps.
        int index = System.Array.BinarySearch(m_ids, 0, m_count, id);
        if (index >= 0) {
          return m_strings[index];
        }
        return null;
      }
    }

    public string this[int id, string fallback] {
      // A stored null value also yields the fallback.
      get { return this[id] ?? fallback; }
    }

    /// <summary>
    /// Queue an item for adding to the StringTable.
    /// </summary>
    /// <remarks>
    /// Queue an item for adding to the StringTable.
    /// The item is not added to the table until FinishAdding is called.
    /// Whether the table returns the previous value for a given ID when the queue is present is not defined.
    /// If the queue contains multiple values for an ID, the last inserted takes presedence.
    /// Deleting individual values is currently not possible and should not be attempted.
    /// </remarks>
    public void AddItem(KeyValuePair<int, string> idstring) {
      m_addItemList.Add(idstring);
    }

    /// <summary>
    /// Queue an array of items for adding to the StringTable.
    /// </summary>
    /// <remarks>
    /// Queue an array of item for adding to the StringTable.
    /// The items are not added to the table until FinishAdding is called.
    /// Whether the table returns the previous value for a given ID when the queue is present is not defined.
    /// If the queue contains multiple values for an ID, the last inserted takes presedence.
    /// Deleting individual values is currently not possible and should not be attempted.
    /// </remarks>
    public void AddItems(ICollection<KeyValuePair<int, string>> collection) {
      m_addItemList.AddRange(collection);
    }

    /// <summary>
    /// Merge the queue with the contents of the StringTable. New dictionary items will appear from the next call of GetItem.
    /// </summary>
    public void FinishAdding() {
      // First step: Sort and remove duplicates (leaving the last added value for a given ID)
      int removedIdsCount = 0;
      // Insertion sort in place, where indices below i - removedIdsCount hold the sorted,
      // duplicate-free prefix. Keys 5a,3b,5c become 3b,5c,5c, then 3b,5c after trimming.
      for (int i = 1; i < m_addItemList.Count; ++i) {
        var current = m_addItemList[i];

        int target = i - removedIdsCount;
        // Using <= stops on an equal key, so a duplicate lands on its earlier entry and the later
        // value overwrites it.
        while (target > 0 && current.Key <= m_addItemList[target - 1].Key) {
          --target;
        }

        // When target is the end of the prefix, both branches just write current there.
        if (current.Key != m_addItemList[target].Key) {
          // Item was sorted into the existing data (move existing items)
          for (int j = i - removedIdsCount; j > target; --j) {
            m_addItemList[j] = m_addItemList[j - 1];
          }
        } else {
          // Duplicate!
          if (target != i - removedIdsCount) {
            ++removedIdsCount;
          }
        }

        
        m_addItemList[target] = current;
      }

      // Slots past the prefix hold leftovers of moved or dropped items.
      m_addItemList.RemoveRange(m_addItemList.Count - removedIdsCount, removedIdsCount);

      // Second step: Ensure capacity for adding items
      EnsureCapacity(m_addItemList.Count);

      // Third step: Merge
      MergeNewItems();

      m_addItemList.Clear();
      InvalidateCache();
    }

    public void Clear() {
      m_addItemList.Clear();
      InvalidateCache();
      // Only the count is reset. The arrays keep their size and string references until they are
      // overwritten or ReduceMemoryUsage runs.
      m_count = 0;
    }

    /// <summary>
    /// Adjust the memory usage of the StringTable down to a minimum.
    /// </summary>
    /// <remarks>
    /// It is the responsibility of the user to hold a reference to the StringTable
    /// object to keep it from being deleted by the garbage collector.
    /// </remarks>
    public void ReduceMemoryUsage() {
      m_addItemList.TrimExcess();

      // Reduce overallocated memory only
      if (m_capacity > m_count*5/4) {

        var oldIds = m_ids;
        var oldStrings = m_strings;

        m_ids = new int[m_count];
        m_strings = new string[m_count];

        System.Array.Copy(oldIds, m_ids, m_count);
        System.Array.Copy(oldStrings, m_strings, m_count);

        m_capacity = m_count;
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public IEnumerator<int> GetEnumerator() {
      for (int i = 0; i < m_count; ++i)
        yield return m_ids[i];
    }

    /// <summary>
    /// Grows to exactly m_count + amountToAdd. FinishAdding counts every queued id as new, though
    /// ids already present only overwrite.
    /// </summary>
    private void EnsureCapacity(int amountToAdd) {
      if (m_capacity < (m_count + amountToAdd)) {
        m_capacity = m_count + amountToAdd;
        var ids = m_ids;
        m_ids = new int[m_capacity];
        System.Array.Copy(ids, m_ids, m_count);

        var strings = m_strings;
        m_strings = new string[m_capacity];
        System.Array.Copy(strings, m_strings, m_count);
      }
    }
    
    private void MergeNewItems() {
      // m_ids and m_strings are sorted, as is m_addItemList; merge them
      int addItemListIndex = 0, mergeTargetIndex = 0;

      var addItems = m_addItemList;
      // Read after EnsureCapacity, so it aliases the current array.
      var ids = m_ids;
      
      // Iteration: Find key in m_ids, add the contents of m_addItemList along the way while we can:
      //   Case A: We're still within m_ids, after or at the same position as the key:
      //     Case A.i: We found the key: Step 2
      //     Case A.ii: We didn't find the key: Check if succeeding id is larger: Step 2
      //   Case B: We're outside m_ids, meaning that the current addItemList item belongs at the end of m_ids
      //   Step 2: Set m_ids[mergeTargetIndex] = addItemList[addItemListIndex], advance index by 1; restart iteration
      while (addItemListIndex < addItems.Count) {
        // Try finding the key in m_ids
        mergeTargetIndex = System.Array.BinarySearch(ids, mergeTargetIndex, m_count - mergeTargetIndex, addItems[addItemListIndex].Key);
        // The search starts at the last merge position, since earlier stored ids are all smaller
        // than the remaining queued ids.
        if (mergeTargetIndex >= 0) {
          m_strings[mergeTargetIndex] = addItems[addItemListIndex].Value;
          ++addItemListIndex;
        }
        else {
          // The complement is the index of the first larger id, or m_count when none is larger.
          mergeTargetIndex = ~mergeTargetIndex;
          int mergeCount = 1;

          // Key not found
          if (mergeTargetIndex != m_count) {
            // Within range of m_ids
            if (addItems[addItems.Count-1].Key >= ids[mergeTargetIndex]) {
              // header ... [] ... |mergeCount|  [] ... |___stopper___| ids[i]
              while (true) {
                // Counts the queued ids below ids[mergeTargetIndex] so they go in as one block
                // with one shift. With stored 10,20 and queued 12,15,25, 12 and 15 go before 20,
                // and then 25 is appended.
                if ((addItemListIndex + mergeCount) >= addItems.Count) break;

                if (addItems[addItemListIndex + mergeCount].Key >= ids[mergeTargetIndex]) break;

                ++mergeCount;
              }
            } else {
              // add to end
              mergeCount = addItems.Count - addItemListIndex;
            }
          } else {
            // add to end
            mergeCount = addItems.Count - addItemListIndex;
          }

          if (mergeTargetIndex != m_count) {
            // Shift the next chunk of items to accommodate for the new items that will be merged into ids and strings
            System.Array.Copy(ids, mergeTargetIndex, ids, mergeTargetIndex + mergeCount, m_count - mergeTargetIndex);
            // Array.Copy handles overlapping ranges within one array correctly.
            System.Array.Copy(m_strings, mergeTargetIndex, m_strings, mergeTargetIndex + mergeCount, m_count - mergeTargetIndex);
          }

          // EnsureCapacity left room for mergeCount slots past m_count.
          for (int j = (mergeCount - 1); j >= 0; --j) {
            m_ids[mergeTargetIndex + j] = addItems[addItemListIndex + j].Key;
            m_strings[mergeTargetIndex + j] = addItems[addItemListIndex + j].Value;
          }

          m_count += mergeCount;

          addItemListIndex += mergeCount;
        }
      }
    }

    // Internals

    [System.Diagnostics.Conditional("STRINGTABLE_VERBOSE")]
    private void LogVerboseInfo(string s) { }
    [System.Diagnostics.Conditional("STRINGTABLE_VERBOSE")]
    private void LogVerboseInfo(string format, params object[] args) { }
    [System.Diagnostics.Conditional("STRINGTABLE_VERBOSE")]
    private void LogVerboseWarning(string s) { }
    [System.Diagnostics.Conditional("STRINGTABLE_VERBOSE")]
    private void LogVerboseWarning(string format, params object[] args) { }

    private static readonly IdComparer m_idComparer = new IdComparer();

    private int[] m_ids;
    private string[] m_strings;
    private int m_count;
    private int m_capacity;
    private List<KeyValuePair<int, string>> m_addItemList;

    /// <summary>
    /// Exposes the live queue, so edits through it change the next FinishAdding.
    /// </summary>
    public List<KeyValuePair<int, string>> debug_addItemList {
      get { return m_addItemList; }
    }
    public int Count {
      get { return m_count; }
    }
  }
}
