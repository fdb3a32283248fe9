/*
 * Exercises TextLocalizationHelper's public expansion and escaping against a two-entry table.
 */
using Xunit;

namespace PeltaLix.Tests {
  public class TextLocalizationHelperTests {
    public TextLocalizationHelperTests() {
      // Id 8 holds placeholders to show that table text is not expanded again.
      LocalizationSelector.stringTable = TestTables.Table(TestTables.Item(7, "Sieben"), TestTables.Item(8, "$[7] %0"));
    }

    [Fact]
    public void ExpandLocPlaceholders_ReplacesIdsWithTheTableOrTheFallback() {
      // Id 9 is absent, so the fallback text after ':' or ';' is used, or "<Id9>" when there is
      // none. Id 7 is present, so its fallback is ignored.
      Assert.Equal("Sieben, <Id9>, Neun, Nine, Sieben, $[7] %0", TextLocalizationHelper.ExpandLocPlaceholders("$[7], $[9], $[9:Neun], $[9;Nine], $[7 x:Seven], $[8]"));
      // Malformed placeholders, as well as a lone '$', come out exactly as written.
      Assert.Equal("$ $x $[] $[x] $[7 $", TextLocalizationHelper.ExpandLocPlaceholders("$$ $x $[] $[x] $[7 $"));
      // The slice is "$[7] $[7", so the second placeholder lacks its ']' and stays literal.
      Assert.Equal("Sieben $[7", TextLocalizationHelper.ExpandLocPlaceholders("a $[7] $[7]", 2, 8));
    }

    [Fact]
    public void ExpandArgumentPlaceholders_InsertsArgumentsOrTheirFallback() {
      var arguments = new[] { "a", "b", null, "d", "e", "f", "g", "h", "i", "j", "k" };
      // "%10" reads both digits. A null entry or an index past the array takes the fallback, and a
      // trailing '%' stays literal.
      Assert.Equal("a + b = <Missing_Arg2>, k, <Missing_Arg11> at 100%", TextLocalizationHelper.ExpandArgumentPlaceholders("%0 + %1 = %2, %10, %11 at 100%", arguments));
      Assert.Equal("<Missing_Arg0>!", TextLocalizationHelper.ExpandArgumentPlaceholders("%0!", null));
      // Starting at 3 with length 3, the slice is "%1%".
      Assert.Equal("b%", TextLocalizationHelper.ExpandArgumentPlaceholders("%0 %1%", 3, 3, arguments));
    }

    [Theory]
    [InlineData("$[7] costs $$ or $")]
    [InlineData("cost $5 or $x")]
    public void EscapeForLocalization_RoundTripsThroughExpandLocPlaceholders(string text) {
      // Escaping doubles each '$', so expansion restores the text even where a '$' would otherwise
      // begin a placeholder.
      Assert.Equal(text, TextLocalizationHelper.ExpandLocPlaceholders(TextLocalizationHelper.EscapeForLocalization(text)));
    }
  }
}
