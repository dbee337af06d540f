/*
 * Instantiates the CommonAvatar prefab, sets up the sprite on its CommonView, runs or freezes its
 * animation and scales it by AVATAR_SIZE.
 */
using UnityEngine;

/// <summary>
/// キャラクターのアバター（CommonAvatar プレハブ）を生成する
/// </summary>
public class CommonAvatarLoader : StaticMonoBehaviour<CommonAvatarLoader>
{
	const string AVATAR_PREFAB = "CommonAvatar";

	/// <summary>
	/// AVATAR_SIZE ごとの大きさ
	/// </summary>
	static readonly float[] AVATAR_SCALES = { 0.5f, 0.75f, 1f };

	public GameObject LoadByMasterId(int masterId, AvatarType type, bool isEvolved, AVATAR_SIZE size, bool isAnimation)
	{
		GameObject avatar = Instantiate(Resources.Load<GameObject>(AVATAR_PREFAB));
		CommonView view = avatar.GetComponentInChildren<CommonView>();
		view.Setup(masterId, type, isEvolved);
		// A TimeScale of 0 stops the Animator, leaving the avatar still.
		view.TimeScale = isAnimation ? 1f : 0f;

		float scale = GetSize(size);
		avatar.transform.localScale = new Vector3(scale, scale, scale);
		return avatar;
	}

	public float GetSize(AVATAR_SIZE size)
	{
		// The enum value indexes AVATAR_SCALES, so a value of 1 gives 0.75.
		return AVATAR_SCALES[(int)size];
	}
}
