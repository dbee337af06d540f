/*
 * Shows the four slots (front, support, bottom and top) with their bonus values and skill
 * information before a puzzle starts. Init loads the element sprites and the callbacks, then
 * SetData fills each slot from the character ids held by the user data proxy. SetBonusText fills a
 * block and returns the owned character, or null, and SetSkillData uses that result to show the
 * skill. OnOK calls onChangeScene and writes no ticket flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using ApiData;
using System.Linq;

/// <summary>
/// Popup puzzle start.
/// </summary>
public class PopupPuzzleStartAllParty : UIPopup
{
    NoParameterDel onChangeScene;
    NoParameterDel onClickClose;

	#region member

	[SerializeField] EffectButton btnOk;
	[SerializeField] EffectButton btnNO;

	[SerializeField]
	private RectTransform BonusTextMain;
	[ SerializeField ] 
	private Text SkillName;
	[ SerializeField ] 
	private RectTransform Skillblock_Value;

	[SerializeField]
	private RectTransform BonusTextBottom;
	[ SerializeField ] 
	private Text SkillNameBottom;
	[ SerializeField ] 
	private RectTransform SkillblockBottom_Value;

	[SerializeField]
	private RectTransform BonusTextTop;
	[ SerializeField ] 
	private Text SkillNameTop;
	[ SerializeField ] 
	private RectTransform SkillblockTop_Value;

	[ SerializeField ] 
	private RectTransform BonusTextSupport;
	[ SerializeField ] 
	private Text SkillNameSupport;
	[ SerializeField ] 
	private RectTransform SkillblockSupport_Value;

	[ SerializeField ]
	private Sprite m_NoFrontCharaSprite;

	/// <summary>
	/// Indexed by the master's attribute value, so attributes are expected in 0–5. An entry stays
	/// null when no sprite with the matching name exists.
	/// </summary>
	Sprite[] m_SpriteElement = new Sprite[ 6 ];

	/// <summary>
	/// CheckMergeBonusText moves the main bonus block to this y position.
	/// </summary>
	float centerPosY = -190.0f;


	#endregion

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
		base.Init( _Data, _CallBackOnDone );

		var rTexBlockType = Resources.LoadAll< Sprite >( "Texture/BlockType" );
		for( int i = 0; i < m_SpriteElement.Length; i++ )
		{
			// FirstOrDefault runs inside the loop, so each lookup uses the current i. Example: i =
			// 2 looks for the sprite named "2_0".
			m_SpriteElement[ i ] = rTexBlockType.Where( s => s.name == i.ToString() + "_0" ).FirstOrDefault();
		}

        onClickClose = Helper.GetFromDic<NoParameterDel>(_Data, "onClickClose");
        onChangeScene = Helper.GetFromDic<NoParameterDel>(_Data, "onChangeScene");

        SetData();
    }

	//閉じる時
    public void OnClose()
    {
        Hide();

        if (onClickClose != null)
        {
            onClickClose();
        }
    }

	//OK
    public void OnOK()
    {
        btnOk.enabled = false;

        if (onChangeScene != null)
        {
			//如何なる場合でも消し玉はなし
			onChangeScene();
        }
    }

	/// <summary>
	/// データセット.
	/// </summary>
	void SetData()
    {
		//データ反映
		ApiData.UserCharacter frontCharacter = SetBonusText( BonusTextMain, UserDataManager.instance.Proxy.FrontChara, CharacterType.FRONT );
		ApiData.UserCharacter subCharacter = SetBonusText( BonusTextSupport, UserDataManager.instance.Proxy.SupportChara, CharacterType.SUB );
		ApiData.UserCharacter bottomCharacter = SetBonusText( BonusTextBottom, UserDataManager.instance.Proxy.BottomChara, CharacterType.HELPER1 );
		ApiData.UserCharacter topCharacter = SetBonusText( BonusTextTop, UserDataManager.instance.Proxy.TopChara, CharacterType.HELPER2 );

		// skill初期化
		SetSkillData( frontCharacter, SkillName, Skillblock_Value, CharacterType.FRONT );
		// These calls use the characters returned above; a null result makes SetSkillData show the
		// not-set placeholder.
		SetSkillData( bottomCharacter, SkillNameBottom, SkillblockBottom_Value, CharacterType.HELPER1 );
		SetSkillData( topCharacter, SkillNameTop, SkillblockTop_Value, CharacterType.HELPER2 );
		SetSkillData( subCharacter, SkillNameSupport, SkillblockSupport_Value, CharacterType.SUB );
	}

	/// <summary>
	/// Only when both masters share an attribute does it show the summed bonus in the main block,
	/// centre that block and hide the support block. Both characters must be non-null.
	/// </summary>
	void CheckMergeBonusText( UserCharacter front, UserCharacter support)
	{
		MasterData.MasterCharcter frontMaster = MasterDataManager.instance.GetCharaById( front.master_id );
		MasterData.MasterCharcter supportMaster = MasterDataManager.instance.GetCharaById( support.master_id );
		if( frontMaster.attribute != supportMaster.attribute )
		{
			return;
		}
			
		var textValue = Helper.FindChild<Text>( BonusTextMain, "value" );
		// Since GetScoreBonus returns 0, the sum is shown as "+0".
		textValue.text = "+" + ( GetScoreBonus( front ) + GetScoreBonus( support ) ).ToString();
		BonusTextMain.anchoredPosition = new Vector2( 0.0f, centerPosY );
		BonusTextSupport.gameObject.SetActive( false );
	}

	UserCharacter SetBonusText( RectTransform rt, int charaID, CharacterType ct )
	{
		// Reactivated on every call, so a block hidden earlier shows again on the next SetData.
		rt.gameObject.SetActive( true );

		UserCharacter userCharacter = UserDataManager.instance.GetUserCharacterByMasterId( charaID );
		// With no owned character, the block hides the element icon, shows "+0" and the
		// placeholder thumbnail, and returns null.
		if( userCharacter == null )
		{
			var elementImage = Helper.FindChild<Image>( rt, "element" );
			elementImage.gameObject.SetActive( false );
			var textValue = Helper.FindChild<Text>( rt, "value" );
			textValue.text = string.Format( "+{0:0}", 0 );
			var charaThumb = Helper.FindChild<Image>( rt, "thumb" );
			charaThumb.sprite = m_NoFrontCharaSprite;
			return null;
		}

		MasterData.MasterCharcter characterMaster = MasterDataManager.instance.GetCharaById( userCharacter.master_id );
		var elementImg = Helper.FindChild<Image>( rt, "element" );
		elementImg.sprite = m_SpriteElement[ characterMaster.attribute ];

		var value = Helper.FindChild<Text>( rt, "value" );
		value.text = string.Format( "+{0:0}", ( int )GetScoreBonus( userCharacter ) );

		var img = Helper.FindChild<Image>( rt, "thumb" );
		// The support slot uses the plain thumbnail. The other slots use the front thumbnail and
		// pass whether evolve is above 0.
		if( ct == CharacterType.SUB )
		{
			ResourceManager.instance.SetupCharacterThumbnailById( charaID, img );
		}
		else
		{
			ResourceManager.instance.SetupFrontThumbnailById( charaID, ( userCharacter.evolve > 0 ), img );
		}

		return userCharacter;
	}

	/// <summary>
	/// キャラの合計ボーナス値を返す.
	/// </summary>
	/// <returns>The score bonus.</returns>
	/// <param name="chara">Chara.</param>
	float GetScoreBonus( UserCharacter chara )
	{
		// Every character gets 0, so each bonus text reads "+0".
		return 0.0f;
	}

	void SetSkillData( UserCharacter chara, Text skillName, RectTransform skillblock_Value, CharacterType ct )
	{
		if( chara != null )
		{
			//キャラデータ
			MasterData.CharacterMaster characterMaster = null;

			// スキルデータ
			MasterData.SkillMaster skill = new MasterData.SkillMaster();
			skillName.text = skill.name;

			// スキルブロック数			
			int skillBlock = 0;
			// Skill levels 1–6 select the matching charge; any other level leaves the count at 0.
			switch( chara.skill_level )
			{
				case 1: skillBlock = skill.lv1_charge; break;
				case 2: skillBlock = skill.lv2_charge; break;
				case 3: skillBlock = skill.lv3_charge; break;
				case 4: skillBlock = skill.lv4_charge; break;
				case 5: skillBlock = skill.lv5_charge; break;
				case 6: skillBlock = skill.lv6_charge; break;
			}

			//サポートキャラの場合は非表示
			if( ct == CharacterType.SUB )
			{
				skillblock_Value.gameObject.SetActive( false );
			}
			else
			{
				skillblock_Value.gameObject.SetActive( true );
				Helper.FindChild<Text>( skillblock_Value, "value" ).text = skillBlock.ToString();
			}
		}
		else
		{
			// The visibility of skillblock_Value is not changed here, so it keeps whatever state
			// it had.
			skillName.text = "設定されていません。";
			Helper.FindChild<Text>( skillblock_Value, "value" ).text = "0";
		}
	}
}
