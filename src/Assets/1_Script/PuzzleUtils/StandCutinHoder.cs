/*
 * Spawns the stand cut-in prefab under spownTrans at a local position and returns the AttackCutin
 * on the prefab's first child.
 */
using UnityEngine;

public class StandCutinHoder : MonoBehaviour {

	[SerializeField]
	private GameObject standCutinPrefab;
	[SerializeField]
	private RectTransform spownTrans;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public AttackCutin CreateStandCutin(Vector2 pos){

		var obj = GameObject.Instantiate<GameObject>(standCutinPrefab , spownTrans);

		var objTrans = obj.GetComponent<RectTransform>();
        objTrans.localPosition = pos;

		return obj.transform.GetChild(0).GetComponent<AttackCutin>();
	}
}
