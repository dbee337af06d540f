/*
 * Shows one avatar sprite and lets callers set the speed of its Animator.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アバターの表示（CommonAvatar プレハブ内）
/// </summary>
public class CommonView : MonoBehaviour
{
	[SerializeField]
	Image m_Chara;
	[SerializeField]
	Animator m_Animator;

	/// <summary>
	/// アニメーションの速さ（0 で停止）
	/// </summary>
	public float TimeScale
	{
		set { m_Animator.speed = value; }
	}

	public void Setup(int masterId, AvatarType type, bool isEvolved)
	{
		// masterId 7 evolved becomes "7_evo", loaded from the "Avatar/" + type folder.
		string name = masterId + (isEvolved ? "_evo" : "");
		ResourceManager.instance.SetupImageFromPackedSprite("Avatar/" + type, name, m_Chara);
	}
}
