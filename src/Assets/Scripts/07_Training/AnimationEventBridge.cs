/*
 * Passes the integer from an animation event to the onAnimationEvent handler, if one is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventBridge : MonoBehaviour
{
    public UnityAction<int> onAnimationEvent;

	public void OnAnimationEvent(int type)
	{
        if (onAnimationEvent != null)
        {
            onAnimationEvent(type);
        }
	}
}
