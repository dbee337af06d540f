/*
 * Turns the character_list array inside api_return into a list of UserCharacter records and stores
 * it in the user data under CHARACTER_LIST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;
using UnityEngine;

public class CharacterListResponseParam : ResponseUnpack
{

	public CharacterListResponseParam()
	{
	}

	public override void Unpack(string json)
	{
		// m_Data is cast to a string-keyed dictionary right after this call, so the call has to
		// come first; any other shape makes that cast throw.
		base.Unpack(json);

        Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
        IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

        // キャラクター解析

        IList charaList = MasterData.Utility.GetChildAsList(retDataDict, "character_list");

        Type charaType = Utility.StringToType("ApiData.UserCharacter");
        Type CharaListType = MasterData.Utility.CreateGenericType(typeof(List<>), charaType);

        List<UserCharacter> characterList = (List<UserCharacter>)MasterTableUtil.ParseFromObject(charaList, CharaListType);

		UserDataManager.instance.UpdateUserData(UserDataType.CHARACTER_LIST, characterList);
	}
}
