using MelnoliaString;
using System.Text;

namespace PeltaLix {
  public static partial class TextLocalizationHelper {
    private const char k_EscapeChar = '$';
    private const char k_ArgEscapeChar = '%';
    private const char k_LocBracketLeft = '[';
    private const char k_LocBracketRight = ']';
    private const char k_FallbackSeparator = ':';
    private const char k_FallbackSeparatorSpecial = ';';

    /// <summary>
    /// Every Expand call shares this builder, so calls must not overlap or nest. Results are copied
    /// out with ToString before returning.
    /// </summary>
    private static readonly StringBuilder m_stringBuilder = new StringBuilder();
    private static readonly string[] m_EmptyArgList = new string[0];

    private static string m_LocalizationFallbackFormat = "<Id{0}>";
    private static string m_ArgumentFallbackFormat = "<Missing_Arg{0}>";

    /// <summary>
    /// Expand locarized string in a template text.
    /// </summary>
    /// <param name="template">Template text.</param>
    /// <param name="startIndex">Index to begin processing.</param>
    /// <param name="maxLength">Maximum characters to process.</param>
    /// <returns>The processed text.</returns>
    /// <remarks>
    /// The template text is an ordinary string which may contain placeholders for localized text.
    /// A piece of localized text can be inserted into the template string by using the escape character ($) followed by the identifier of the localized text in brackets. If the longest consecutive leading span of the referenced string exactly matches one valid reference, the other characters are simply ignored by the algorithm.
    /// </remarks>
    public static string ExpandLocPlaceholders(string template, int startIndex=0, int maxLength=int.MaxValue) {
      // template must not be null. With no '$' in a fully processed template, the same instance is
      // returned.
      if (startIndex == 0 && maxLength >= template.Length && template.IndexOf(k_EscapeChar, startIndex) < 0) {
        // template string includes no placeholders, just return it
        // This piece of code could be removed, since BuildLocalizedText may as well return when there is nothing to do.
        return template;
      }

      // Reset first, since the builder still holds the last result.
      m_stringBuilder.Length = 0;
      BuildLocalizedText(template, startIndex, maxLength, m_stringBuilder);
      return m_stringBuilder.ToString();
    }

    /// <summary>
    /// Expand argument placeholders in a template text.
    /// </summary>
    /// <param name="template">Template text.</param>
    /// <param name="arguments">Array of values to insert into string.</param>
    /// <returns>The processed text.</returns>
    /// <remarks>
    /// The template text is an ordinary string which may contain placeholders for arguments.
    /// The text given by the argument with the specified index can be inserted into the template string by using the 
    /// argument escape character (%) followed by the zero-based index of the argument. If the longest consecutive
    /// leading span of the referenced string exactly matches one valid reference, the other characters are simply 
    /// ignored by the algorithm.
    /// </remarks>
    public static string ExpandArgumentPlaceholders(string template, string[] arguments) {
      return ExpandArgumentPlaceholders(template, 0, int.MaxValue, arguments);
    }

    /// <summary>
    /// Expand argument placeholders in a template text.
    /// </summary>
    /// <param name="template">Template text.</param>
    /// <param name="startIndex">Index to begin processing.</param>
    /// <param name="maxLength">Maximum characters to process.</param>
    /// <param name="arguments">Array of values to insert into string.</param>
    /// <returns>The processed text.</returns>
    /// <remarks>
    /// The template text is an ordinary string which may contain placeholders for arguments.
    /// The text given by the argument with the specified index can be inserted into the template string by using the 
    /// argument escape character (%) followed by the zero-based index of the argument. If the longest consecutive
    /// leading span of the referenced string exactly matches one valid reference, the other characters are simply 
    /// ignored by the algorithm.
    /// </remarks>
    public static string ExpandArgumentPlaceholders(string template, int startIndex, int maxLength, string[] arguments) {
      // With a nonzero startIndex or a shorter maxLength, InsertArguments runs even when no '%' is
      // present.
      if (startIndex == 0 && maxLength >= template.Length && template.IndexOf(k_ArgEscapeChar, startIndex) < 0) {
        // Nothing to do
        return template;
      }

      m_stringBuilder.Length = 0;
      InsertArguments(template, startIndex, maxLength, m_stringBuilder, arguments);
      return m_stringBuilder.ToString();
    }

    /// <summary>
    /// Doubles every '$' only when some '$' is followed by '$' or '[' or ends the string. "$5"
    /// stays as it is, and "a$[b]" becomes "a$$[b]".
    /// </summary>
    public static string EscapeForLocalization(string s) {
      int searchStart = 0;
      while (searchStart < s.Length) {
        int location = s.IndexOf(k_EscapeChar, searchStart);
        if (location < 0) break;

        if (location + 1 == s.Length || s[location + 1] == k_EscapeChar || s[location + 1] == k_LocBracketLeft) {
          return s.Replace("$", "$$");
        } else {
          // The character after this '$' is not '$', so skipping it misses none.
          searchStart = location + 2;
        }
      }

      return s;
    }
  }
}
