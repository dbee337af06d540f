/*
 * Turns the character_piece array inside api_return into a list of CharacterPiece records and
 * stores it in the API data manager, not the user data, under CHARACTER_PIECE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class CharacterPieceResponseParam : ResponseUnpack
{

	public CharacterPieceResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");

        IList pieceList = MasterData.Utility.GetChildAsList(retDataDict, "character_piece");

		Type tableType = Utility.StringToType("ApiData.CharacterPiece");
		Type genericListType = MasterData.Utility.CreateGenericType(typeof(List<>), tableType);

		// The result goes straight to the manager, so a null from ParseFromObject is stored as it
		// is.
		List<CharacterPiece> characterPieceList = (List<CharacterPiece>)MasterTableUtil.ParseFromObject (pieceList, genericListType);
		ApiDataManager.instance.UpdateApiData (ApiDataEnum.CHARACTER_PIECE, characterPieceList);

	}
}
