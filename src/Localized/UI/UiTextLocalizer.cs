/*
 * Expands $ localization placeholders in a serialized template and shows the result. If the object
 * also has a UiTextArgumentReplacer, the expanded text becomes that component's template, and that
 * component fills in arguments and writes the Text. Otherwise the expanded text goes straight to
 * the Text component.
 */
using UnityEngine;

namespace PeltaLix.UI {
  [ExecuteInEditMode]
  public class UiTextLocalizer : MonoBehaviour {
    [SerializeField]
    [Multiline]
    private string m_TemplateText;

		void OnEnable() {
			UpdateTarget();
		}

		void OnValidate() {
			UpdateTarget();
		}

    public string templateText {
      get { return m_TemplateText ?? string.Empty; }
      set { m_TemplateText = value; }
    }

    public void UpdateTarget() {
      var argumentReplacer = GetComponent<UiTextArgumentReplacer>();
      if (argumentReplacer) {
        argumentReplacer.templateText = TextLocalizationHelper.ExpandLocPlaceholders(templateText);
        argumentReplacer.UpdateTarget();
        return;
      }

      var text = GetComponent<UnityEngine.UI.Text>();
      if (text) {
        text.text = TextLocalizationHelper.ExpandLocPlaceholders(templateText);
        return;
      }
    }
  }
}
