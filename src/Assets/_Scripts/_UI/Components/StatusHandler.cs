/*
 * Keeps at most one cloned copy of each tagged status display (diamond, coin, heart) under the UI
 * root, with a count per status. Each CloneStatus call raises the count but clones only the first
 * time. Each RemoveStatus call lowers the count and destroys the clone only at zero. STATUS.ALL
 * stands for every value declared before ALL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StatusHandler : StaticMonoBehaviour<StatusHandler> {


	private const string ROOT_TAG="UIRoot";
	Dictionary<STATUS, GameObject> m_StatusGOHolder = new Dictionary<STATUS, GameObject>();

	Dictionary<STATUS, int> openFlag = new Dictionary<STATUS, int>();

	public bool IsExists(STATUS status)
	{
		return m_StatusGOHolder.ContainsKey(status);
	}

	public void CloneStatus(STATUS status, int newValue = -1)
	{
		if(status == STATUS.ALL)
		{
			foreach (STATUS s in Enum.GetValues (typeof(STATUS))) {
				// The loop stops at ALL, so every real status must be declared before it in the
				// enum.
				if(s == STATUS.ALL) break;
				CloneStatusInternal(s, newValue);
			}
		}
		else
		{
			CloneStatusInternal(status, newValue);
		}
	}

	void CloneStatusInternal(STATUS status, int newValue = -1)
	{
		if(status == STATUS.ALL)
			return;
		
		// The count rises even when a clone already exists, so each clone request needs its own
		// remove.
		AddOpenFlag(status);
		if(IsExists(status))
			return;
		
		// The source object is found by a tag equal to the enum name, such as Diamond.
		GameObject source = GameObject.FindGameObjectWithTag(status.ToString());
		GameObject root = GameObject.FindGameObjectWithTag(ROOT_TAG);
		GameObject clone = ResourceManager.ClonePrefab(source);
		clone.AddComponent<StatusUpdater>().SetStatus(status, newValue);
		
		GameObject container = new GameObject("Container");
		
		UIUtil.AddChildNoDeltaReset(container, clone, false);
		
		UIUtil.AddChild(root, container, 0, 430, 0);
		UIUtil.Foremost(container);
		// Only direct children of the container, which is just the clone, have their EffectButton
		// disabled.
		HaltButton(container);
		
		m_StatusGOHolder[status] = container;
	}

	public void UpdateStatus(STATUS status)
	{
		if (status != STATUS.ALL) {
			UpdateStatusInternal(status);
		}
		else
		{
			foreach (STATUS s in Enum.GetValues (typeof(STATUS))) {
				if(s == STATUS.ALL) break;
				UpdateStatusInternal(s);
			}
		}
	}

	void UpdateStatusInternal(STATUS status)
	{
        if (m_StatusGOHolder.ContainsKey (status)) {
			m_StatusGOHolder [status].GetComponentInChildren<StatusUpdater> () .UpdateStatus ();
		}
	}

	public void RemoveStatus(STATUS status)
	{
		if(status == STATUS.ALL)
		{
			foreach (STATUS s in Enum.GetValues (typeof(STATUS))) {
				if(s == STATUS.ALL) break;
				RemoveStatusInternal(s);
			}
		}
		else
		{
			RemoveStatusInternal(status);
		}
	}

	void RemoveStatusInternal(STATUS status)
	{
		if(IsCanClose(status) == false)
			return;
		
		if (m_StatusGOHolder.ContainsKey (status))
		{
			GameObject.Destroy (m_StatusGOHolder [status]);
			m_StatusGOHolder.Remove (status);
		}
	}
	
	void HaltButton(GameObject go)
	{
		if (go == null)
			return;
		
		foreach (Transform child in go.transform)
		{
			if (child.GetComponent<EffectButton>() != null)
				child.GetComponent<EffectButton>().SetButtonActive(false);
		}
	}

	void AddOpenFlag(STATUS status)
	{
		if(!openFlag.ContainsKey(status))
		{
			openFlag[status] = 1;
		}
		else
		{
			openFlag[status]++;
		}
	}
	
	/// <summary>
	/// Example: two clones set the count to 2, the first remove drops it to 1 and keeps the
	/// display, and the second reaches 0 and destroys it. Removing a status that was never cloned
	/// records 0 and allows the close.
	/// </summary>
	bool IsCanClose(STATUS status)
	{
		if(!openFlag.ContainsKey(status))
		{
			openFlag[status] = 0;
		}
		else
		{
			openFlag[status]--;
		}
		
		if(openFlag[status] < 0) openFlag[status] = 0;
		
		if(openFlag[status] > 0)
			return false;
		
		return true;
	}


	#region STATUS
	public enum STATUS
	{
		Diamond,
		Coin,
		Heart,
		ALL
	}

	#endregion
}
