/*
 * Shows and hides cut-in GameObjects by CUTIN key, timing each one and running a caller's callback
 * when it ends. Awake builds lookup tables from the inspector array. Start waits for the avatar
 * players, then sizes a per-player skill cut-in array. Play activates the chosen object, plays a
 * jingle and schedules StopCutin after that cut-in's duration; StopCutin hides the object unless
 * it is listed as never hidden, then fires the callback. MOB is routed to the current player's
 * skill slot instead of the shared table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MasterData;

public class CutinProcess : MonoBehaviour {
	public enum CUTIN {
		SHUFFLE,
		TIMEUP,
		MOB,
		MOB_ULTIMA,
		BAD,
		GOOD,
		GREAT,
		EXCELLENT,
		SUCCESS,
	}

	[Serializable]
	public struct CutinObject
	{
		public CUTIN cutin;
		public GameObject gameObject;
		public float duration;
	}

	public CutinObject[] CutinObjects;
	/// <summary>
	/// Keyed by CUTIN; a key with no entry makes the lookups in Play and Stop throw.
	/// </summary>
	private Dictionary<CUTIN, GameObject> m_Cutins;
	/// <summary>
	/// Holds each cut-in's configured duration in seconds, read by Play as the delay before
	/// StopCutin.
	/// </summary>
	private Dictionary<CUTIN, float> m_CutinElapsedTime;
	private GameObject m_PlayedCutin = null;
	private CUTIN m_LastCutin;
	private Action m_Callback;

	private CutinObject[] m_SkillCutins;

	[SerializeField]
	private List<CUTIN> m_NoHideCutins;

	public GameObject m_CutinParent;

	void Awake () {
		m_CutinElapsedTime = new Dictionary<CUTIN, float>();
		m_Cutins = new Dictionary<CUTIN, GameObject>();

		foreach (CutinObject cutin in CutinObjects) {
			m_CutinElapsedTime[cutin.cutin] = cutin.duration;
			// Dictionary.Add throws if the same CUTIN appears twice in CutinObjects.
			m_Cutins.Add(cutin.cutin, cutin.gameObject);
		}
	}

	IEnumerator Start() {
		// AvatarManager生成待ち
		while (AvatarManager.instance.Players == null)
			yield return new WaitForSeconds(1.0f);

		SetupSkillCutins();
	}

	private void SetupSkillCutins() {
		int charaID = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.front.id;
		int number = AvatarManager.instance.Players.Count;

		// One slot per player, indexed by AvatarPosition value; a slot never filled keeps a null
		// gameObject, which Play treats as having no cut-in.
		m_SkillCutins = new CutinObject[number];

		AvatarPosition position;
		for (int i = 0; i < number; i++) {
			position = (AvatarPosition)i;
			switch (position) {
				case AvatarPosition.TOP:    charaID = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.top.id; break;
				case AvatarPosition.BOTTOM: charaID = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.bottom.id; break;
				case AvatarPosition.FRONT:
				default:                    charaID = StaticMonoBehaviour<UserDataManager>.instance.Proxy.PuzzleCharacter.front.id; break;
			}
			AddSkillCutin(i, charaID);
		}
	}

	private void AddSkillCutin(int index, int charaId) {
		CharacterMaster frontChara = null;
		if (frontChara == null)
			return;
		StaticMonoBehaviour<ResourceManager>.instance.LoadSkillCutin(frontChara.control_id, frontChara.rarity, 0, skillCutinObject => {
			this.m_CutinParent.AddChild(skillCutinObject);
			skillCutinObject.Normalize();

			int rarity = frontChara.rarity;
			CutinProcess.CutinObject obj = new CutinProcess.CutinObject();
			obj.cutin = CutinProcess.CUTIN.MOB;
			obj.gameObject = skillCutinObject;
			obj.duration = this.GetSkillTimeByRarity(rarity, m_CutinElapsedTime[CutinProcess.CUTIN.MOB]);
			skillCutinObject.SetActive(false);
			this.m_SkillCutins[index] = obj;
		});
	}

	/// <summary>
	/// Cutinの再生時間(レアリティに応じて差が出る長尺用)
	/// </summary>
	private float GetSkillTimeByRarity(int rarity, float time) {
		// ゆっくり再生の場合
		if (rarity == 2) {
			// For example, a base of 1.5 seconds becomes 3.0 for rarity 2; any other rarity keeps
			// the base time.
			time *= 2.0f;
		}

		return time;
	}

	/// <summary>
	/// Cutinを再生
	/// </summary>
	public float Play(CUTIN cutin, Action cb = null) {
		float time = 0.0f;
		if (cutin == CUTIN.MOB) {
			// Requires Start to have run SetupSkillCutins first, since the skill array is only
			// created there.
			int index = AvatarManager.instance.CurrentPlayer;
			if (this.m_SkillCutins[index].gameObject == null) {
				// With no object the callback runs at once and zero duration is reported.
				if (cb != null) cb();
				return 0.0f;
			}
			this.m_PlayedCutin = this.m_SkillCutins[index].gameObject;
			time = this.m_SkillCutins[index].duration;
		}
		else {
			if (m_Cutins[cutin] == null) {
				if (cb != null) cb();
				return 0.0f;
			}

			m_PlayedCutin = m_Cutins[cutin];
			time = m_CutinElapsedTime[cutin];
		}

		this.m_LastCutin = cutin;
		// Stored for StopCutin, which fires it when the scheduled stop runs.
		this.m_Callback = cb;
		this.m_PlayedCutin.SetActive(true);

		this.PlayJingleByCutin(cutin);
		// Unity's Invoke calls StopCutin by name after time seconds, so renaming that method
		// breaks this.
		this.Invoke("StopCutin", time);

		return time;
	}

	/// <summary>
	/// Cutinを停止
	/// </summary>
	public void Stop(CUTIN cutin) {
		// Only deactivates the object; it neither cancels a pending StopCutin nor runs the
		// callback.
		var cutinObj = m_Cutins[cutin];
		if (cutinObj == null) return;

		cutinObj.SetActive(false);
	}

	/// <summary>
	/// カットインに応じてジングルを再生
	/// </summary>
	private void PlayJingleByCutin(CUTIN cutin) {
		switch (cutin) {
			// Only the four rating cut-ins have a jingle; the rest play silently.
			case (CUTIN.BAD):       AudioManager.PlayEffect(AudioConstants.SE(SE.LOSE_JG), 1f, 128); break;
			case (CUTIN.GOOD):      AudioManager.PlayEffect(AudioConstants.SE(SE.GOOD_JG), 1f, 128); break;
			case (CUTIN.GREAT):     AudioManager.PlayEffect(AudioConstants.SE(SE.GREAT_JG), 1f, 128); break;
			case (CUTIN.EXCELLENT): AudioManager.PlayEffect(AudioConstants.SE(SE.EXCELLENT_JG), 1f, 128); break;
		}
	}

	/// <summary>
	/// Cutinを停止（非表示）
	/// </summary>
	private void StopCutin() {
		// Returns without running the callback when nothing is playing.
		if (this.m_PlayedCutin == null) return;

		if (this.IsHideable(m_LastCutin)) {
			this.m_PlayedCutin.SetActive(false);
		}

		// Cleared even when the object stays visible, so a repeated StopCutin does nothing.
		this.m_PlayedCutin = null;

		if(m_Callback != null) {
			this.m_Callback();
		}
	}

	private bool IsHideable(CUTIN cutin) {
		// With no list configured nothing counts as hideable, so every cut-in stays visible after
		// playing.
		if (m_NoHideCutins == null) return false;

		return !m_NoHideCutins.Contains(cutin);
	}
}
