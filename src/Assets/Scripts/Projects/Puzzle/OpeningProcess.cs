/*
 * Builds the opening cut-in shown before a puzzle battle. Setup reads the enemies, the front
 * character and the target score from the user data proxy, fills or hides the party thumbnails,
 * then builds a handler name from the style and invokes it. Each handler spawns enemy avatars at
 * that style's spawn points, and SetupCommon then places the player, fills or hides the target
 * score, enables the matching cut-in and shows the party icons after a delay. Loaded avatars are
 * tracked so that OnDestroy can destroy them together with the cut-ins and icons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class OpeningProcess : MonoBehaviour {

	/// <summary>
	/// Setup calls a method named "On" plus the converted member name, so each member needs a
	/// matching handler such as OnTwoEnemy.
	/// </summary>
	public enum STYLE
	{
		ONE_ENEMY,
		TWO_ENEMY,
		THREE_ENEMY,
	}

	/// <summary>
	/// Filled by AddFrontChara, and emptied and destroyed in OnDestroy.
	/// </summary>
	List<GameObject> m_LoadedGO = new List<GameObject>();

	[SerializeField]
	GameObject[] m_Cutins;
	[SerializeField]
	GameObject m_OneEnemySpawnPoint;
	[SerializeField]
	GameObject[] m_TwoEnemySpawnPoints;
	[SerializeField]
	GameObject[] m_ThreeEnemySpawnPoints;
	[SerializeField]
	GameObject[] m_PlayerSpawnPoints;
	[SerializeField]
	NumberManager[] m_TargetScores;
	[SerializeField]
	GameObject m_PartyIcons;
	[SerializeField]
	Image m_BottomChara;
	[SerializeField]
	Image m_TopChara;

	List<ApiData.EnemyData> m_Enemies;
	int m_FrontChara;
	int m_TargetScore;

	public void Setup(STYLE style)
	{
		m_Enemies = UserDataManager.instance.Proxy.Enemies;
		m_FrontChara = UserDataManager.instance.Proxy.PuzzleCharacter.front.id;
		m_TargetScore = UserDataManager.instance.Proxy.CalculateTargetScore;
		PartyChara();
		string s = style.ToString();
		s = MasterData.Utility.StartCapital(s);
		s = MasterData.Utility.ToPascalCase(s);
		s = string.Format("On{0}", s);
		// The handler is looked up by name, so if no method matches, nothing is spawned.
		Invoke(s, 0f);
	}

	public void Hide()
	{
		foreach (var go in m_Cutins)
		{
			go.SetActive(false);
		}
		m_PartyIcons.SetActive(false);
	}

	void OnDestroy()
	{
		foreach (var go in m_LoadedGO)
		{
			if (go != null)
			{
				// Passing true also allows destroying objects that are assets.
				DestroyImmediate(go, true);
			}
		}
		m_LoadedGO.Clear();
		m_LoadedGO = null;
		foreach (var go in m_Cutins)
		{
			if (go != null)
			{
				DestroyImmediate(go, true);
			}
		}
		m_Cutins = null;
		m_OneEnemySpawnPoint = null;
		m_TwoEnemySpawnPoints = null;
		m_ThreeEnemySpawnPoints = null;
		m_PlayerSpawnPoints = null;
		if (m_PartyIcons != null)
		{
			DestroyImmediate(m_PartyIcons, true);
		}
	}

	void PartyChara()
	{
		if (UserDataManager.instance.Proxy.PuzzleCharacter.bottom != null)
		{
			ApiData.Front bottom = UserDataManager.instance.Proxy.PuzzleCharacter.bottom;
			ApiData.UserCharacter chara = UserDataManager.instance.GetUserCharacterByMasterId(bottom.id);
			// A missing user character counts as not evolved.
			bool bEvolve = chara == null ? false : chara.evolve > 0;
			ResourceManager.instance.SetupThumbnailByIdAndSetActive(bottom.id, bEvolve, m_BottomChara);
		}
		else
		{
			// With no bottom character, its icon slot is hidden instead of filled.
			GameObject go = Helper.FindChild(m_PartyIcons, "Bottom");
			if (go != null)
			{
				go.SetActive(false);
			}
		}

		if (UserDataManager.instance.Proxy.PuzzleCharacter.top != null)
		{
			ApiData.Front top = UserDataManager.instance.Proxy.PuzzleCharacter.top;
			ApiData.UserCharacter chara = UserDataManager.instance.GetUserCharacterByMasterId(top.id);
			bool bEvolve = chara == null ? false : chara.evolve > 0;
			ResourceManager.instance.SetupThumbnailByIdAndSetActive(top.id, bEvolve, m_TopChara);
		}
		else
		{
			GameObject go = Helper.FindChild(m_PartyIcons, "Top");
			if (go != null)
			{
				go.SetActive(false);
			}
		}
	}

	void OnOneEnemy()
	{
		int index = 0;
		if (m_Enemies != null && m_Enemies[index] != null)
		{
			AddFrontChara(AvatarType.ENEMY, m_OneEnemySpawnPoint, index);
		}
		SetupCommon(index);
	}

	void OnTwoEnemy()
	{
		// Index 1 is both the last enemy slot and the player, score and cut-in slot: enemies go to
		// spawn points 0 and 1, and SetupCommon(1) uses slot 1.
		int index = 1;
		if (m_Enemies != null)
		{
			for (int i = 0; i <= index; i++)
			{
				// A null enemy leaves its spawn point empty, but the player and cut-in are still
				// set up.
				if (m_Enemies[i] != null)
				{
					AddFrontChara(AvatarType.ENEMY, m_TwoEnemySpawnPoints[i], i);
				}
			}
		}
		SetupCommon(index);
	}

	void OnThreeEnemy()
	{
		int index = 2;
		if (m_Enemies != null)
		{
			for (int i = 0; i <= index; i++)
			{
				if (m_Enemies[i] != null)
				{
					AddFrontChara(AvatarType.ENEMY, m_ThreeEnemySpawnPoints[i], i);
				}
			}
		}
		SetupCommon(index);
	}

	void SetupCommon(int index)
	{
		ApiData.UserCharacter chara = UserDataManager.instance.GetUserCharacterByMasterId(m_FrontChara);
		bool bEvolve = chara == null ? false : chara.evolve > 0;
		AddFrontChara(AvatarType.PLAYER, m_PlayerSpawnPoints[index], index, m_FrontChara, bEvolve);
		if (PuzzleDataManager.AdventData != null)
		{
			// Outside score mode, the target score is hidden by making its parent image
			// transparent and turning off the number.
			if (PuzzleDataManager.AdventData.type != (int)ADVENT_MODE.SCORE)
			{
				Color c = Color.white;
				c.a = 0f;
				m_TargetScores[index].transform.parent.GetComponent<Image>().color = c;
				m_TargetScores[index].gameObject.SetActive(false);
			}
			else
			{
				m_TargetScores[index].Value = m_TargetScore;
			}
		}
		else
		{
			m_TargetScores[index].Value = m_TargetScore;
		}
		m_Cutins[index].SetActive(true);
		// Party icons appear 0.3 seconds after the cut-in is enabled.
		AutoTimer.instance.AddDelay(0.3f, () =>
		{
			m_PartyIcons.SetActive(true);
		});
	}

	void AddFrontChara(AvatarType type, GameObject spawnPoint, int index, int idOverride = 0, bool evolveOverride = false)
	{
		ApiData.EnemyData enemy = m_Enemies != null ? m_Enemies[index] : null;
		int masterId = enemy != null ? enemy.chara_id : 0;
		bool bEvolve = enemy != null && enemy.evolution > 0;
		// A positive idOverride replaces the enemy's id and evolution. For example, SetupCommon
		// passes m_FrontChara and the user character's evolve flag, so the enemy entry read at
		// that index is ignored.
		if (idOverride > 0)
		{
			bEvolve = evolveOverride;
			masterId = idOverride;
		}
		GameObject avatar = CommonAvatarLoader.instance.LoadByMasterId(masterId, type, bEvolve, AVATAR_SIZE.SMALL, false);
		m_LoadedGO.Add(avatar);
		UIUtil.AddChild(spawnPoint, avatar);
		UIUtil.Normalize(avatar);
		// FieldCharacterBase can't handle anything other than large
		float largeScale = CommonAvatarLoader.instance.GetSize(AVATAR_SIZE.LARGE);
		avatar.transform.localScale = new Vector3(largeScale, largeScale, largeScale);
		// Freezes the avatar's animation once its view exists.
		StartCoroutine(HaltCharacterAnimation(avatar));
	}

	IEnumerator HaltCharacterAnimation(GameObject go)
	{
		// The view may not be present right after loading, so this checks once per frame until it
		// appears.
		while (go.GetComponentInChildren<CommonView>() == null)
		{
			yield return new WaitForEndOfFrame();
		}
		go.GetComponentInChildren<CommonView>().TimeScale = 0f;
	}
}
