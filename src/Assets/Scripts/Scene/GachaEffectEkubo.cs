/*
 * Calls SceneDirector to move to the GACHA_RESULT scene whenever TapButtonActivation is invoked.
 */
using UnityEngine;

public  class GachaEffectEkubo : MonoBehaviour
{
	#region SERIALIZED_FIELD
	
	[SerializeField]
	private GameObject tapButton;
	[SerializeField]
	private GameObject tapObject;
	#endregion

	public void TapButtonActivation()
	{
		SceneDirector.instance.NextScene(Scenes.GACHA_RESULT);
	}
}
