/*
 * Applies a puzzle-continue response: it writes the new diamond balances onto the user info,
 * records the continue count on PuzzleDataManager, and then pushes the updated info back to
 * UserDataManager.
 */
using ApiData;
using MasterData;
using System.Collections.Generic;

/// <summary>
/// パズルコンティニュー
/// </summary>
public class PuzzleContinueResponseParam : ResponseUnpack
{
	public PuzzleContinueResponseParam()
		: base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		var root = (Dictionary<string, object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");
		var puzzle_continue = api_return.GetChildAsDict("puzzle_continue");
		// The balances arrive as long and are narrowed to int before being written.
		userInfo.diamond = (int)puzzle_continue.CastChildWith<long>("diamond");
		userInfo.free_diamond = (int)puzzle_continue.CastChildWith<long>("free_diamond");

		// Stored in a static field of PuzzleDataManager, so the count is visible outside this
		// response.
		PuzzleDataManager.ContinueTime = (int)puzzle_continue.CastChildWith<long>("continue_count");
		
		// Called after the fields are set, so the INFO update carries the new balances.
		StaticMonoBehaviour<UserDataManager>.instance.UpdateUserData(UserDataType.INFO, userInfo);
	}
}
