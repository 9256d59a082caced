/*
 * Lets code that is not a component set a progress bar's value through a held reference.
 */
using UnityEngine;

public class preloadClass {
	public UIProgressBar progressBar;
	
	public preloadClass (UIProgressBar pbar) {
		progressBar=pbar;
	}
	
	public void setValue (float value) {
		progressBar.Value=value;
	}
}
