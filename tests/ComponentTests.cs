/*
 * Checks that UiTextLocalizer expands its template into the Text on the same GameObject. When an
 * argument replacer is present, the localizer hands the template to it instead.
 */
using PeltaLix.UI;
using UnityEngine;
using Xunit;

namespace PeltaLix.Tests {
  public class ComponentTests {
    public ComponentTests() {
      // xUnit builds a new instance for each test, so the shared table is reset before every test.
      LocalizationSelector.stringTable = TestTables.Table(TestTables.Item(1, "Punkte"), TestTables.Item(2, "%0 trifft %1"));
    }

    [Fact]
    public void Localizer_PutsTheExpandedTemplateIntoTheText() {
      var gameObject = new GameObject();
      var text = gameObject.AddComponent<UnityEngine.UI.Text>();
      var localizer = gameObject.AddComponent<UiTextLocalizer>();
      localizer.templateText = "$[1]: %0";
      localizer.UpdateTarget();
      // With no replacer on the object, "%0" stays literal.
      Assert.Equal("Punkte: %0", text.text);
    }

    [Fact]
    public void Localizer_HandsTheTemplateToTheArgumentReplacer_WhoseGrowingArgumentsAreFilledIn() {
      var gameObject = new GameObject();
      var text = gameObject.AddComponent<UnityEngine.UI.Text>();
      var replacer = gameObject.AddComponent<UiTextArgumentReplacer>();
      replacer.SetArgument(0, "Ana");
      replacer.SetArgument(1, "Bo");
      var localizer = gameObject.AddComponent<UiTextLocalizer>();
      localizer.templateText = "$[2]!";
      localizer.UpdateTarget();

      // The arguments were set before the localizer existed and are kept when the new template
      // arrives.
      Assert.Equal(2, replacer.argumentCount);
      // The replacer receives the localized template, and the Text receives that template with its
      // arguments filled in.
      Assert.Equal("%0 trifft %1!", replacer.templateText);
      Assert.Equal("Ana trifft Bo!", text.text);
    }
  }
}
