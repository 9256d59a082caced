using UnityEngine;

/// <summary>
/// En "Spanish Translations" del GUI del jugador: pone en espanol los botones y textos que tiene
/// (el patron de MainMenu y showStats). buttonSpanish y labelSpanish van en paralelo con los
/// arrays en ingles.
/// </summary>
public class languageButtons : MonoBehaviour {
	public UIButton[] buttonEnglish;
	public string[] buttonSpanish;
	private int totalButtons;

	public SpriteText[] labelEnglish;
	public string[] labelSpanish;
	private int totalLabels;

	void Awake () {
		totalButtons = buttonEnglish.Length;
		totalLabels = labelEnglish.Length;
	}

	public void doTranslations () {
		if (GameManager.SPANISH) {
			for (int i = 0; i < totalButtons; i++) {
				buttonEnglish[i].Text = buttonSpanish[i];
			}

			for (int i = 0; i < totalLabels; i++) {
				labelEnglish[i].Text = labelSpanish[i];
			}
		}
	}
}
