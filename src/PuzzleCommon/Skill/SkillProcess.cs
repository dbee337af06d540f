/*
 * Manages the active skills of a quest party and the cutin animations that introduce them.
 * SetHierarchyObj indexes the scene's template cutins by id. SetParam builds and numbers one skill
 * object per hero icon. The LoadSkillCutInResource coroutine then clones a template cutin for each
 * numbered skill, fills in its images and waits for them to load. Use runs a skill by that number,
 * and the skill plays its cutin back through PlaySKillCutin, while a shared cover sprite dims the
 * pieces the skill does not touch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SkillProcess : MonoBehaviour 
{
	/// <summary>
	/// Maps a hero's card attribute to the template cutin cloned for its skill; an attribute
	/// missing here leaves the looked-up id at its default value.
	/// </summary>
	public Dictionary<CardUtility.CardAttribute, QUEST_CUTIN_ID> Table = new Dictionary<CardUtility.CardAttribute, QUEST_CUTIN_ID>()
	{
		{CardUtility.CardAttribute.POWER		,QUEST_CUTIN_ID.SKILL_POWER_CUTIN},
		{CardUtility.CardAttribute.SPEED		,QUEST_CUTIN_ID.SKILL_SPEED_CUTIN},
		{CardUtility.CardAttribute.TECHNIQUE	,QUEST_CUTIN_ID.SKILL_TECHNIQUE_CUTIN},
		{CardUtility.CardAttribute.WISE			,QUEST_CUTIN_ID.SKILL_WISE_CUTIN},
	};
	
	/// <summary>
	/// Set true at the start of PlaySKillCutin and cleared only inside that cutin's completion
	/// callback.
	/// </summary>
	public bool IsSkillCutin {get; private set;}
	public bool IsSkillLock;
	
	[SerializeField] SpriteRenderer m_NoneSkillCover;
	[SerializeField] RectTransform skillCutinTrans;
	[SerializeField] CutinEasyAnimation[] cutinHierarchyObj;
	Dictionary<int, CutinEasyAnimation> cutinDictionary = new Dictionary<int, CutinEasyAnimation>();
	
	ActiveSkillBase currentActiveSkill;
	
	SkillFactory m_Factory = new SkillFactory();
	Dictionary<int, ActiveSkillBase> skillData = new Dictionary<int, ActiveSkillBase>();
	
	Dictionary<string, Sprite> skillCharResource = new Dictionary<string, Sprite>();
	Dictionary<string, Sprite> skillNameResource = new Dictionary<string, Sprite>();
	
	int skillIdCounter;
	
	Dictionary<int, CutinEasyAnimation> cutinData = new Dictionary<int, CutinEasyAnimation>();
	
	/// <summary>
	/// Shows or hides the cover and returns its sorting order, lowered by one when hiding: with
	/// order 10, true returns 10 and false returns 9.
	/// </summary>
	public int CoverUnaffctedPiece(bool flag)
	{
		int preSortingOrder = m_NoneSkillCover.sortingOrder;
		m_NoneSkillCover.enabled = flag;
		preSortingOrder += flag ? 0 : -1;
		return preSortingOrder; 
	}
	
	public void CoverHide()
	{
		m_NoneSkillCover.enabled = false;
	}
	
	public void Use(int id)
	{
		ActiveSkillBase a;
		
		if(!skillData.TryGetValue(id, out a))
			return;
		
		currentActiveSkill = a;
		a.Perform();
	}
	
	/// <summary>
	/// Must run before LoadSkillCutInResource, which looks templates up here; two templates with
	/// the same cutin value make Add throw.
	/// </summary>
	public void SetHierarchyObj()
	{
		foreach(var e in cutinHierarchyObj)
		{
			cutinDictionary.Add((int)e.cutin,e);
		}
	}
	
	/// <summary>
	/// Instance ids come from skillIdCounter, which keeps counting across calls, so ids stay unique
	/// within this component; an icon whose skill the factory cannot build gets -1, which never
	/// becomes a key.
	/// </summary>
	public void SetParam(QuestHeroHolder holder)
	{
		foreach (var e in holder.icons)
		{
			ActiveSkill param;
			param.skill    = e.skillParam.type;
			param.subIndex = e.skillParam.category;
			ActiveSkillBase instance = m_Factory.CreateActiveSkillLogic(param);
			
			if (instance == null)
			{
				e.skillInstanceId = -1;
				continue;
			}
			
			instance.Prepare(e.skillParam, e.ActorId(), e.SkillLv());
			skillData.Add(skillIdCounter, instance);	
			e.skillInstanceId = skillIdCounter;
			skillIdCounter ++;
		}
	}
	
	/// <summary>
	/// Needs SetParam first, since icons without a skillData entry are skipped. Each cutin id
	/// equals its skill's instance id, and the loop waits one frame at a time until every image
	/// changer reports its loading complete.
	/// </summary>
	public IEnumerator LoadSkillCutInResource(QuestHeroHolder holder)
	{
		List<SkillCutinImageChange> LoadList = new List<SkillCutinImageChange>();
		
		foreach (var e in holder.icons)
		{
			if (!skillData.ContainsKey(e.skillInstanceId)) continue;
			
			QUEST_CUTIN_ID id;
			Table.TryGetValue(e.Attribute(), out id);
			
			var cutinObj = Instantiate(GetHierarchyCutin(id), skillCutinTrans) as CutinEasyAnimation;
			
			e.skillCutinInstanceId = e.skillInstanceId;
			
			skillData[e.skillInstanceId].SetCutinId(e.skillCutinInstanceId);
			
			var hideObj = cutinObj.gameObject.GetComponent<SkillCutinImageChange>();
			
			ResourceManager.instance.SetupSkillNameById(e.baseCharaParam.skill_id, e.SkillLv(), (Sprite sp)=>
			{
				hideObj.SetSkillImage(sp);
			});
			
			ResourceManager.instance.SetupSkillStandById(e.baseCharaParam.id, (Sprite sp)=>
			{
				hideObj.SetCharcterImage(sp);
			});
			
			hideObj.SetReality(e.baseCharaParam.rarity);
			
			cutinData.Add(e.skillCutinInstanceId, cutinObj);
			LoadList.Add(hideObj);
			
		}
		
		while(LoadList.Any(e=>!e.IsLoadComplete())) yield return new WaitForEndOfFrame();
		
		LoadList.Clear();
	}
	
	public float PlayHierarchyCutin(QUEST_CUTIN_ID id, System.Action cb = null)
	{
		float time = 0.0f;
		CutinEasyAnimation q;
		if(cutinDictionary.TryGetValue((int)id, out q))
		{
			time = q.Play(()=>{
				if(cb != null)
				{
					cb();
				}
			});
		}
		
		return time;
	}
	
	public float PlaySKillCutin(int insId, System.Action cb = null)
	{
		float time = 0.0f;
		
		IsSkillCutin = true;
		
		CutinEasyAnimation q;
		if(cutinData.TryGetValue(insId, out q))
		{
			time = q.Play(()=>{
				if(cb != null)
				{
					cb();
				}
				
				IsSkillCutin = false;
			});
		}
		
		return time;
	}
	
	public CutinEasyAnimation GetHierarchyCutin(QUEST_CUTIN_ID id)
	{
		CutinEasyAnimation g;
		cutinDictionary.TryGetValue((int)id, out g);
		return g;
	}
}
