/*
 * Shows one intimidation rule for an enemy list, with a label for each skill in that rule's list.
 * Init reads "EnemyList" and "Type" from the popup data, and SetupUI fills in the rule text and
 * builds the labels. Skills held by the three party characters get a red outline. OnOK sets
 * "OnIntimidation" to true before hiding, so it is false unless OK was pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class PopupIntimidation : UIPopup 
{
	[SerializeField] Text[]			m_IntimidationRules;
	[SerializeField] GameObject		m_SkillNameLabelPrefab;
	[SerializeField] Transform		m_Content;

	ApiData.EnemyList				m_EnemyList;
	List<int>						charaSkillIds;
	
	IntimidationType				m_Type;
	

	protected override void BeforeInit ()
	{
		base.BeforeInit ();
		// Hides every rule text so that only the one picked by the type becomes visible in
		// SetupUI.
		foreach( var rule in m_IntimidationRules ) rule.gameObject.SetActive(false);
	}
	
	public override void Init( Dictionary<string, object> _Data, Action<object> _CallBackOnDone )
	{
		base.Init( _Data, _CallBackOnDone );

		m_Data[ "OnIntimidation" ] = false;
		
		if( m_Data != null && m_Data.ContainsKey( "EnemyList" ) ) {
			m_EnemyList = (ApiData.EnemyList)m_Data[ "EnemyList" ];
		} else {
			Hide();
		}
		
		if( m_Data != null && m_Data.ContainsKey( "Type" ) ) {
			m_Type = (IntimidationType)m_Data[ "Type" ];
		} else {
			Hide();
		}


		SetupUI();
	}
	
	public void OnOK()
	{
		m_Data[ "OnIntimidation" ] = true;
		Hide();
	}
	
	void SetupUI()
	{
		// The rule text is a format string; types other than CHARGE_UP get an empty value.
		m_IntimidationRules[(int)m_Type].text = string.Format(m_IntimidationRules[(int)m_Type].text, IntimidationValue());
		m_IntimidationRules[(int)m_Type].gameObject.SetActive(true);
		
		charaSkillIds = new List<int>();
		charaSkillIds.Add(GetSkillId(StaticMonoBehaviour<UserDataManager>.instance.Proxy.FrontChara));
		charaSkillIds.Add(GetSkillId(StaticMonoBehaviour<UserDataManager>.instance.Proxy.BottomChara));
		charaSkillIds.Add(GetSkillId(StaticMonoBehaviour<UserDataManager>.instance.Proxy.TopChara));
		
		List<int> skillsToShow;
		if( m_Type == IntimidationType.CHARGE_UP ) {
			skillsToShow = m_EnemyList.chargeup_list;
		} else {
			skillsToShow = m_EnemyList.timeloss_list;
		}
		
		// Puts the party's matching skills first: if the list is [5,7,9] and the party holds
		// [9,0,0], both is [9] and combined is [9,5,7].
		var both = skillsToShow.Intersect( charaSkillIds ).ToList();
		if( both.Count > 0 ) {
			var combined = both.Union( skillsToShow ).Distinct().ToList();

			LoadSkillNamesBySkillIdList( combined );
		} else {
			LoadSkillNamesBySkillIdList( skillsToShow );
		}
		both.Clear();
		both = null;
		// Clearing must come after the label loading, which reads this list to pick highlighted
		// skills.
		charaSkillIds.Clear();
		charaSkillIds = null;
	}
	
	string IntimidationValue()
	{
		var result = string.Empty;
		switch(m_Type)
		{
			case IntimidationType.CHARGE_UP:
				result = m_EnemyList.chargeup_value.ToString();
				break;
		}
		
		return result;
	}
	
	void LoadSkillNamesBySkillIdList( List<int> ids )
	{
		if( ids == null ) {
			return;
		}
		
		foreach( var id in ids ) {
			var instance = ResourceManager.ClonePrefabAsChild( m_SkillNameLabelPrefab, m_Content );
			instance.GetComponent<Text>().text = StaticMonoBehaviour<MasterDataManager>.instance.GetSkillMasterByID( id ).name;
			
			if( charaSkillIds.Contains(id) ) {
				instance.GetComponent<Outline>().effectColor = Color.red;
			}

			instance.SetActive( true );
		}
	}

	int GetSkillId( int charaMasterId )
	{
		// An id of zero or below means no character, which gives skill id 0.
		if( charaMasterId <= 0 ) {
			return 0;
		}

		var charaData = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById( charaMasterId );

		return charaData.skill_id;
	}
}
