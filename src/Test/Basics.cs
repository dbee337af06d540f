using DG.Tweening;
using UnityEngine;

/// <summary>
/// This is a basic sample that shows DOTween's main features.
/// Documentation page: http://dotween.demigiant.com/documentation.php
/// You might thus want to look at the examples together with the relative page on the website
/// </summary>

public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Tweener with relative position and continuous loops
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // Generic DOTween.To tweener instead of DOMove
		DOTween.To(()=> cubeB.position, x=> cubeB.position = x, new Vector3(-2,2,0), 1)
			.SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
