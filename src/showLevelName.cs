using UnityEngine;
using System.Collections;

//mostrar el nombre del nivel
public class showLevelName : MonoBehaviour {

	//texto del que muestra SpriteText objs
	SpriteText levelName;

    //objeto a mostrar
    public GameObject gObject;

	void Awake()
	{
		levelName = GetComponent<SpriteText>();
	}

	//llamar desde levelControl al comenzar el nivel
	public void showText()
    {
        //en delay mostrar el nombre
        StartCoroutine("showAndFade");
        StartCoroutine("destroyThisDelay");
	}
	
	//cambio de texto
	public void setText(string newText)
    {
		levelName.Text = newText;
	}
    /// <summary>
    /// Text fades in over 1.5 seconds after a 1 second wait, then a second fade queued with a 6
    /// second delay fades it out.
    /// </summary>
    private IEnumerator showAndFade()
    {
        yield return new WaitForSeconds(1f);

        //mostrar
        if (levelName.IsHidden())
        {
            levelName.Hide(false);
        }
        FadeTextAlpha.Do(levelName, EZAnimation.ANIM_MODE.By, Color.clear, new Color(1, 1, 1, 1), EZAnimation.linear, 1.5f, 0f, null, null);
        FadeTextAlpha.Do(levelName, EZAnimation.ANIM_MODE.FromTo, new Color(1, 1, 1, 1), Color.clear, EZAnimation.linear, 1.5f, 6f, null, null);

        levelName.Hide(false);
    }

    //esconder el texto del nivel
    private IEnumerator destroyThisDelay()
    {
        // Hides the text at 10 seconds, after the fade-out that ends around 8.5 seconds.
        yield return new WaitForSeconds(10f);
        levelName.Hide(true);
    }
}
