/*
 * Keeps a static handle to the last awakened instance, which switches to the default track and
 * stops the puzzle track unless default music is already playing.
 */
using UnityEngine;

public class AlphaBGM : MonoBehaviour 
{
	public static AlphaBGM instance;
	[SerializeField]private AudioSource defaultBGM;
	[SerializeField]private AudioSource puzzleBGM;

	void Awake()
	{
		instance = this;
	}
	public void PlayDefaultBGM()
	{
		if(defaultBGM.isPlaying){
			return;
		}
		defaultBGM.Play();
		puzzleBGM.Stop();
	}
}
