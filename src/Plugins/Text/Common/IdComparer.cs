/*
 * Orders id/string pairs by ascending id and ignores the string.
 */
using System.Collections.Generic;

namespace PeltaLix.Internal {
  internal class IdComparer : Comparer<KeyValuePair<int,string>> {
    public override int Compare(KeyValuePair<int, string> x, KeyValuePair<int, string> y) {
      return x.Key - y.Key;
    }
  }
}
