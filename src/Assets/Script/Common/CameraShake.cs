/*
 * Jitters a transform around its starting local position while shakeDuration is positive, counts
 * the duration down each frame, and snaps the transform back when the duration runs out.
 */
using UnityEngine;


public class CameraShake : MonoBehaviour {

	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1.0f;
	public Transform camTransform;
	public float shakeDuration;
	
	private Vector3 originalPos;

	void Awake()
	{
		if (camTransform == null) 
		{
			camTransform = GetComponent (typeof(Transform)) as Transform;
		}

		originalPos = camTransform.localPosition;
	}


	void Update()
	{
		if (shakeDuration > 0) 
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			// decreaseFactor scales the countdown: at 2, a shakeDuration of 1 lasts about half a
			// second.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		} 
		else 
		{
			shakeDuration = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
