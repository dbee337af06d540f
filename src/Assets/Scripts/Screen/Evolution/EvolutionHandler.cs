/*
 * Shows a character reaching maximum level. Setup picks the front, top or bottom puzzle character
 * from user data by CharacterType and fills the level, name and score-bonus labels. It shows the
 * before-evolution avatar at once and queues the after-evolution avatar on AutoTimer until its
 * spawn point is active. Every avatar created is recorded in m_Avatars so OnDestroy can destroy
 * it. A tap reaches OnTAP, which hides the object and runs the callback given to Setup once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EvolutionHandler : MonoBehaviour
{
    #region Serialize
    /// <summary>
    /// 進化前スプリットオブジェクト設定
    /// </summary>
    [SerializeField]
    GameObject m_BeforeSpawnPoint;
    /// <summary>
    /// 進化後スプリットオブジェクト設定
    /// </summary>
    [SerializeField]
    GameObject m_AfterSpawnPoint;
    [SerializeField]
    Text m_LvNumberLabel;
    [SerializeField]
    Text m_CharacterName;
    [SerializeField]
    List<Sprite> m_PieceSprites;
    [SerializeField]
    Image m_AttributeIcon;
    [SerializeField]
    NumberManager m_AttributeEffectLabel;
    #endregion

    #region Information
    #endregion

    #region Controller

    #endregion

    #region Member
	List<GameObject> m_Avatars = new List<GameObject>();
    /// <summary>
    /// Tap callback handed in by Setup. It is cleared after its first use in OnTAP.
    /// </summary>
    Action m_Callback;
    #endregion

    #region Event
    #endregion

    #region Property
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="type">プレイヤー/ヘルパー</param>
    /// <param name="cb">OnTapコール</param>
    public void Setup(CharacterType type, Action cb)
    {
        Debug.Log("-------------------------------------------------- EvolutionHandler.Setup(type : " + type + ")");
        ApiData.Front frontChara;

        // テキストに仕込んだプレースホルダ文字列を置き換え
        m_LvNumberLabel.text = "LV.{0}";

        m_CharacterName.text = "{0}が、\n最大レベルまで成長しました！";

        m_Callback = cb;

        // HELPER1 reads the bottom character and HELPER2 reads the top one. Every other
        // CharacterType falls through to the front character.
        if (type == CharacterType.HELPER1)
        {
            frontChara = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.bottom;
        }
        else if (type == CharacterType.HELPER2)
        {
            frontChara = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.top;
        }
        else
        {
            frontChara = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.front;
        }

        var charaMaster = StaticMonoBehaviour<MasterDataManager>.instance.GetCharacterMasterByID(frontChara.id);

        // 進化前のキャラのアバター表示
        var before = StaticMonoBehaviour<CommonAvatarLoader>.instance.LoadByMasterId(frontChara.id, AvatarType.PLAYER, false, AVATAR_SIZE.LARGE, true);
		// The avatar is tracked before it is parented, so OnDestroy can destroy it even if the
		// code below fails.
		m_Avatars.Add(before);

        // もし既に読み込んであるアバターがあったらすべて削除
        if (transform.Find("Character_before/CommonAvatar(Clone)") != null && transform.Find("Character_before/CommonAvatar(Clone)"))
        {
            GameObject.Destroy(transform.Find("Character_before/CommonAvatar(Clone)").gameObject);
        }
        UIUtil.AddChild(m_BeforeSpawnPoint, before);

        // レベル表示にデータ挿入
        m_LvNumberLabel.text = string.Format(m_LvNumberLabel.text, frontChara.lv);

        // キャラクター名にデータ挿入
        m_CharacterName.text = string.Format(m_CharacterName.text, charaMaster.name);

        // 効果量
        // 計算式 frontChara.lv * (つながりランキング効果% / 1000)
        m_AttributeEffectLabel.Value = (int)(frontChara.lv * (charaMaster.score_bonus * 0.001f));

        // When attribution is not below the sprite count, or the list is null, the icon keeps
        // whatever sprite it already had.
        if (m_PieceSprites != null && charaMaster.attribution < m_PieceSprites.Count)
        {
            m_AttributeIcon.sprite = m_PieceSprites[charaMaster.attribution];
        }

		AudioManager.PlayEffect(AudioConstants.SE(SE.SE37_EVOLUTION), 1.0f, 128);

        // 進化後のキャラのアバター表示を少し遅らせて表示
        // もし既に読み込んであるアバターがあったらすべて削除
        if (transform.Find("Character_after/CommonAvatar(Clone)") != null && transform.Find("Character_after/CommonAvatar(Clone)"))
        {
            GameObject.Destroy(transform.Find("Character_after/CommonAvatar(Clone)").gameObject);
        }

		// The lambda captures frontChara. It creates and attaches the after-evolution avatar only
		// while m_AfterSpawnPoint is active, returning true then. While the spawn point is
		// inactive it returns false and creates nothing.
		StaticMonoBehaviour<AutoTimer>.instance.AddUpdate(() =>
		{
			if (m_AfterSpawnPoint.activeSelf)
			{
				var after = StaticMonoBehaviour<CommonAvatarLoader>.instance.LoadByMasterId(frontChara.id, AvatarType.PLAYER, true, AVATAR_SIZE.LARGE, true);
				m_Avatars.Add(after);
				UIUtil.AddChild(m_AfterSpawnPoint, after);
				return true;
			}
			return false;
		});
    }

    /// <summary>
    /// タップ処理
    /// </summary>
    public void OnTAP()
    {
        // The object is hidden before the callback runs, so the callback sees this screen already
        // inactive.
        gameObject.SetActive(false);
        if (m_Callback != null)
        {
            m_Callback();
        }
        // Clearing the callback makes any later tap a no-op until Setup assigns a new one.
        m_Callback = null;
    }

	void OnDestroy()
	{
		// Entries Unity has already destroyed compare equal to null and are skipped.
		// DestroyImmediate is passed true for allowDestroyingAssets.
		foreach (var item in m_Avatars)
		{
			if (item != null)
			{
                GameObject.DestroyImmediate(item, true);
			}
		}
		m_Avatars.Clear();
		m_Avatars = null;
	}
}
