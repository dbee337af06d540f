/*
 * Party member icon in the quest UI. SetParam binds the user and master character data, loads the
 * skill for the user's skill level, sets the attribute sprite and thumbnail, copies hp, attack,
 * recovery and skill turns into public fields, then hides the icon. The skill countdown lives in
 * skillActiveTurn: SkillTurnNext decrements it, UpdateUI or SkillMaxPerformer mark the skill ready
 * and start the ready animation, and UseSkill resets both. IconScaleStart and IconScaleEnd are
 * paired DOTween squash animations.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class QuestHeroIcon : MonoBehaviour{


	[SerializeField]
	private Animator skillOkAnime;
	[SerializeField]
	public Image imageIcon;
	[SerializeField]
	private Image imageElement;
	[SerializeField]
	private Text textSkillTurn;
	[SerializeField]
	private Button button;
	[SerializeField]
	private GameObject root;

	[SerializeField]
	private Sprite[] elements = new Sprite[4];

	public int hp;
	public int attack;
	public int heel;

	public int skillActiveTurn;
	private ApiData.UserCharacter baseUserParam;
	public MasterData.MasterCharcter baseCharaParam{
		get;
		private set;
	}



	public MasterData.MasterSkill skillParam{
		get;
		private set;
	}

	public int attackTarget = 0 ;
	public int skillInstanceId = 0;
	public int skillCutinInstanceId = 0;

	public bool isEnd = false;
	public bool isSkillOk;

	public int PositionIndex{
		get;
		private set;
	}

	public RectTransform ThisTrans{
		get;
		private set;
	}

	/// <summary>
	/// Top-centre pivot, so scaling keeps the top edge fixed; IconScaleEnd restores the centre
	/// pivot when its width tween completes.
	/// </summary>
	private static Vector2 SMALL_SCALE_PIVOT = new Vector2(0.5f,1f);
	private static Vector2 DEFAULT_SCALE_PIVOT = new Vector2(0.5f,0.5f);

	public AttackCutin attackCutIn = null;

	public void Awake(){
		root.SetActive(false);
		imageIcon.enabled = false;
		ThisTrans = GetComponent<RectTransform>();
	}

	public void SetParam(ApiData.UserCharacter userData , MasterData.MasterCharcter charMs , int posIndex){
		// 持っているキャラのID
		baseCharaParam = charMs;
		baseUserParam = userData;
        skillParam = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillById(baseCharaParam.skill_id, userData.skill_level);
		PositionIndex = posIndex;

		imageElement.sprite = elements[baseCharaParam.attribute];
		StaticMonoBehaviour<ResourceManager>.instance.SetupCharacterThumbnailById(baseCharaParam.id,imageIcon);

		// instanceの初期化
		SetInstanceParam();

		UpdateUI();
		Show(false);

	}
	/// <summary>
	/// A restored save sets only the remaining turns. Readiness is set when they are zero, and
	/// UpdateUI then starts the ready animation.
	/// </summary>
	public void SetRestorationParam(CharaSaveData data)
	{
		skillActiveTurn = data.skill_active_turn;
		if(IsSkillTurnZero()){
			isSkillOk = true;
		}
		UpdateUI();
	}

	public void UpdateUI(){
		// The animator's IsStart bool acts as a guard, so the ready sound and animation play once,
		// until UseSkill clears it.
		if(IsSkillOK() && !skillOkAnime.GetBool("IsStart")){
			SkillMaxPerformer();
		}
        textSkillTurn.text = skillActiveTurn.ToString() ;
	}

	public void Show(bool isShow){
		root.SetActive(isShow);
		imageIcon.enabled = isShow;
	}
	public void SetInstanceParam(){
		hp = baseUserParam.hp;
		attack = baseUserParam.attack;
		heel = baseUserParam.recovery;

		skillActiveTurn = skillParam.turn;
	}

	/// <summary>
	/// Width shrinks to 0 over 0.2 s while height stretches to 1.5 over 0.1 s; IconScaleEnd starts
	/// from width 0.1 and returns both axes to 1.
	/// </summary>
	public void IconScaleStart(){

		var scaleX = 1.0f;

		var scaleEndX = 0.0f;


        var scaleY = 1.0f;
        var scaleEndY = 1.5f;

		ThisTrans.pivot = SMALL_SCALE_PIVOT;

		ThisTrans.localScale = new Vector3(scaleX,scaleY,1.0f);
		ThisTrans.DOScaleX(scaleEndX,0.2f);
		ThisTrans.DOScaleY(scaleEndY,0.1f);
	}
	public void IconScaleEnd(){

		var scaleX = 0.1f;
		var scaleEndX = 1.0f;

		var scaleY = 1.5f;
		var scaleEndY = 1.0f;

		ThisTrans.localScale = new Vector3(scaleX,scaleY,1.0f);
		ThisTrans.DOScaleX(scaleEndX,0.2f).OnComplete(()=>{

			ThisTrans.pivot = DEFAULT_SCALE_PIVOT;

		});

		ThisTrans.DOScaleY(scaleEndY,0.1f);
	}

	/// <summary>
	/// Skills the turn next.
	/// </summary>
	public void SkillTurnNext(){
		// The count is clamped at 0, so repeated calls go 1, 0, 0; readiness itself is set by
		// UpdateUI, SkillMaxPerformer or SetRestorationParam.
		skillActiveTurn--;
		skillActiveTurn = Mathf.Max(skillActiveTurn,0);
	}
	public void SkillMaxPerformer(){
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE10_PUZZLE_SKILL_MAX));
		isSkillOk = true;
		skillOkAnime.SetBool("IsStart",true);
		textSkillTurn.text = skillActiveTurn.ToString();
	}
	public void SkillNextPerformer(){
		textSkillTurn.text = skillActiveTurn.ToString();
	}
	public bool IsSkillTurnZero(){
		return skillActiveTurn <= 0;
	}

	public bool IsSkillOK()
	{
		return isSkillOk;
	}

	public void UseSkill(){
		skillActiveTurn = skillParam.turn;
		isSkillOk = false;

		skillOkAnime.SetBool("IsStart",false);

	}
	public bool IsEnd(){
		return isEnd;
	}
	public void End(){
		isEnd = true;
	}
	public void Active(){
		isEnd = false;
	}

	public int ActorId(){
		return PositionIndex;
	}

	public CardUtility.CardAttribute Attribute()
	{
		return (CardUtility.CardAttribute)baseCharaParam.attribute;
	}
	public int SkillLv()
	{
		return baseUserParam.skill_level;
	}
}
