/*
 * Adds one goal row per call: loads the row prefab, parents it under this object, initialises it,
 * then hands over the data.
 */
using UnityEngine;

/// <summary>
/// 育成目標の一覧
/// </summary>
public class TrainingAchivementList : MonoBehaviour
{
	/// <summary>目標の行プレハブ</summary>
	private const string ACHIVEMENT_ITEM = "Prefabs/UI/Widget/TrainingAchivementData";

	/// <summary>目標を一行追加する</summary>
	public void CreateData(ApiData.TrainingAchivement data)
	{
		GameObject item = ResourceManager.LoadPrefab(ACHIVEMENT_ITEM);
		UIUtil.AddChild(gameObject, item);

		TrainingAchivementData achivement = item.GetComponent<TrainingAchivementData>();
		achivement.Init();
		achivement.SetData(data);
	}
}
