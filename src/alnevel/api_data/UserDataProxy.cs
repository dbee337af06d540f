/*
 * Gives typed access to a dictionary of user data keyed by UserDataType. The constructor takes the
 * dictionary and keeps the reference, so writes through the setters here and through any other
 * holder of that dictionary are visible to both. Most properties read their entry through Get,
 * which casts it or yields the type's default. The party properties chain from UserInfoData and
 * UserPartyCharas to reach the deck in use. The plain auto-properties, such as the puzzle ones,
 * live only on this object and never touch the dictionary.
 */
using System;
using System.Collections.Generic;
using ApiData;

/// <summary>
/// UserDataManager のユーザーデータを型付きで参照する
/// </summary>
public class UserDataProxy
{
	/// <summary>
	/// Shared with whoever built this proxy; the setters below write straight into it, adding the
	/// key if it is absent and overwriting it otherwise.
	/// </summary>
	private Dictionary<UserDataType, object> m_UserDataDict;

	public UserDataProxy(Dictionary<UserDataType, object> userDataDict)
	{
		m_UserDataDict = userDataDict;
	}

	/// <summary>
	/// A present, non-null entry is cast directly, so an entry of another type throws
	/// InvalidCastException. A missing or null entry gives default(T), for example 0 for
	/// UserMessageCount and null for the list properties.
	/// </summary>
	private T Get<T>(UserDataType type)
	{
		object data;
		if (m_UserDataDict.TryGetValue(type, out data) && data != null)
		{
			return (T)data;
		}
		return default(T);
	}

	#region ユーザー
	public UserInfo UserInfoData { get { return Get<UserInfo>(UserDataType.INFO); } }
	public UserNews NewsData { get { return Get<UserNews>(UserDataType.NEWS); } }
	/// <summary>
	/// Unboxed as int, so the entry must hold a boxed int exactly; the counts under the friend
	/// region go through Convert.ToInt32 instead and accept other numeric types.
	/// </summary>
	public int UserMessageCount { get { return Get<int>(UserDataType.USER_MESSAGE); } }
	public SceneTutorialState SceneTutorialState
	{
		get { return Get<SceneTutorialState>(UserDataType.SCENE_TUTORIAL_STATE); }
		set { m_UserDataDict[UserDataType.SCENE_TUTORIAL_STATE] = value; }
	}
	/// <summary>
	/// This auto-property and the others down to AssetCacheSizeLimit are stored on this proxy
	/// alone, not in the dictionary.
	/// </summary>
	public int TutorialSetp { get; set; }
	public int TutorialSubStep { get; set; }
	public string DateTimeFromServer { get; set; }
	public int SeasonDecoration { get; set; }
	public int AssetCacheSizeLimit { get; set; }
	#endregion

	#region キャラクター
	public List<UserCharacter> UserCharacters { get { return Get<List<UserCharacter>>(UserDataType.CHARACTER_LIST); } }
	public List<UserCharacterSet> UserPartyCharas { get { return Get<List<UserCharacterSet>>(UserDataType.CHARACTER_SET); } }
	/// <summary> 最後に使用したデッキ </summary>
	public int LastDeckId { get { return UserInfoData.last_deck; } }
	/// <summary> 現在のパーティー（最後に使用したデッキ） </summary>
	public UserCharacterSet UserPartyChara { get { return UserPartyCharas.Find(e => e.type == LastDeckId); } }
	/// <summary>
	/// This and the three getters below read UserPartyChara, which searches UserPartyCharas for the
	/// set whose type equals UserInfoData.last_deck. They need the INFO and CHARACTER_SET entries
	/// to be present and a matching set to exist in order to return a value.
	/// </summary>
	public int FrontChara { get { return UserPartyChara.front_chara_id; } }
	public int SupportChara { get { return UserPartyChara.support_chara_id; } }
	public int BottomChara { get { return UserPartyChara.bottom_chara_id; } }
	public int TopChara { get { return UserPartyChara.top_chara_id; } }
	public CharacterMakePiece CharacterMakePiece { get { return Get<CharacterMakePiece>(UserDataType.CHARACTER_MAKE_PIECE); } }
	#endregion

	#region アイテム
	public List<ItemList> UserItem
	{
		get { return Get<List<ItemList>>(UserDataType.ITEM_LIST); }
		// Replaces the whole ITEM_LIST entry. ItemNode calls Find on this list, so the list must
		// be non-null whenever an item row is built.
		set { m_UserDataDict[UserDataType.ITEM_LIST] = value; }
	}
	public ResultUseExpItem DataResultUseExpItem { get { return Get<ResultUseExpItem>(UserDataType.USE_EXP_ITEM); } }
	#endregion

	#region ガシャ
	public List<GachaList> ListGacha { get { return Get<List<GachaList>>(UserDataType.GASHA_LIST); } }
	public List<GachaResult> ListGachaResult
	{
		get { return Get<List<GachaResult>>(UserDataType.GASHA_RESULT); }
		// Replaces the whole GASHA_RESULT entry in the shared dictionary.
		set { m_UserDataDict[UserDataType.GASHA_RESULT] = value; }
	}
	public List<GachaGift> ListGachaGift { get { return Get<List<GachaGift>>(UserDataType.GASHA_GIFT); } }
	public List<GachaHistory> ListGachaHistory { get { return Get<List<GachaHistory>>(UserDataType.GASHA_HISTORY); } }
	public List<GashaTicketList> UserGashaTicketList { get { return Get<List<GashaTicketList>>(UserDataType.GASHA_TICKET_LIST); } }
	#endregion

	#region ショップ・決済
	public List<PaymentListDiamond> ListPaymentDiamond { get { return Get<List<PaymentListDiamond>>(UserDataType.PAYMENT_LIST_DIAMOND); } }
	public List<PaymentHistory> ListPaymentHistory { get { return Get<List<PaymentHistory>>(UserDataType.PAYMENT_HISTORY); } }
	public List<PaymentListCoin> ListPaymentCoin { get { return Get<List<PaymentListCoin>>(UserDataType.PAYMENT_LIST_COIN); } }
	public List<PaymentListHeart> ListPaymentHeart { get { return Get<List<PaymentListHeart>>(UserDataType.PAYMENT_LIST_HEART); } }
	public List<ShopList> ShopList { get { return Get<List<ShopList>>(UserDataType.SHOP_LIST); } }
	public bool ShopBuy { get; set; }
	#endregion

	#region フレンド
	public List<FriendSearchResult> FriendSearchResult { get { return Get<List<FriendSearchResult>>(UserDataType.FRIEND_SEARCH_RESULT); } }
	/// <summary>
	/// Read as object and passed to Convert.ToInt32, so a boxed long, int or double is accepted;
	/// for example, a stored 12L gives 12. A missing entry gives null, which Convert.ToInt32 turns
	/// into 0.
	/// </summary>
	public int FriendSearchResultCount { get { return Convert.ToInt32(Get<object>(UserDataType.FRIEND_SEARCH_RESULT_COUNT)); } }
	public List<FriendSearchResult> FollowersList { get { return Get<List<FriendSearchResult>>(UserDataType.FOLLOWERS_LIST); } }
	/// <summary>
	/// Returns the same list as FollowersList under a second name.
	/// </summary>
	public List<FriendSearchResult> ListFollower { get { return FollowersList; } }
	public int FollowerCount { get { return Convert.ToInt32(Get<object>(UserDataType.FOLLOWER_COUNT)); } }
	#endregion

	#region ランキング
	public RankingFriend MyHighScoreRanking { get { return Get<RankingFriend>(UserDataType.RANKING_HIGHSCORE_MY); } }
	#endregion

	#region 師弟
	public List<TrainingRelationList> MasterAndRookieList { get { return Get<List<TrainingRelationList>>(UserDataType.TRAINING_RELATION_LIST); } }
	public List<TrainingRelationList> TrainingRequestList { get { return Get<List<TrainingRelationList>>(UserDataType.TRAINING_REQUEST_LIST); } }
	public List<TrainingAchivement> TrainingAchivementList { get { return Get<List<TrainingAchivement>>(UserDataType.TRAINING_ACHIVEMENT); } }
	public List<TrainingReward> TrainingRewardList { get { return Get<List<TrainingReward>>(UserDataType.TRAINING_REWARD); } }
	public bool TrainingNotice { get; set; }
	#endregion

	#region クエスト
	public List<QuestTicketList> QuestTicketList { get { return Get<List<QuestTicketList>>(UserDataType.QUEST_TICKET_LIST); } }
	public List<StageOpenList> StageClearList { get { return Get<List<StageOpenList>>(UserDataType.STAGE_OPEN_LIST); } }
	public List<AdventInfo> AdventInfoList { get { return Get<List<AdventInfo>>(UserDataType.ADVENT_INFO); } }
	#endregion

	#region パズル
	/// <summary>
	/// The puzzle state from here down is held only in auto-properties on this object. It is
	/// neither stored in nor read from the dictionary, so a new proxy over the same dictionary
	/// starts with all of these unset.
	/// </summary>
	public bool IsRestorationData { get; set; }
	public PuzzleLoad PuzzleLoad { get; set; }
	public PuzzleStart PuzzleStart { get; set; }
	public PuzzleFinish PuzzleFinish { get; set; }
	public PuzzleSaveData puzzleStartData { get; set; }
	public QuestLog QuestLog { get; set; }
	public PuzzleLog PuzzleLog { get; set; }
	public PuzzleCharacter PuzzleCharacter { get; set; }
	public PuzzleUser PuzzleUser { get; set; }
	public List<EnemyData> Enemies { get; set; }
	public int CalculateTargetScore { get; set; }
	public PuzzleChestReward PuzzleEventReward { get; set; }
	public PuzzleResultData ResultData { get; set; }
	#endregion
}
