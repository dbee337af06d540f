/*
 * Checks the friend scene, the home friend search and the training offer popup through GameRun.
 * User builds one user object as JSON. ServeFollowing and ServeFollowers replace the
 * followers_list and friend_list answers, and a test serves the list a refetch should return
 * before the click that triggers it. The tests reach private fields by name through Field and read
 * rows by their txtName label. Rows finds a tab's items inside its FriendEndlessList, and Handler,
 * OfferRow and NoData do the same for the offer popup's three lists, indexed 0, 1 and 2.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>Friends (job 21), training offers (job 22) and the friend search of the home screen (job 3), on the server
/// stand-in's default data unless a test serves its own (the user, level 5, is a rookie and may have 30 friends).</summary>
public class FriendTests
{
    /// <summary>
    /// Level, high score and front character level derive from id: User(2, …) has level 7, high
    /// score 2000 and front level 2. That level 7 is the value the detail popup test expects.
    /// </summary>
    static string User(int id, string crypted, string name, bool heart, bool follower, bool following)
    {
        return "{\"user_id\":" + id + ",\"crypted_user_id\":\"" + crypted + "\",\"name\":\"" + name + "\",\"level\":" + (id + 5)
            + ",\"high_score\":" + id * 1000 + ",\"front_chara_id\":1,\"front_chara_level\":" + id + ",\"evolution\":0,\"login_date\":\"2020-01-01 00:00:00\""
            + ",\"is_heart\":" + (heart ? "true" : "false") + ",\"follower\":" + (follower ? "true" : "false") + ",\"following\":" + (following ? "true" : "false") + "}";
    }

    /// <summary>
    /// The player's own row. Tests that list it expect it marked "you", and clicking it opens
    /// nothing.
    /// </summary>
    static readonly string Me = User(1, "A1B2C3D4", "プレイヤー", false, false, false);

    static void ServeFollowing(GameRun game, params string[] users)
    {
        // The count is always the number of users passed, so the following count label matches the
        // rows served.
        game.Serve("followers_list", "{\"api_return\":{\"count\":" + users.Length + ",\"friends\":[" + string.Join(",", users) + "]}}");
    }

    static void ServeFollowers(GameRun game, int count, params string[] users)
    {
        // The follower count is given separately from the rows, so a page can hold fewer rows than
        // the total; for example, 12 in all with 10 on the first page.
        game.Serve("friend_list", "{\"api_return\":{\"follower_count\":" + count + ",\"friends\":[" + string.Join(",", users) + "]}}");
    }

    /// <summary>Goes from the home screen to the friend scene and waits until both lists are fetched.</summary>
    static Friend OpenFriends(GameRun game)
    {
        game.Home();
        SceneDirector.instance.NextScene(Scenes.FRIEND);
        Assert.True(Shown<Friend>(30f));
        var friend = Find<Friend>();
        // The scene's private m_State is polled until it reads READY, for up to 30 seconds.
        Assert.True(Engine.RunUntil(() => SceneBase.SCENE_STATE.READY.Equals(Field(friend, "m_State")), 30f));
        game.Wait(1f);
        return friend;
    }

    static string Message() { return Text(Find<PopupCommon>(), "m_MessageLabel"); }

    /// <summary>Answers the open PopupCommon and waits until it is gone.</summary>
    static void Answer(string handler)
    {
        Click("PopupCommon." + handler);
        // The helper fails the test if the popup is still there after 10 seconds.
        Assert.True(Gone<PopupCommon>(10f));
    }

    static FriendEndlessList List(Friend friend, string list) { return (FriendEndlessList)Field(friend, list); }

    static FriendListItem[] Rows(Friend friend, string list)
    {
        // Cast throws if the endless list holds an item that is not a FriendListItem.
        return ((SEndlessList)Field(List(friend, list), "endlessList")).Items.Cast<FriendListItem>().ToArray();
    }

    static FriendListItem Row(Friend friend, string list, string name)
    {
        // Single makes a duplicated or missing name fail the test.
        return Rows(friend, list).Single(r => Text(r, "txtName") == name);
    }

    [Fact]
    public void TheFriendScreenListsFollowedFriendsAndFollowersOnTwoTabs()
    {
        using (var game = new GameRun())
        {
            ServeFollowing(game, Me, User(2, "E5F6G7H8", "フレンド", false, true, true));
            var friend = OpenFriends(game);

            // Two rows are served against a cap of 20. The follower count of 3 of 80 and the フォロワー
            // row come from the default friend_list.
            Assert.Equal("2/20", Text(friend, "_textCountFollowing"));
            Assert.Equal(new[] { "プレイヤー", "フレンド" }, Rows(friend, "_followingEndlessList").Select(r => Text(r, "txtName")));
            Assert.True(Active(Row(friend, "_followingEndlessList", "プレイヤー"), "you"));
            Assert.Equal("3/80", Text(friend, "_textCountFollower"));
            Assert.EndsWith("日前", Text(Row(friend, "_followingEndlessList", "フレンド"), "txtTime"));
            var follower = Row(friend, "_followerEndlessList", "フォロワー");
            Assert.True(Active(follower, "follower"));
            Assert.False(Active(follower, "followed"));
            // The followed mark shows on a follower row whose user is already followed.
            Assert.True(Active(Row(friend, "_followerEndlessList", "フレンド"), "followed"));
            Assert.True(Active(friend, "_panelFollower"));
            Assert.False(Active(friend, "_panelFollowing"));

            Click("Friend.OnButtonClickFollowing");
            Assert.True(Active(friend, "_panelFollowing"));
            Assert.False(Active(friend, "_panelFollower"));
            Click("Friend.OnButtonClickFollower");
            Assert.True(Active(friend, "_panelFollower"));
        }
    }

    [Fact]
    public void ScrollingToTheEndOfTheFollowersFetchesTheNextPageUntilAllAreThere()
    {
        using (var game = new GameRun())
        {
            ServeFollowers(game, 12, Enumerable.Range(10, 10).Select(i => User(i, "U" + i, "ユーザー" + i, false, true, false)).ToArray());
            var friend = OpenFriends(game);
            var followers = List(friend, "_followerEndlessList");
            Assert.Equal(10, followers.DataCount);
            // 10 rows of 12 are loaded, so the list has not fetched everything yet.
            Assert.False(followers.IsAlreadyGetAllData);

            ServeFollowers(game, 12, User(20, "U20", "ユーザー20", false, true, false), User(21, "U21", "ユーザー21", false, true, false));
            // Reaching the end starts loading the next page at once; the two users served just
            // before make the total 12.
            Click("Friend.OnOverListEnd");
            Assert.True(followers.IsInLoading);
            Assert.True(Engine.RunUntil(() => !followers.IsInLoading, 10f));
            Assert.Equal(12, followers.DataCount);
            Assert.True(followers.IsAlreadyGetAllData);

            // Once all data is loaded, reaching the end again starts no load and the count stays
            // at 12.
            Click("Friend.OnOverListEnd");
            Assert.False(followers.IsInLoading);
            game.Wait(2f);
            Assert.Equal(12, followers.DataCount);
        }
    }

    [Fact]
    public void StaminaGoesToOneFriendAndThenToAllFriends()
    {
        using (var game = new GameRun())
        {
            ServeFollowing(game, Me, User(2, "E5F6G7H8", "フレンド", true, true, true), User(3, "I9J0K1L2", "ミサキ", true, true, true));
            var friend = OpenFriends(game);
            var sendAll = (EffectButton)Field(friend, "_buttonSendHeartAll");
            // With either friend's heart still true, the send-all button is active.
            Assert.True((bool)Field(sendAll, "m_IsActive"));

            Row(friend, "_followingEndlessList", "フレンド").OnClick_Heart();
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("スタミナを送りました", Message());
            // Served before the popup is answered, so the refetch after OK shows フレンド's heart as
            // gone while ミサキ's remains.
            ServeFollowing(game, Me, User(2, "E5F6G7H8", "フレンド", false, true, true), User(3, "I9J0K1L2", "ミサキ", true, true, true));
            Answer("OnOK");
            game.Wait(2f);
            Assert.False(Active(Row(friend, "_followingEndlessList", "フレンド"), "heart"));
            Assert.True(Active(Row(friend, "_followingEndlessList", "ミサキ"), "heart"));
            Assert.True((bool)Field(sendAll, "m_IsActive"));

            Click("Friend.OnSendHeartToAllFriends");
            // The heart on ミサキ's row clears as soon as send-all runs, before the popup is
            // answered.
            Assert.False(Active(Row(friend, "_followingEndlessList", "ミサキ"), "heart"));
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("フレンド全員に\nスタミナを送りました", Message());
            Answer("OnOK");
            // With no heart left to send, the send-all button goes inactive.
            Assert.False((bool)Field(sendAll, "m_IsActive"));
        }
    }

    [Fact]
    public void FollowingAFollowerAsksFirstAndThenRefetchesBothLists()
    {
        using (var game = new GameRun())
        {
            var friend = OpenFriends(game);

            // An already followed follower opens no confirmation.
            Row(friend, "_followerEndlessList", "フレンド").OnClickItem();
            game.Wait(1f);
            Assert.Null(Find<PopupFriendSearchedConfirm>());

            Row(friend, "_followerEndlessList", "フォロワー").OnClickItem();
            Assert.True(Shown<PopupFriendSearchedConfirm>());
            Assert.Equal("フォロワー", Text(Find<PopupFriendSearchedConfirm>(), "m_NameFriend"));
            // Both lists are served before YES, so the refetch that follows shows 2 following and
            // 2 followers.
            ServeFollowing(game, User(2, "E5F6G7H8", "フレンド", false, true, true), User(3, "I9J0K1L2", "フォロワー", false, true, true));
            ServeFollowers(game, 2, User(2, "E5F6G7H8", "フレンド", false, true, true), User(3, "I9J0K1L2", "フォロワー", false, true, true));
            Click("PopupFriendSearchedConfirm.OnYES");
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("フレンド登録が完了しました", Message());
            Answer("OnOK");
            game.Wait(3f);

            Assert.Equal("2/20", Text(friend, "_textCountFollowing"));
            Assert.Equal("2/80", Text(friend, "_textCountFollower"));
            Assert.True(Active(Row(friend, "_followerEndlessList", "フォロワー"), "followed"));
        }
    }

    [Fact]
    public void AFriendsDetailShowsTheFriendAndReleasesIt()
    {
        using (var game = new GameRun())
        {
            ServeFollowing(game, Me, User(2, "E5F6G7H8", "フレンド", false, true, true));
            var friend = OpenFriends(game);

            // The player's own row opens no detail popup.
            Row(friend, "_followingEndlessList", "プレイヤー").OnClickItem();
            game.Wait(1f);
            Assert.Null(Find<PopupFriendDetail>());

            Row(friend, "_followingEndlessList", "フレンド").OnClickItem();
            Assert.True(Shown<PopupFriendDetail>());
            var detail = Find<PopupFriendDetail>();
            Assert.Equal("フレンド", Text(detail, "m_NameFriend"));
            Assert.Equal("ID:E5F6G7H8", Text(detail, "m_Id"));
            // Level 7 is User's id + 5 for id 2.
            Assert.Equal("7", Text(detail, "_textLevel"));

            Click("PopupFriendDetail.OnRelease");
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("フレンドを削除してもよろしいですか？", Message());
            // Only the player remains in the answer served for the refetch after the release.
            ServeFollowing(game, Me);
            Answer("OnYES");
            Assert.True(Shown<PopupCommon>(10f));
            Assert.Null(Find<PopupFriendDetail>());
            Assert.Equal("フレンドの解除が完了しました", Message());
            game.Wait(2f);
            Assert.Equal("1/20", Text(friend, "_textCountFollowing"));
            Assert.Equal(new[] { "プレイヤー" }, Rows(friend, "_followingEndlessList").Select(r => Text(r, "txtName")));
        }
    }

    [Fact]
    public void TheHomeFriendSearchFindsUsersByNameAndSaysWhenNobodyMatches()
    {
        using (var game = new GameRun())
        {
            game.Home();
            Click("Main.OnClickButton 9");
            Assert.True(Shown<PopupFriendSearch>());
            Assert.Equal(30, ((NumberManager)Field(Find<PopupFriendSearch>(), "m_MaxFriend")).Value);

            // Searching with an empty field opens no result popup and keeps the search popup open.
            Click("PopupFriendSearch.OnSearch");
            game.Wait(1f);
            Assert.NotNull(Find<PopupFriendSearch>());
            Assert.Null(Find<PopupFriendSearchResult>());

            Input("PopupFriendSearch.m_IdField サーチ");
            Click("PopupFriendSearch.OnSearch");
            Assert.True(Shown<PopupFriendSearchResult>());
            game.Wait(2f);
            var result = Find<PopupFriendSearchResult>();
            Assert.Equal("フレンド検索結果", Text(result, "m_TextTitle"));
            // The result rows are children of m_ListContentResultSearch, and the one checked is
            // named "5".
            var row = ((GameObject)Field(result, "m_ListContentResultSearch")).transform.Find("5");
            Assert.Equal("サーチ", row.Find("name").GetComponent<Text>().text);
            Assert.Null(Find<PopupFriendSearch>());

            // An empty friend_search answer makes the result popup show its no-match text.
            game.Serve("friend_search", "{\"api_return\":{\"count\":0,\"friends\":[]}}");
            Click("PopupFriendSearchResult.OnClickReturn");
            Assert.True(Shown<PopupFriendSearch>());
            Assert.True(Gone<PopupFriendSearchResult>(10f));
            Input("PopupFriendSearch.m_IdField だれか");
            Click("PopupFriendSearch.OnSearch");
            Assert.True(Shown<PopupFriendSearchResult>());
            game.Wait(2f);
            Assert.Equal("検索内容に該当するユーザーが\n存在しません", Text(Find<PopupFriendSearchResult>(), "m_TextBody"));
        }
    }

    [Fact]
    public void ASearchedUserCannotBeAddedOnceTheFriendListIsFull()
    {
        using (var game = new GameRun())
        {
            var info = File.ReadAllText(Path.Combine(game.ServerData, "user_info.json"));
            // The cap drops to 1 by text replacement, which only works if the file holds exactly
            // "\"max_friend\": 30". With one cap and two friends served, the list counts as full.
            game.Serve("user_info", info.Replace("\"max_friend\": 30", "\"max_friend\": 1"));
            ServeFollowing(game, Me, User(2, "E5F6G7H8", "フレンド", false, true, true));
            var friend = OpenFriends(game);

            Click("Friend.OnFriendSearch");
            Assert.True(Shown<PopupFriendSearch>());
            Input("PopupFriendSearch.m_IdField サーチ");
            Click("PopupFriendSearch.OnSearch");
            Assert.True(Shown<PopupFriendSearchResult>());
            game.Wait(2f);
            Click("PopupFriendSearchResult.OnClickList 0");
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("フレンドがいっぱいです", Message());
            Assert.Null(Find<PopupFriendSearchedConfirm>());
        }
    }

    /// <summary>Opens the training offer popup as its button in the training screen does.</summary>
    static PopupTrainingOfferList OpenOffers(GameRun game)
    {
        game.Home();
        // The popup is opened directly by name, without the training screen.
        var popup = (PopupTrainingOfferList)UIManager.ShowPopup("PopupTrainingOfferList");
        game.Wait(2f);
        return popup;
    }

    static OfferListHandler Handler(PopupTrainingOfferList popup) { return (OfferListHandler)Field(popup, "m_Handler"); }

    static T OfferRow<T>(PopupTrainingOfferList popup, string content) where T : OfferListItemHandler
    {
        // SingleOrDefault gives null when the list has no row and throws when it has more than
        // one.
        return ((Transform)Field(Handler(popup), content)).GetComponentsInChildren<T>().SingleOrDefault();
    }

    /// <summary>
    /// The index matches SwitchList: 0 is the send list, 1 the sent list and 2 the received list.
    /// </summary>
    static GameObject NoData(PopupTrainingOfferList popup, int list) { return ((GameObject[])Field(Handler(popup), "m_NoDataDisplay"))[list]; }

    /// <summary>Presses an offer button, checks the confirmation and says yes; the row goes once the server has it.</summary>
    static void Offer(OfferListItemHandler row, string button, string confirmation)
    {
        Press(row, button);
        Assert.True(Shown<PopupCommon>());
        Assert.Equal(confirmation, Message());
        Answer("OnYES");
        // The row counts as handled once it is deactivated, which the test waits up to 10 seconds
        // for.
        Assert.True(Engine.RunUntil(() => !row.gameObject.activeSelf, 10f));
    }

    [Fact]
    public void EachTrainingOfferActionSendsItsRequestAndRefreshesTheList()
    {
        using (var game = new GameRun())
        {
            var popup = OpenOffers(game);
            var send = OfferRow<SendListItemHandler>(popup, "m_FriendListContent");
            Assert.Equal("フレンド", Text(send, "txtName"));
            Assert.False(NoData(popup, 0).activeSelf);
            // Served before confirming, so the refreshed send list is empty and shows its no-data
            // text.
            game.Serve("training_request_list", "{\"api_return\":[]}");
            Offer(send, null, "師匠オファーを出します。\nよろしいですか？");
            Assert.True(NoData(popup, 0).activeSelf);
            Assert.Equal("オファーを出せる友達がいません", NoData(popup, 0).GetComponent<Text>().text);

            // The request list is restored from the test data file so the sent and received lists
            // have rows again.
            game.Serve("training_request_list", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "training_request_list.json")));
            popup.SwitchList(1);
            game.Wait(2f);
            var sended = OfferRow<SendedListItemHandler>(popup, "m_SendedListContent");
            Assert.Equal("師匠オファーを取り下げる", Text(sended, "txtOfferCansel"));
            Offer(sended, "ButtonCancel", "師匠オファーを取り下げます。\nよろしいですか？");
            Assert.False(NoData(popup, 1).activeSelf);

            popup.SwitchList(2);
            game.Wait(2f);
            var received = OfferRow<ReceivedListItemHandler>(popup, "m_ReceivedListContent");
            Assert.Equal("弟子になる", Text(received, "txtOfferAccept"));
            Offer(received, "ButtonCancel", "弟子オファーをお断りします。\nよろしいですか？");

            // The received list is opened again to get a fresh row after the refusal removed the
            // old one.
            popup.SwitchList(2);
            game.Wait(2f);
            received = OfferRow<ReceivedListItemHandler>(popup, "m_ReceivedListContent");
            // Served before approving, so after the approval the proxy's MasterAndRookieList holds
            // exactly the new master.
            game.Serve("training_relation_list", "{\"api_return\":[{\"friend_id\":2,\"name\":\"フレンド\",\"is_master\":true}]}");
            Offer(received, "ButtonApproval", "オファーを受けて、弟子になります。\nよろしいですか？");
            Assert.Equal("フレンド", StaticMonoBehaviour<UserDataManager>.instance.Proxy.MasterAndRookieList.Single().name);
        }
    }

    [Fact]
    public void ARookieWithAMasterCanSendNoMoreOffers()
    {
        using (var game = new GameRun())
        {
            game.Serve("training_relation_list", "{\"api_return\":[{\"friend_id\":2,\"name\":\"フレンド\",\"is_master\":true}]}");
            game.Serve("training_request_list", "{\"api_return\":[]}");
            var popup = OpenOffers(game);
            // With a master and no requests, the send list shows a different no-data text than the
            // empty one.
            Assert.True(NoData(popup, 0).activeSelf);
            Assert.Equal("これ以上師匠・弟子を登録することができません", NoData(popup, 0).GetComponent<Text>().text);
        }
    }

    [Fact]
    public void AnOfferRowShowsTheTrainingGoalsOfItsFriend()
    {
        using (var game = new GameRun())
        {
            OpenOffers(game);
            Click("SendListItemHandler.OnShowAchivement");
            Assert.True(Shown<PopupTrainingAchivement>());
            var popup = Find<PopupTrainingAchivement>();
            game.Wait(2f);

            Assert.Equal("フレンド", Text(popup, "txtName"));
            var goals = ((TrainingAchivementList)Field(popup, "AchivementList")).GetComponentsInChildren<TrainingAchivementData>();
            Assert.Equal(new[] { "ランク10に到達 ×1000", "ハイスコア50000 ×5" }, goals.Select(g => g.title.text + " " + g.achivementText.text));
            // The first goal is marked done and the second is not.
            Assert.Equal(new[] { true, false }, goals.Select(g => g.Done.gameObject.activeSelf));
            Assert.Equal("ItemIcon_Coin", goals[0].icon.sprite.name);
        }
    }
}
