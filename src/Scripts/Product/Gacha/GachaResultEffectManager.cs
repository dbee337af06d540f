/*
 * Result screen for one gacha pull. SetParam fills the name, item icon, count and optional avatar
 * and plays the named animator state; SetParamGage fills the levels, gained exp and a gauge from
 * the skill or front exp table; OnTap restores the shared menu, runs the end callback and destroys
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 結果演出（Prefabs/UI/Gacha/GachaResult）
/// キャラクターとアイテム、レベルと経験値ゲージを出して、指定のステートを再生する。タップで閉じる
/// </summary>
public class GachaResultEffectManager : MonoBehaviour
{
	[SerializeField] Animator _animator;
	[SerializeField] GameObject _avatarSpawnPoint;
	[SerializeField] Text _textName;
	[SerializeField] Image _imageItem;
	[SerializeField] Text _textNum;

	[Header("Gage")]
	[SerializeField] Text _textLvBefore;
	[SerializeField] Text _textLvAfter;
	[SerializeField] Text _textExp;
	[SerializeField] Image _gage;

	System.Action _cbEnd;

	/// <summary>
	/// 演出の設定
	/// </summary>
	/// <param name="charaId">キャラクターマスターID</param>
	/// <param name="cbEnd">閉じたときのコールバック</param>
	/// <param name="state">再生するステート</param>
	/// <param name="num">アイテムの数</param>
	/// <param name="avatar">表示するアバター（なければ null）</param>
	/// <param name="spriteItem">アイテムのアイコン</param>
	public void SetParam(int charaId, System.Action cbEnd, string state, int num, GameObject avatar, Sprite spriteItem)
	{
		_cbEnd = cbEnd;
		_textName.text = MasterDataManager.instance.GetCharaById(charaId).name;
		_imageItem.sprite = spriteItem;
		// A num of 3 shows "x3".
		_textNum.text = "x" + num;
		if (avatar != null)
		{
			UIUtil.AddChild(_avatarSpawnPoint, avatar);
		}
		_animator.Play(state);
	}

	/// <summary>
	/// レベルと経験値ゲージの設定
	/// </summary>
	public void SetParamGage(TypeExp type, int lvBefore, int lvAfter, int expBefore, int expAfter)
	{
		_textLvBefore.text = lvBefore.ToString();
		_textLvAfter.text = lvAfter.ToString();
		// Shows the gain: 120 before and 450 after shows 330.
		_textExp.text = (expAfter - expBefore).ToString();

		int expNow;
		// -1 means there is no next-level row, so lvAfter is the top level.
		int expNext = -1;
		if (type == TypeExp.SKILL)
		{
			MasterData.ExpSkillMaster now = MasterDataManager.instance.GetExpSkillByLevel(lvAfter);
			MasterData.ExpSkillMaster next = MasterDataManager.instance.GetExpSkillByLevel(lvAfter + 1);
			expNow = now.exp;
			if (next != null) expNext = next.exp;
		}
		else
		{
			MasterData.ExpFrontMaster now = MasterDataManager.instance.GetExpFrontByLevel(lvAfter);
			MasterData.ExpFrontMaster next = MasterDataManager.instance.GetExpFrontByLevel(lvAfter + 1);
			expNow = now.exp;
			if (next != null) expNext = next.exp;
		}
		// 最大レベルならゲージは満タン
		_gage.fillAmount = (expNext < 0) ? 1f : (float)(expAfter - expNow) / (expNext - expNow);
	}

	/// <summary>
	/// タップで閉じる
	/// </summary>
	public void OnTap()
	{
		UIManager.DrawShareMenu(true);
		if (_cbEnd != null)
		{
			_cbEnd();
		}
		Destroy(gameObject);
	}
}
