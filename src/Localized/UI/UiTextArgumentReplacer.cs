/*
 * Shows a template in the Text component on the same object, with its % argument placeholders
 * filled from a serialized string array. The template and arguments can be set from code or from
 * the inspector. After a change, UpdateTarget must be called to write the expanded text; OnEnable
 * and OnValidate call it automatically.
 */
using System;
using UnityEngine;

namespace PeltaLix.UI {
  [ExecuteInEditMode]
  public class UiTextArgumentReplacer : MonoBehaviour {
    [SerializeField]
    [Multiline]
    private string m_TemplateText;

    [SerializeField]
    string[] m_Arguments;

		void OnEnable() {
			UpdateTarget();
		}

		void OnValidate() {
			UpdateTarget();
		}

    public int argumentCount {
      get {
        if (m_Arguments == null)
          return 0;
        return m_Arguments.Length;
      }
    }

    public string templateText {
      get { return m_TemplateText ?? string.Empty; }
      set { m_TemplateText = value; }
    }

    public string GetArgument(int index) {
      return m_Arguments[index];
    }

    public void SetArgument(int index, string value) {
      if (m_Arguments == null || index >= m_Arguments.Length) {
        // New arguments must always be null; this does not cause infinite loops
        var temp = m_Arguments;
        // Grows the array to exactly index + 1 elements, so slots between the old length and index
        // stay null. A negative index throws in every branch.
        m_Arguments = new string[index + 1];
        if (temp != null) {
          Array.Copy(temp, m_Arguments, temp.Length);
        }
      }

      m_Arguments[index] = value;
    }

    public void UpdateTarget() {
      var uiTextComponent = GetComponent<UnityEngine.UI.Text>();
      if (uiTextComponent == null) return;

      uiTextComponent.text = TextLocalizationHelper.ExpandArgumentPlaceholders(templateText, m_Arguments);
    }
  }
}
