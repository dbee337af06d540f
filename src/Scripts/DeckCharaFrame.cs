/*
 * Shows one deck slot as either a placeholder or a character's level, stats and skill, drawn from
 * master data and the user's own character record. Setup must run first: it stores the id and the
 * empty flag and fills every text label. The hp and recovery values it caches are what GetHp and
 * GetHeel return. Clicking the icon opens the character detail popup, but only for a filled slot.
 */
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;
using UnityEngine.UI;

public class DeckCharaFrame : MonoBehaviour
{
    #region SerializeField

    [SerializeField]
    Image charaIcon;
    [SerializeField]
    EffectButton _charaIconButton; 
	public EffectButton buttonCharaChange;
    [SerializeField]
    UIEvolutionStar evoStar;  
    [SerializeField]
    Text textLv;
    [SerializeField]
    Text textHp;
    [SerializeField]
    Text textAtt;
    [SerializeField]
    Text textHeel;
    [SerializeField]
    Image skillIcon;
    [SerializeField]
    Text textSkillName;
    [SerializeField]
    Text textSkillTurn;
    [SerializeField]
    Text textSkillEffect; 
	[SerializeField]
	Sprite spriteNoCharacter;

    #endregion

    public int charaId;

    MasterCharcter charaMst;
    UserCharacter  user;

    int hp;
    int heel;

    public bool IsEmpty { get; private set; }
    
	public int MenberIndex { get; set; }

    #region Interface

    /// <summary>
    /// Picks one of two fill paths from isEmpty. For a filled slot, charaId must resolve in master
    /// data, because SetCharaParam dereferences the lookup result directly.
    /// </summary>
    public void Setup(int _charaId, bool isEmpty)
    {
        charaId = _charaId;
        IsEmpty = isEmpty;

        if (IsEmpty)
        {
            SetEmptyParam();
        }
        else
        {
            SetCharaParam();
        }
    }
	
	/// <summary>
	/// Zeroes hp and heel so that GetHp and GetHeel report 0 for an empty slot. It also clears and
	/// hides the skill icon so no earlier character's skill image stays visible.
	/// </summary>
	void SetEmptyParam()
	{
	    hp = 0;
	    heel = 0;
		
	    evoStar.Evolution(0);

        textLv.text = "0";
        textHp.text = hp.ToString();
        textAtt.text = "0";
        textHeel.text = heel.ToString();

	    textSkillName.text = "noname";
	    textSkillTurn.text = "0";
	    textSkillEffect.text = "notext";

        charaIcon.sprite = spriteNoCharacter;
        skillIcon.sprite = null;
        skillIcon.enabled = false;
    }

    void SetCharaParam()
    {
        // Resolves the master entry by charaId, then finds the user's copy of that character
        // through the master id.
        charaMst = MasterDataManager.instance.GetCharaById(charaId);
        user = UserDataManager.instance.GetUserCharacterByMasterId(charaMst.id);


        ResourceManager.instance.SetupCharacterThumbnailById(charaMst.id, charaIcon);

        evoStar.Evolution(user.evolve);

        hp = user.hp;
        heel = user.recovery;

        textLv.text = user.level.ToString();
        textHp.text = hp.ToString();
        textAtt.text = user.attack.ToString();
        textHeel.text = heel.ToString();

	    // The skill shown depends on both the master skill id and the user's skill level, so the
	    // same character can show different text at different levels.
	    MasterData.MasterSkill masterSkill = MasterDataManager.instance.GetSkillById(charaMst.skill_id, user.skill_level);
		
	    textSkillName.text = masterSkill.name;
	    textSkillTurn.text = masterSkill.turn.ToString();
	    textSkillEffect.text = masterSkill.description;

	    ResourceManager.instance.SetupSkillIconById(masterSkill.icon, skillIcon);
	    skillIcon.enabled = true;
    }

    public void OnClickIcon()
    {
        // Empty slots ignore clicks, so the popup never receives a placeholder id.
        if (IsEmpty)
        {
            return;
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        data["id"] = charaId;
        UIManager.ShowPopup("PopupCharacterDetail", data);
    }

    public int GetHp()
    {
        return hp;
    }

    public int GetHeel()
    {
        return heel;
    }

    #endregion
}
