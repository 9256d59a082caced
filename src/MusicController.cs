using UnityEngine;

public class MusicController : MonoBehaviour {
	public float fadeRate = 0.1f;

	public AudioSource gameoverMusic;

	private GameObject musicManagerObj;
	private MusicManager musicManagerScript;
	
	/// <summary>
	/// A new scene restarts background music; scene 8 also adds the extra track. Menus, scenes 0 to
	/// 2, are left alone.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		if(level == -1) {
			level = WhenLevelLoads.levelLoaded;
		}

		if(level > 2) {
			checkMusicManagerObj();
		
			// A game scene may have no "MusicManager" object, as playMusic allows.
			if(musicManagerScript == null) {
				return;
			}
			musicManagerScript.stopMusic();
		
			musicManagerScript.playBackgroundMusic();
			
			switch(level) {
				case 8:
					musicManagerScript.playExtraMusic();
				break;
			}
		}
	}

	private void checkMusicManagerObj() {
		if(musicManagerObj == null) {
			musicManagerObj = GameObject.Find ("MusicManager");
			
			if(musicManagerObj != null ) {
				musicManagerScript = musicManagerObj.GetComponent<MusicManager>();
			}
		}
	}
	
	public void playBackgroundMusic() {
		if(musicManagerScript == null ) {
			checkMusicManagerObj();
		}

		if(musicManagerScript != null) {
			musicManagerScript.playBackgroundMusic ();
		}
	}
	
	/// <summary>
	/// Numbers mean: 3 game over, 5/6/8 boss music, 7 prologue to background, 9 background, 10
	/// prologue. Others do nothing.
	/// </summary>
	public void playMusic(int number) {
		checkMusicManagerObj(); 
		
		// Habra niveles que han sido cargados desde 1, por lo tanto no tienen musica
		if(musicManagerScript == null) {
			return;
		}

		switch(number) {
			// Game Over
			case 3:
				musicManagerScript.stopMusic();
				gameoverMusic.Play();
				break;
			// Boss Stage Music
			case 5:
			case 6:
			case 8:
				musicManagerScript.changeFromBackgroundToBossMusic();
				break;
			// Prologue Intro
			case 7:
				musicManagerScript.changeFromPrologueToBackgroundMusic();
				break;
			// Background Music
			case 9:
				musicManagerScript.playBackgroundMusic ();
				break;
			// Prologue 
			case 10:
				musicManagerScript.playPrologueMusic ();
				break;
		}
	}
}
