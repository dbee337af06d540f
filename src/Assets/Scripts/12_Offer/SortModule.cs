/*
 * Filters a user's characters of one type by rarity, element and character flags kept in three
 * string dictionaries between calls. SetupSort opens the sort popup with the current flags, stores
 * the dictionaries it returns, then calls Sort, which turns each dictionary into an index list and
 * passes the characters that match none of them to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using ApiData;

public class SortModule
{
	/// <summary>
	/// Keys are the indices "0", "1" and so on as strings; the value "0" marks that index as
	/// filtered out.
	/// </summary>
	private Dictionary<string, string> sortRare = new Dictionary<string, string>();
	private Dictionary<string, string> sortElement = new Dictionary<string, string>();
	private Dictionary<string, string> sortCharacter = new Dictionary<string, string>();

	//=============================
	// public

	public void SetupSort(System.Action<List<ApiData.UserCharacter>> callback, CharacterType editingType)
	{
		// 並び替えUIを表示
		var data = new Dictionary<string, object>();
		data["rare"] = sortRare;
		data["element"] = sortElement;
		data["character"] = sortCharacter;

		// message post
		UIManager.ShowPopup( "PopupSort", data, ( obj )=>
        {
			var temp = (Dictionary<string, object>)obj;
			sortRare = (Dictionary<string, string>)temp["rare"];
			sortElement = (Dictionary<string, string>)temp["element"];
			sortCharacter = (Dictionary<string, string>)temp["character"];

            Debug.LogError("HERE");
			// 並び替え
			Sort(editingType, callback);
		});
	}

	public void Sort(CharacterType editingType, System.Action<List<ApiData.UserCharacter>> onSortDone)
	{
		// 初期化
		// 並び替え用リストをコンバート
		List<int> sortListRare = ConvertToSortList(sortRare);
		List<int> sortListElement = ConvertToSortList(sortElement);
		List<int> sortListCharacter = ConvertToSortList(sortCharacter);

		// キャラタイプの種別で使用するリスト選択
		List<UserCharacter> assignUserCharacters = StaticMonoBehaviour<UserDataManager>.instance.GetUserCharacterListByType((int)editingType);

		// ユーザーキャラクター一覧取集
		List<UserCharacter> userCharacters = new List<UserCharacter>();
		for (var i = 0; i < assignUserCharacters.Count; i++)
		{
			var assignUserCharcter = assignUserCharacters[i];
			var master = StaticMonoBehaviour<MasterDataManager>.instance.GetCharaById(assignUserCharcter.master_id);

			// レアリティかエレメントのソートリストに、キャラのものが含まれてたら次
			if (sortListRare.Contains(master.rarity) || sortListElement.Contains(master.attribute) || ContainsCharacterID(sortListCharacter, master.person_id))
			{
				continue;
			}

			userCharacters.Add(assignUserCharcter);
		}

		if (onSortDone != null)
		{
			onSortDone(userCharacters);
		}
	}

	// キャラ一覧ソートフラグ情報 から、ソートのとき使うIDのリストに変換する
	private List<int> ConvertToSortList(Dictionary<string, string> dic)
	{
		string SORT_FLAG = "0";

		var result = new List<int>();
		// Keys must run without gaps from "0" to Count-1, or the lookup throws. Example:
		// {"0":"0","1":"1","2":"0"} gives [0, 2].
		for (var i = 0; i < dic.Count; i++)
		{
			var value = dic[i.ToString()];
			if (value == SORT_FLAG) result.Add(i);
		}

		return result;
	}

	private bool ContainsCharacterID(List<int> sortList, int control_id)
	{
		// Index 0 stands for every person_id above 5: with 0 listed, id 7 is dropped, otherwise it
		// is kept; ids up to 5 are dropped only when listed.
		if (sortList.Contains(0))
		{
			if (control_id > 5) return true;
			return sortList.Contains(control_id);
		}
		else
		{
			if (control_id > 5) return false;
			return sortList.Contains(control_id);
		}
	}
}
