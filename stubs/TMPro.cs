// Stand-in for TextMeshPro, not TextMeshPro itself: only the text that the game's Manager sets.
namespace TMPro {
	/// <summary>
	/// Only stores the text; TextMeshPro also lays it out and draws it.
	/// </summary>
	public class TextMeshProUGUI : UnityEngine.Behaviour {
		public string text;
		public void SetText(string sourceText) { text = sourceText; }
	}
}
