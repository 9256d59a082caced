using UnityEngine;

/// <summary>
/// Musica de un nivel, en el objeto "MusicManager" de cada escena (loadLevel lo destruye entre
/// niveles). MusicController lo usa: cada pista que empieza para la que sustituye.
/// </summary>
public class MusicManager : MonoBehaviour {
	public AudioSource backgroundMusic;
	public AudioSource bossMusic;
	public AudioSource prologueMusic;
	// Pista que se suma a la de fondo (nivel 8)
	public AudioSource extraMusic;

	public void stopMusic () {
		stop(backgroundMusic);
		stop(bossMusic);
		stop(prologueMusic);
		stop(extraMusic);
	}

	public void playBackgroundMusic () {
		stop(prologueMusic);
		stop(bossMusic);
		play(backgroundMusic);
	}

	public void playExtraMusic () {
		play(extraMusic);
	}

	public void changeFromBackgroundToBossMusic () {
		stop(backgroundMusic);
		play(bossMusic);
	}

	public void changeFromPrologueToBackgroundMusic () {
		stop(prologueMusic);
		play(backgroundMusic);
	}

	public void playPrologueMusic () {
		stop(backgroundMusic);
		stop(bossMusic);
		play(prologueMusic);
	}

	/// <summary>
	/// A track already playing goes on (not restarted); a level may lack some tracks.
	/// </summary>
	private void play (AudioSource music) {
		if (music != null && !music.isPlaying) {
			music.Play();
		}
	}

	private void stop (AudioSource music) {
		if (music != null && music.isPlaying) {
			music.Stop();
		}
	}
}
