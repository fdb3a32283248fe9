/*
 * Two expansion passes over a slice of a template, each appending to a caller-supplied
 * StringBuilder that neither of them clears. BuildLocalizedText swaps "$[id]" placeholders for
 * string table text, or for a fallback, and InsertArguments swaps "%n" for arguments. Both use
 * ReadNumber to parse decimal numbers, and both stop at the slice end, so no placeholder is read
 * past it.
 */
using System.Text;

namespace PeltaLix {
  public static partial class TextLocalizationHelper {
    private static readonly char[] m_FallbackSeparators = { k_FallbackSeparator, k_FallbackSeparatorSpecial };

    // Appends the template's characters from startIndex, at most maxLength of them, with "$[id]", "$[id:fallback]"
    // and "$[id;fallback]" replaced by the localized text and "$$" by '$'.
    private static void BuildLocalizedText(string template, int startIndex, int maxLength, StringBuilder builder) {
      // Subtracting instead of adding keeps startIndex + maxLength from overflowing when maxLength
      // is large. For "a $[7] $[7]" with start 2 and length 8, end is 10, so the second ']' falls
      // outside the slice.
      int end = template.Length - startIndex > maxLength ? startIndex + maxLength : template.Length;
      for (int i = startIndex; i < end; ++i) {
        char c = template[i];
        // A '$' in the last position of the slice is appended as-is.
        if (c == k_EscapeChar && i + 1 < end) {
          if (template[i + 1] == k_EscapeChar) {
            ++i;
          } else if (template[i + 1] == k_LocBracketLeft) {
            int id, idEnd = i + 2;
            // ReadNumber leaves idEnd on the first non-digit, so "$[]" and "$[x]" fail here and
            // stay literal.
            int close = ReadNumber(template, ref idEnd, end, out id) ? template.IndexOf(k_LocBracketRight, idEnd, end - idEnd) : -1;
            if (close >= 0) {
              builder.Append(GetLocalizedText(template, id, idEnd, close));
              // Setting i to the closing bracket lets the loop increment step past it.
              i = close;
              continue;
            }
          }
        }
        builder.Append(c);
      }
    }

    private static string GetLocalizedText(string template, int id, int idEnd, int close) {
      // The found text is not expanded again, so a table value holding "$[7]" comes out unchanged.
      string text = LocalizationSelector.stringTable[id];
      if (text != null) return text;

      // Anything between the digits and the separator is ignored: "$[9 x:Nine]" falls back to
      // "Nine".
      int separator = template.IndexOfAny(m_FallbackSeparators, idEnd, close - idEnd);
      if (separator >= 0) return template.Substring(separator + 1, close - separator - 1);
      return string.Format(m_LocalizationFallbackFormat, id);
    }

    // Appends the template's characters from startIndex, at most maxLength of them, with "%n" replaced by arguments[n].
    private static void InsertArguments(string template, int startIndex, int maxLength, StringBuilder builder, string[] arguments) {
      // A null argument array makes every "%n" take the fallback.
      if (arguments == null) arguments = m_EmptyArgList;

      int end = template.Length - startIndex > maxLength ? startIndex + maxLength : template.Length;
      for (int i = startIndex; i < end; ++i) {
        int index, indexEnd = i + 1;
        // A '%' without a following digit stays literal. Digits are read greedily, so "%10" means
        // argument 10.
        if (template[i] == k_ArgEscapeChar && ReadNumber(template, ref indexEnd, end, out index)) {
          if (index < arguments.Length && arguments[index] != null) {
            builder.Append(arguments[index]);
          } else {
            builder.AppendFormat(m_ArgumentFallbackFormat, index);
          }
          // indexEnd - 1 is used because the loop adds one.
          i = indexEnd - 1;
        } else {
          builder.Append(template[i]);
        }
      }
    }

    // Reads the decimal digits from index on, before end; false when there are none.
    private static bool ReadNumber(string s, ref int index, int end, out int number) {
      int start = index;
      number = 0;
      while (index < end && s[index] >= '0' && s[index] <= '9') {
        number = number * 10 + (s[index++] - '0');
      }
      return index > start;
    }
  }
}
