/*
 * Confirmation popup for a hero's skill. SetParam fills the texts from the icon's skill data and
 * enables OK only when the icon reports the skill ready. InitButton, set as CallBackAnimeOn,
 * clears the IsOK and IsCancell flags. OnOk or OnCancell plays the closing animation and sets one
 * flag for the caller to read.
 */
using UnityEngine;

public class QuestSkillMenu : ScaleAnimeComponent 
{
	public bool IsOK {get; private set;}
	public bool IsCancell {get; private set;}
	
	private MasterData.MasterSkill param;
	
	private QuestHeroIcon icon;
	
	[SerializeField] UnityEngine.UI.Text textSkillName;
	[SerializeField] UnityEngine.UI.Text textSkillEffect;
	[SerializeField] UnityEngine.UI.Text textSkillTurn;
	[SerializeField] UnityEngine.UI.Text textSkillAgree;
	
	[SerializeField] UnityEngine.UI.Button okButton;
	[SerializeField] UnityEngine.UI.Button cancellButton;
	
	void Start ()
	{
		// The prompt asks whether to use the skill.
		textSkillAgree.text = "スキルを使用しますか?";
		CallBackAnimeOn = InitButton;
	}
	
	void Update ()
	{
		
	}
	
	public void SetParam(QuestHeroIcon _icon)
	{
		param = _icon.skillParam;
		icon = _icon;
		
		textSkillName.text = param.name;
		textSkillEffect.text = param.description;
		// When the skill is ready, shows its full turn cost; otherwise shows the icon's
		// skillActiveTurn count.
		var RequireTurn = _icon.IsSkillOK() ? param.turn : _icon.skillActiveTurn;
		textSkillTurn.text = string.Format("次回使用可能まで{0}ターン", RequireTurn);
		
		okButton.interactable = _icon.IsSkillOK();
	} 
	
	void InitButton()
	{
		IsOK = false;
		IsCancell = false;
	}
	
	public void OnOk()
	{
		// Taps during an animation are ignored, so only one flag is set per close.
		if(IsAnime)
			return;
		
		Anime(false);
		IsOK = true;
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE1_COMMON_TOUCH));
	}
	
	public void OnCancell()
	{
		if(IsAnime)
			return;
		
		Anime(false);
		IsCancell = true;
		AudioManager.PlayEffect(AudioConstants.SE(SE.SE2_COMMON_BACK));
	}

	public void LockCancelButton()
	{
		cancellButton.interactable = false;
	}
}
