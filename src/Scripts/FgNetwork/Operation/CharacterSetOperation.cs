/*
 * Turns the character_set array inside api_return into a list of UserCharacterSet records and
 * stores it in the user data under CHARACTER_SET.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class CharacterSetResponseParam : ResponseUnpack
{

	public CharacterSetResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

      IList charaSetList = MasterData.Utility.GetChildAsList(retDataDict, "character_set");

		// android1.6だとjson取得ができないキャラクター編成対応で ifで制御
		if (charaSetList == null)
		{
			// When no list comes back, nothing is stored and the CHARACTER_SET entry keeps
			// whatever value it held before this response.
			return;
		}

      Type charaSetType = Utility.StringToType("ApiData.UserCharacterSet");
      Type charaSetListType = MasterData.Utility.CreateGenericType(typeof(List<>), charaSetType);
      List<UserCharacterSet> characterSetList = (List<UserCharacterSet>)MasterTableUtil.ParseFromObject(charaSetList, charaSetListType);

		UserDataManager.instance.UpdateUserData(UserDataType.CHARACTER_SET, characterSetList);
	}
}
