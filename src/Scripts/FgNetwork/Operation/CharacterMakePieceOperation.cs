/*
 * Parses the single character_make_piece object inside api_return into one CharacterMakePiece
 * record and stores it in the user data under CHARACTER_MAKE_PIECE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class CharacterMakePieceResponseParam : ResponseUnpack
{

	public CharacterMakePieceResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

		IDictionary charaData = MasterData.Utility.GetChildAsDict(retDataDict, "character_make_piece");

		Type tableType = Utility.StringToType("ApiData.CharacterMakePiece");
		// The target type here is the record type itself rather than a List<>, because the payload
		// is read as a dictionary, not an array.
		CharacterMakePiece characterMakePiece = (CharacterMakePiece)MasterTableUtil.ParseFromObject (charaData, tableType);

		UserDataManager.instance.UpdateUserData (UserDataType.CHARACTER_MAKE_PIECE, characterMakePiece);
	}
}
