/*
 * Shows a detail popup for the character whose master id arrives in the popup data under "id".
 * Init starts OnLoad, which reads the master, user, person and IP records. It requests the
 * character piece list only when none is cached, then fills the stats, experience gauge, fragment
 * counts, evolution stars and skill text. An unowned character shows level-1 base stats, an empty
 * gauge and a different card material. The skill id is stored back into m_Data so the skill detail
 * button can open the skill list popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup character detail.
/// </summary>
public class PopupCharacterDetail : UIPopup
{
	[SerializeField]
	private Image imageCard = null;
	[SerializeField]
	private Text textCardAdjective = null;
	[SerializeField]
	private Text textCardName = null;
	[SerializeField]
	private Text textCardLv = null;
	[SerializeField]
	private Text textCardLvMax = null;
	[SerializeField]
	private Text textCardExp = null;
	[SerializeField]
	private UIGage uiGage = null;
	[SerializeField]
	private Text textHp = null;
	[SerializeField]
	private Text textAtt = null;
	[SerializeField]
	private Text textRecovery = null;
	[SerializeField]
	private Text textFragmentNum = null;
	[SerializeField]
	private Text textFragmentNumMax = null;
	[SerializeField]
	private Image skillIcon = null;
	[SerializeField]
	private Text textSkillName = null;
	[SerializeField]
	private Text textSkillLv = null;
	[SerializeField]
	private Text textSkillTurn = null;
	[SerializeField]
	private Text textSkillDetail = null;
	[SerializeField]
	private Text textIpTitle = null;
	[SerializeField]
	private Text textCharaDetail = null;
	[SerializeField]
	private Button buttonSKillDetail = null;
	[SerializeField]
	private RectTransform spownCharaFrameEvoStar;
	[SerializeField]
	private RectTransform spownEvoStar;
	[SerializeField]
	private Material materialCharaCard;

	/// <summary>
	/// Piece record for this character, or null when the piece list has no entry for it; assigned
	/// in OnLoad.
	/// </summary>
	ApiData.CharacterPiece paramPiece = null;
	[SerializeField]
	private UIEvolutionStar evoStar = null;

	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init( Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone = null )
	{
		base.Init( _Data, _CallBackOnDone );
		// Loading runs as a coroutine because the piece list may first need a server request.
		StartCoroutine( OnLoad() );
	}

	private IEnumerator OnLoad()
	{
		// The unboxing cast requires "id" to hold an int; any other boxed type throws
		// InvalidCastException.
		int masterId = (int)(m_Data["id"]);
		var cardMt = MasterDataManager.instance.GetCharaById(masterId);

		var cardUser = UserDataManager.instance.GetUserCharacterByMasterId(masterId);
		var personMt = MasterDataManager.instance.FindPerson(cardMt.person_id);
		var ipMt = MasterDataManager.instance.FindIp(personMt.ip_id);

		//情報がない時だけ取りに行く
		if ( (List<ApiData.CharacterPiece>)ApiDataManager.instance.GetApiData( ApiDataEnum.CHARACTER_PIECE ) == null ) {
			yield return StartCoroutine( UserDataManager.instance.RequestCharacterPieceAll() );
		}
		// FirstOrDefault yields null when no piece matches, which leaves both fragment counts at
		// 0.
		paramPiece = ( (List<ApiData.CharacterPiece>)ApiDataManager.instance.GetApiData( ApiDataEnum.CHARACTER_PIECE ) ).Where( e => e.character_id == cardMt.id ).FirstOrDefault();
		int cardLv			= 1;
		int cardMaxLv		= cardMt.base_max_level;
		int cardExp			= 0;
		int cardHp			= cardMt.base_hp;
		int cardAtt			= cardMt.base_attack;
		int cardRecovery	= cardMt.base_recovery;
		int evo				= 0;
		int fragmentNum		= 0;
		int fragmentMax		= 0;
		int skillTurn		= 0;
		int skillLv			= 1;
		if(paramPiece != null)
		{
			fragmentNum		= paramPiece.cnt;
			// A nonzero make_state_flg shows next_piece as the fragment target; otherwise
			// make_pice is shown.
			fragmentMax		= paramPiece.make_state_flg != 0 ? paramPiece.next_piece : paramPiece.make_pice;
		}

		if(cardUser != null)
		{
			cardLv = cardUser.level;
			cardMaxLv = cardUser.max_level;
			evo = cardUser.evolve;
			// Levels are clamped to cardMaxLv, so at level 5 of 20 the lookups are levels 5 and 6.
			// At level 20 of 20 both lookups are level 20, giving a gauge maximum of 0.
			MasterData.ExpFrontMaster expFront1 = MasterDataManager.instance.GetExpFrontByLevel( Mathf.Min(cardLv, cardMaxLv) );
			MasterData.ExpFrontMaster expFront2 = MasterDataManager.instance.GetExpFrontByLevel( Mathf.Min(cardLv + 1, cardMaxLv) );
			MasterData.ExpFrontMaster expFront3 = MasterDataManager.instance.GetExpFrontByLevel( cardMaxLv );
			cardHp = cardUser.hp;
			cardAtt = cardUser.attack;
			cardRecovery = cardUser.recovery;
			// This is the experience still needed for the next level: a threshold of 300 with 250
			// earned shows 50.
			cardExp = expFront2.exp - cardUser.exp; 

			// The gauge tracks progress inside the current level: thresholds of 200 and 300 with
			// 250 earned give 50 out of 100.
			int lv_max_exp = ( expFront2.exp - expFront1.exp );
			int lv_this_exp = ( cardUser.exp - expFront1.exp );
			uiGage.CurrentNum	= lv_this_exp;
			uiGage.MaxNum		= lv_max_exp;

			skillLv = cardUser.skill_level; //スキルレベル
		}
		else
		{
			imageCard.material = materialCharaCard;

			// evo is still 0 here, so the level cap comes from the unevolved limit row for this
			// rarity.
			MasterData.MstCharacterLimited charaLimited = MasterDataManager.instance.FindCharacterLimited( evo,  cardMt.rarity);
			cardMaxLv = charaLimited.max_level;

			MasterData.ExpFrontMaster expFront1 = MasterDataManager.instance.GetExpFrontByLevel( Mathf.Min(cardLv, cardMaxLv) );
			MasterData.ExpFrontMaster expFront2 = MasterDataManager.instance.GetExpFrontByLevel( cardLv + 1 );
			MasterData.ExpFrontMaster expFront3 = MasterDataManager.instance.GetExpFrontByLevel( cardMaxLv );
			// With no experience earned, the remaining amount is the whole level-2 threshold.
			cardExp = expFront2.exp;
			int lv_max_exp = ( expFront2.exp - expFront1.exp );
			float lv_this_exp = 0;
			uiGage.CurrentNum = lv_this_exp;
			uiGage.MaxNum		= lv_max_exp;
		}

		// This must be written before the listener below is added, because OnButtonClick reads it
		// back.
		m_Data["skillMasterId"] = cardMt.skill_id;
		// The skill is looked up by id and level. A null result leaves the turn at 0, the name and
		// description empty, and the icon unchanged.
		MasterData.MasterSkill skillMt = MasterDataManager.instance.GetSkillById( cardMt.skill_id , skillLv);
		if( skillMt != null )
		{
			skillTurn = skillMt.turn;
		}

		ResourceManager.instance.SetupCharacterCardById( cardMt.id, imageCard );

		// Two stars are spawned from the same prefab: this one on the card frame, the second in
		// the info area.
		UIEvolutionStar insCharaFrameEvoStar = Instantiate( evoStar, spownCharaFrameEvoStar ) as UIEvolutionStar;
		insCharaFrameEvoStar.Evolution(evo);

		textCardName.text						= cardMt.name;
		textCardAdjective.text					= cardMt.adjective;
		textCardLv.text							= cardLv.ToString();
		textCardLvMax.text						= cardMaxLv.ToString();
		textCardExp.text						= cardExp.ToString();
		textHp.text								= cardHp.ToString();
		textAtt.text							= cardAtt.ToString();
		textRecovery.text						= cardRecovery.ToString();

		UIEvolutionStar insEvoStar = Instantiate( evoStar, spownEvoStar ) as UIEvolutionStar;
		insEvoStar.Evolution(evo);

		if( skillMt != null ) ResourceManager.instance.SetupSkillIconById( skillMt.icon, skillIcon );
		textFragmentNum.text					= fragmentNum.ToString();
		textFragmentNumMax.text					= fragmentMax.ToString();
		textSkillName.text						= skillMt != null ? skillMt.name : string.Empty;
		// Only level six counts as max; the label then turns red.
		bool isMax = skillLv == (int)SKILL_LEVEL.LEVEL_SIX;
		textSkillLv.text						= CardUtility.SkillLvString( skillLv , isMax );
		if( isMax ){
			textSkillLv.color = Color.red;
		}
		textSkillTurn.text						= skillTurn.ToString();
		textSkillDetail.text					= skillMt != null ? skillMt.description : string.Empty;
		textIpTitle.text						= ipMt.name;
		textCharaDetail.text					= personMt.description;
		// A new listener is added on every OnLoad run, after skillMasterId is stored.
		buttonSKillDetail.onClick.AddListener(() =>OnButtonClick(buttonSKillDetail));
	}

	/// <summary>
	/// Ons the button click.
	/// </summary>
	/// <param name="button">Button.</param>
	private void OnButtonClick( Button button )
	{
		if( button == buttonSKillDetail )
		{
			Dictionary<string, object> dicData = new Dictionary<string, object>();
			// The id is copied into a fresh dictionary, so the skill popup does not share this
			// popup's data.
			dicData["skillMasterId"] = (int)m_Data["skillMasterId"];
			UIManager.ShowPopup( "PopupSkillDetailList", dicData );
		}
	}
}
