using ApiData;
using System.Collections;
using System.Collections.Generic;

public class FriendModule
{
    /// <summary>
    /// フレンド解除の管理
    /// Managing friend cancellation
    /// </summary>
    public void ReleaseFriend(Dictionary<string, System.Object> data, System.Action onReleaseFriend)
    {
        // Goes on only when the popup returns confirm as true. The id is parsed from its string
        // form, so it must be integer text.
        if ((bool)data["confirm"])//ポップアップではいを選択したら
        {
            // Coroutine
            CoroutineProcessor.Start(ExecReleaseFriend(int.Parse(data["id"].ToString()), onReleaseFriend));
        }
    }

    /// <summary>
    /// フレンド解除を実行
    /// Run friend cancellation
    /// </summary>
    private IEnumerator ExecReleaseFriend(int id, System.Action onReleaseFriend)
    {
        int packetNumber;

        //フレンド解除に関する通信
        //Communication about unfriending
        packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestReleaseFriendById(id);
        // Waits for the manager to stop being busy, so the packet result is read only after the
        // request has finished.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return null;
        }
        // If the release fails, the list refresh, the callback and the completion popup are all
        // skipped.
        if (!HTTP.PacketSuccession(packetNumber))
        {
            yield break;
        }

        //フレンド通信を終了して再び一覧を持ってくる
        //Terminates the friend communication and returns the list
        packetNumber = StaticMonoBehaviour<UserDataManager>.instance.RequestListFriend();
        // The list is fetched again so the released friend is gone before the callback runs.
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy)
        {
            yield return 0f;
        }
        if (!HTTP.PacketSuccession(packetNumber))
        {
            yield break;
        }

        // Runs only when both requests succeeded, and before the completion popup opens.
        if (onReleaseFriend != null)
        {
            onReleaseFriend();
        }

        //フレンド解除に関するポップアップを展開
        //Expand popup about friend cancellation
        Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
        dict["title"] = "フレンド解除";
        dict["message"] = "フレンドの解除が完了しました";
        dict["type"] = UIManager.TYPE_OK;

        UIManager.ShowPopup("PopupCommon", dict, null);
    }
    /// <summary>
    /// フレンドの詳細をポップアップする
    /// Pop up friend details
    /// </summary>
    public void ShowFriendDetail(FriendSearchResult friendData, System.Action onReleaseFriend = null)
    {
        if (friendData == null) return;

        List<FriendSearchResult> followersList = null;

        //押されたフレンドの詳細をポップアップ
        //Pop up the details of the pressed friend
        followersList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FollowersList;
        if (followersList == null) return;

        // Matches on crypted_user_id. The followers list is searched first, then the friend search
        // results.
        int index = followersList.FindIndex(x => x.crypted_user_id == friendData.crypted_user_id);

        //もしフォロワーのリストに影響がなかったら
        //If not found in the follower list
        if (index < 0)
        {
            followersList = StaticMonoBehaviour<UserDataManager>.instance.Proxy.FriendSearchResult;
            if (followersList == null) return;

            index = followersList.FindIndex(x => x.crypted_user_id == friendData.crypted_user_id);
            if (index < 0) return;
        }

        //自分だったらポップアップを出さない
        //Don't show a popup for yourself
        if (followersList[index].crypted_user_id.Equals(StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData.crypted_user_id))
        {
            return;
        }

        Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
        // Passes the entry found in the list, not the friendData argument.
        dict["friendId"] = followersList[index];
        // The popup's result must be a dictionary holding "confirm" and "id" for ReleaseFriend.
        UIManager.ShowPopup("PopupFriendDetail", dict, (object data) =>
        {
            ReleaseFriend((Dictionary<string, System.Object>)data, onReleaseFriend);
        });

    }

}
