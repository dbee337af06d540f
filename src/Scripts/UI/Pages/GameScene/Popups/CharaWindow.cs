/*
 * Builds a character detail popup. Init reads the character master id from the "id" entry of the
 * data dictionary, then SetViewChar fills in the name, ID, skill and character levels with their
 * experience gauges, the rarity and element icons, and either a front-character avatar or a
 * support thumbnail. The character master, skill master and user character are kept in fields so
 * that OnClickVoice and OnClickInfoSkill can reuse them. Those handlers therefore depend on
 * SetViewChar having run with a positive id. The static OnClickVoiceBtn plays a random global
 * voice line, and only for front characters.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using MasterData;
using ApiData;
using Cute;

/// <summary>
/// キャラ詳細ウィンドウ
/// </summary>
public class CharaWindow : UIPopup
{
    [SerializeField] private GameObject m_WindowChar;
    [SerializeField] private GameObject m_ImgBgSupport;
    [SerializeField] private GameObject m_ImgTxtFront;
    [SerializeField] private GameObject m_ImgTxtHelper1;
    [SerializeField] private GameObject m_ImgTxtHelper2;
    [SerializeField] private Image m_ImgBgName;
    [SerializeField] private Text m_MainTextName;
    [SerializeField] private Text m_MainTextID;
    [SerializeField] private Text m_MainTextLvNext;
    [SerializeField] private LevelStarWidget m_LvChar;
    [SerializeField] private Image m_ImgGageLV;
    [SerializeField] private Text m_MainTextNameSkill;
    [SerializeField] private Text m_MainTextLvSkillNext;
    [SerializeField] private LevelStarWidget m_LvSkill;
    [SerializeField] private Image m_ImgGageLVSkill;
    [SerializeField] private GameObject m_ObjBtnInfoSkill;
    [SerializeField] private Text m_MainTextRateElement;
    [SerializeField] private Image m_ImgElement;
    [SerializeField] private Image m_ImgBgChar;
    [SerializeField] private GameObject m_BaseViewChar;
    [SerializeField] private Image m_ImgSupportChar;
    /// <summary>
    /// Indexed by the user character's master_rarity. Only the slot whose index equals that rarity
    /// is shown.
    /// </summary>
    [SerializeField] private GameObject[] m_ObjRare = new GameObject[3];
    /// <summary>
    /// Indexed by the attribute field of MasterCharcter, not by the character master's attribution.
    /// </summary>
    [SerializeField] private GameObject[] m_ObjElement = new GameObject[6];
    [SerializeField] private GameObject m_BtnChangeCharEvo;
    [SerializeField] private Image m_ImgViewCharSelected;
    [SerializeField] private GameObject m_ObjBgCharaElement;
    [SerializeField] private GameObject m_BtnVoice;
    [SerializeField] private GameObject m_ImgLVMax1;
    [SerializeField] private GameObject m_ImgLVMax2;
    [SerializeField] private Text m_MaxLV;
    [SerializeField] private Text m_MaxLVSkill;
    // 属性毎背景色
    private float[,] m_ColorElement = new float[,] 
    {
          { 219.0f, 52.0f, 129.0f },
          {  49.0f, 211.0f, 171.0f },
          { 231.0f, 149.0f, 60.0f },
          {  54.0f, 130.0f, 218.0f },
          { 136.0f, 207.0f, 56.0f },
          { 126.0f, 55.0f, 210.0f }
    };
    // マスター
    private MasterData.CharacterMaster m_Cm;
    /// <summary>
    /// Set in SetViewChar and fetched again in OnClickInfoSkill from the same skill_id.
    /// </summary>
    private SkillMaster m_Sm;
    // ユーザカード
    private ApiData.UserCharacter m_Uc;
    // 色
    private Color m_Color;
    // 現在表示キャラクター
    private int m_MasterId;
    // キャラクター種別
    private int m_Mode;
    /// <summary>
    /// 初期データ元に以降呼び出されるメソッド
    /// </summary>
    /// <param name="_Data"></param>
    /// <param name="_CallBackOnDone"></param>
    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        // m_Data is read only after this call, which is the one that receives _Data.
        base.Init(_Data, _CallBackOnDone);

        // With no data the popup hides itself and no view is built.
        if (m_Data == null)
        {
            Hide();
            return;
        }

        // マスターID
        m_MasterId = (int)m_Data["id"];

        // ビュー
        SetViewChar();
    }

    /// <summary>
    /// キャラ表示
    /// </summary>
    private void SetViewChar()
    {
        int _levelExp, _gainedExp;
        int _maxCount = 0;

        // The evolution change button is hidden on every build of the view, whatever the
        // character.
        m_BtnChangeCharEvo.SetActive(false);

        // A master id of zero or less skips every lookup and takes the else branch, which only
        // hides the skill info button.
        if (0 < m_MasterId)
        {
            // キャラクターマスタ
            m_Cm = MasterDataManager.instance.GetCharacterMasterByID(m_MasterId);

            // チュートリアル時にはマスターごとにダミーのキャラクターデータを作成する
            if (UserDataManager.instance.TutorialSystem.IsTutorialDone)
            {
                // ユーザーキャラクター取得
                m_Uc = UserDataManager.instance.GetUserCharacterByMasterId(m_MasterId);
            }
            else
            {
                // Before the tutorial is done, a dummy user character is built at level 1 and
                // skill level 1 with zero exp and no evolution. The level math below then reads
                // the master rows for levels 1 and 2.
                m_Uc = new UserCharacter();
                m_Uc.id = 0;
                m_Uc.user_id = 0;
                m_Uc.level = 1;
                m_Uc.exp = 0;
                m_Uc.skill_level = 1;
                m_Uc.skill_exp = 0;
                m_Uc.master_id = m_MasterId;
                m_Uc.master_rarity = m_Cm.rarity;
                m_Uc.evolve = 0;
            }
            // 表示スキル切り替え
            m_Sm = MasterDataManager.instance.GetSkillMasterByID(m_Cm.skill_id);

            // 表示ビュー切り替え
            m_Mode = m_Cm.type;

            // キャラ基本データ
            m_MainTextName.text = m_Cm.name;

            // 背景色変更
            m_ImgBgName.color = new Color(m_ColorElement[m_Cm.attribution, 0] / 255
                , m_ColorElement[m_Cm.attribution, 1] / 255
                , m_ColorElement[m_Cm.attribution, 2] / 255
                , 1);
            // キャラID
            m_MainTextID.text = "ID:" + m_Cm.id.ToString();

            // キャラスキル名
            m_MainTextNameSkill.text = m_Sm.name;
            // Active(true) returns the widget itself, which lets Setup be chained onto it.
            m_LvSkill.Active(true).Setup(m_Uc.skill_level);
            // レベルアップ に必要なポイント 現在ポイント
            ExpSkillMaster _SkillMasterSelectCurrent = MasterDataManager.instance.GetExpSkillByLevel(m_Uc.skill_level);
            // The next-level row is fetched before the max check, but it is used only when the
            // skill is below max_level.
            ExpSkillMaster _SkillMasterSelectAfter = MasterDataManager.instance.GetExpSkillByLevel(m_Uc.skill_level + 1);
            // 経験値
            if (m_Uc.skill_level < m_Sm.max_level)
            {
                // The exp values in the table are cumulative, so each span is a difference.
                // Example: level 2 at 100, level 3 at 300 and skill_exp 180 give _levelExp 200 and
                // _gainedExp 80, so the text reads "あと 120" and the fill is 0.4.
                _levelExp = _SkillMasterSelectAfter.exp - _SkillMasterSelectCurrent.exp;
                _gainedExp = m_Uc.skill_exp - _SkillMasterSelectCurrent.exp; ;
                m_MainTextLvSkillNext.text = "あと " + (_levelExp - _gainedExp).ToString();
                m_ImgGageLVSkill.fillAmount = (float)_gainedExp / (float)_levelExp;
            }
            else
            {
                // _maxCount counts how many of the two tracks, skill and character, are at
                // maximum. It ranges from 0 to 2.
                _maxCount++;
                m_MainTextLvSkillNext.text = string.Empty;
                m_ImgGageLVSkill.fillAmount = 1F;
            }

            m_MaxLVSkill.text = m_Sm.max_level.ToString();

            // キャラレベル
            m_LvChar.Active(true).Setup(m_Uc.level);
            m_MaxLV.text = m_Cm.max_level.ToString();
            // レベルアップ に必要なポイント 現在ポイント
            ExpFrontMaster _FrontMasterSelectCurrent = MasterDataManager.instance.GetExpFrontByLevel(m_Uc.level);
            // The character's maximum is detected by the next exp row being absent, not by
            // comparing against m_Cm.max_level as the skill check does.
            ExpFrontMaster _FrontMasterSelectAfter = MasterDataManager.instance.GetExpFrontByLevel(m_Uc.level + 1);
            // 経験値
            if (_FrontMasterSelectAfter != null)
            {
                // Same cumulative difference as the skill gauge, this time using m_Uc.exp.
                _levelExp = _FrontMasterSelectAfter.exp - _FrontMasterSelectCurrent.exp;
                _gainedExp = m_Uc.exp - _FrontMasterSelectCurrent.exp; ;
                m_MainTextLvNext.text = "あと " + (_levelExp - _gainedExp).ToString();
                m_ImgGageLV.fillAmount = (float)_gainedExp / (float)_levelExp;
            }
            else
            {
                _maxCount++;
                m_MainTextLvNext.text = string.Empty;
                m_ImgGageLV.fillAmount = 1F;
            }

            // One maxed track shows the first max image and two show the second. The image does
            // not indicate which track is maxed.
            if (_maxCount == 1)
            {
                m_ImgLVMax1.SetActive(true);
                m_ImgLVMax2.SetActive(false);
            }
            else if (_maxCount == 2)
            {
                m_ImgLVMax1.SetActive(false);
                m_ImgLVMax2.SetActive(true);
            }
            else
            {
                m_ImgLVMax1.SetActive(false);
                m_ImgLVMax2.SetActive(false);
            }
            // レアリティアイコン表示
            for (int i = 0; i < m_ObjRare.Length; i++)
            {
                // A rarity outside 0 to m_ObjRare.Length - 1 leaves every rarity icon hidden.
                if (i == m_Uc.master_rarity)
                {
                    m_ObjRare[i].SetActive(true);
                }
                else
                {
                    m_ObjRare[i].SetActive(false);
                }
            }
            // 属性相性補正表示
            int _calc = (int)(m_Uc.level * ((float)m_Cm.score_bonus * 0.001f));
            // The bonus is level times score_bonus / 1000, truncated to an int. Example: level 10
            // with score_bonus 250 gives 2.5, truncated to 2, displayed as "+2".
            m_MainTextRateElement.text = string.Format("+{0:0}", _calc);
            for (int i = 0; i < m_ObjElement.Length; i++)
            {
                // Every element icon is hidden first so that exactly one shows after the next
                // lines.
                m_ObjElement[i].SetActive(false);
            }
            // The element icon comes from a separate master lookup keyed by master_id, while the
            // name background colour uses m_Cm.attribution.
            MasterCharcter _chara = MasterDataManager.instance.GetCharaById(m_Uc.master_id);
            m_ObjElement[_chara.attribute].SetActive(true);

            // フロントキャラ表示
            if (m_Mode == 1)
            {
                // bg color change
                foreach(Transform _obj in m_ObjBgCharaElement.transform)
                {
                    // Every child background is hidden, then only the child whose name is the
                    // attribution number is shown.
                    _obj.gameObject.SetActive(false);
                }
                m_ObjBgCharaElement.transform.Find(m_Cm.attribution.ToString()).gameObject.SetActive(true);

                // The evolved flag passed to the loader is true only when evolve equals 1.
                UnityEngine.GameObject _avatar = CommonAvatarLoader.instance.LoadByMasterId(m_MasterId, AvatarType.PLAYER, (m_Uc.evolve == 1), AVATAR_SIZE.LARGE, true);
                // The loaded avatar is parented under m_BaseViewChar at an offset of -116 on the y
                // axis.
                UIUtil.AddChild(m_BaseViewChar, _avatar, 0f, -116f, 0f);

                // ボイスボタン設定
                if (m_Cm.voice_set_id.Contains("VFX"))
                {
                    // The voice button appears only when voice_set_id contains "VFX".
                    m_BtnVoice.SetActive(true);
                }
                else
                {
                    m_BtnVoice.SetActive(false);
                }

                // The attacker and helper labels are switched only after the tutorial. When the id
                // matches neither proxy character, the labels keep their current state.
                if (UserDataManager.instance.TutorialSystem.IsTutorialDone)
                {
                    // アタッカー設定
                    if (this.m_MasterId == UserDataManager.instance.Proxy.BottomChara)
                    {
                        m_ImgTxtFront.SetActive(false);
                        m_ImgTxtHelper1.SetActive(true);
                    }
                    // ヘルパー設定
                    else if (this.m_MasterId == UserDataManager.instance.Proxy.TopChara)
                    {
                        m_ImgTxtFront.SetActive(false);
                        m_ImgTxtHelper2.SetActive(true);
                    }
                }

            }
            // フレンドキャラ表示
            else
            {
                // キャラクタ サポートアイコン
                ResourceManager.instance.SetupCharacterGcThumbnailById(m_MasterId, m_ImgSupportChar);
                // Opaque white leaves the thumbnail's own colours untinted.
                m_Color.r = m_Color.g = m_Color.b = m_Color.a = 1f;
                m_ImgSupportChar.color = m_Color;
                // ボイスボタン設定
                m_BtnVoice.SetActive(false);

                // サポート背景表示
                m_ImgBgSupport.SetActive(true);
            }

            // 選択解除更新
            m_Color.r = m_Color.g = m_Color.b = 1f;
            // White with zero alpha makes the selection overlay invisible.
            m_Color.a = 0f;
            m_ImgViewCharSelected.color = m_Color;
        }
        else
        {
            // 選択解除更新
            m_Color.r = m_Color.g = m_Color.b = 0f;
            m_Color.a = 1f;
            m_Color.r = m_Color.g = m_Color.b = 1f;
            m_Color.a = 0f;

            // スキルの詳細ボタン＆説明文非表示
            m_ObjBtnInfoSkill.SetActive(false);
        }
    }

    /// <summary>
    /// ボイスボタン押下
    /// </summary>
    public void OnClickVoice()
    {
        // m_Mode holds the character master's type, cast here to CharacterType. This call reads
        // m_Cm, so the view must already have been built with a positive id.
        OnClickVoiceBtn((CharacterType)m_Mode, m_MasterId, m_Cm.rarity);
    }

    /// <summary>
    /// スキル詳細ボタン押下
    /// </summary>
    public void OnClickInfoSkill()
    {
        // The skill master is fetched again, so the popup text follows the current skill_id of
        // m_Cm.
        m_Sm = MasterDataManager.instance.GetSkillMasterByID(m_Cm.skill_id);

        Dictionary<string, object> _Data = new Dictionary<string, object>();

        _Data["nameSkill"] = m_Sm.name;
        _Data["detailSkill"] = m_Sm.description;

        // Skill levels 1 to 6 each pick their matching charge and power columns. In power_text,
        // "#" is replaced by the power value. Example: "スコア#%アップ" with lv2_power 15 becomes
        // "スコア15%アップ".
        switch (m_Uc.skill_level)
        {
            case 1:
                // Concatenating with the "ブロック" literal already yields a string, so this matches
                // the other cases that add string.Empty.
                _Data["need"] = m_Sm.lv1_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv1_power.ToString());
                break;
            case 2:
                _Data["need"] = string.Empty + m_Sm.lv2_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv2_power.ToString());
                break;
            case 3:
                _Data["need"] = string.Empty + m_Sm.lv3_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv3_power.ToString());
                break;
            case 4:
                _Data["need"] = string.Empty + m_Sm.lv4_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv4_power.ToString());
                break;
            case 5:
                _Data["need"] = string.Empty + m_Sm.lv5_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv5_power.ToString());
                break;
            case 6:
                _Data["need"] = string.Empty + m_Sm.lv6_charge + "ブロック";
                _Data["result"] = m_Sm.power_text.Replace("#", m_Sm.lv6_power.ToString());
                break;
        }

        // A charge of zero is shown as always active instead of as a block count.
        if ((string)_Data["need"] == "0ブロック")
        {
            _Data["need"] = "常に発動";
        }

        // The skill info popup opens with no completion callback.
        UIManager.ShowPopup("PopupInfoSkill", _Data, null);
    }

    /// <summary>
    /// Being static, this can be called without a window instance. CharaWindow itself calls it
    /// through OnClickVoice.
    /// </summary>
    public static void OnClickVoiceBtn(CharacterType type, int charaMasterId, int rarity)
    {
        // Only FRONT characters play a voice; every other type does nothing.
        if (type == CharacterType.FRONT)
        {
            {
				GlobalVFXParam globalParam;
				globalParam = new GlobalVFXParam();
                int spotType;
                do
				{
                    // The integer Random.Range excludes its upper bound, so the spot is 1 to 13.
                    // The loop below retries on 5, which leaves 12 possible spots.
                    spotType = Random.Range(1, 14);
                }
                // プレイ中ひとことVoiceはデフォルト時使用しない
                while (spotType == 5);

				globalParam.Spot = (VOICE_SPOT)spotType;
				// Rarity 0 or 1 uses the normal voice set, and 2 or above uses the rare set.
				globalParam.Rarity = rarity < 2 ? VOICE_RARITY.NORMAL : VOICE_RARITY.RARE;
				// The voice is played through the global VFX sound id built from the spot and the
				// rarity.
				AudioManager.PlayVoice(AudioConstants.GlobalVFX(globalParam), 1f, 128);
            }
        }
    }
}
