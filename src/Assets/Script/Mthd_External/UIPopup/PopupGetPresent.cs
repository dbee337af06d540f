/*
 * Shows a single present just received. Init fills the name, comment, count and time from the data
 * and uses the sprite it is given, or the character's thumbnail when the present is a character.
 * It plays a get sound, and hearts add a second sound one second later. When character data is
 * present, a PopupCommon notice explains whether the character was turned into stamina or
 * auto-merged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class PopupGetPresent : UIPopup
{
    [SerializeField] private Text txtCount;
    [SerializeField] private Text txtComment;
    [SerializeField] private Text txtTypeComment;
    [SerializeField] private Image icon;
    [SerializeField] private Text txtTime;

    public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        ItemIcon type = Helper.GetFromDic(_Data, "itemIcon", ItemIcon.KIND_HEART);
        string itemName = PresentBoxList.ItemIconToName(type, Helper.GetFromDic<int>(_Data, "itemID", 1));
        // For characters, this sprite is replaced below by the thumbnail looked up from charaID.
        icon.sprite = Helper.GetFromDic<Sprite>(_Data, "icon", null);

        if (type == ItemIcon.KIND_CHARACTER)
        {
            // The item name from ItemIconToName is passed as the default for charaName.
            txtTypeComment.text = Helper.GetFromDic<string>(_Data, "charaName", itemName) + "\nGET !";
            int charaID = Helper.GetFromDic<int>(_Data, "charaID", -1);
            LoadIcom(charaID, icon);
        }
        else
        {
            txtTypeComment.text = "報酬『" + itemName + "』GET !";
        }

        txtComment.text = "" + Helper.GetFromDic(_Data, "comment", "no comment ...");
        txtCount.text = "x " + Helper.GetFromDic(_Data, "count", 0);
        txtTime.text = Helper.GetFromDic(_Data, "time", string.Empty);


        AudioManager.PlayEffect(AudioConstants.SE(SE.SE5_COMMON_GET_ITEM));
        // Play_HEART_RECOVER waits one second and then plays the recovery sound on top of the get
        // sound.
        if (type == ItemIcon.KIND_HEART)
            StartCoroutine(Play_HEART_RECOVER());

        ShowGetCharaMessage(Helper.GetFromDic<ApiData.Chara>(_Data, "chara", null), Helper.GetFromDic<string>(_Data, "charaName", string.Empty));
    }

    /// <summary>
    /// キャラデータが存在した場合(スキルLv上限の為スタミナに変換された場合　もしくは　既に入手していて自動合成された場合)、
    /// メッセージを表示します
    /// </summary>
    /// <param name="chara">キャラデータ</param>
    /// <param name="charaName">キャラ名</param>
    private void ShowGetCharaMessage(ApiData.Chara chara, string charaName)
    {
        if(chara == null)
            return;

        string message = string.Empty;

        // Stamina conversion takes priority: a heart value above zero gives the stamina text even
        // when exist is 1. When neither case applies, no notice is shown.
        if(chara.heart > 0)
        {
            message = "プレゼントBOXから受け取った\n【" + charaName + "】\nはスキル上限のため\nスタミナ【" + chara.heart + "個】に変換されました";
        }
        else if(chara.exist == 1)
        {
            message = "プレゼントBOXから受け取った\n【" + charaName + "】\nは入手済みのため\n自動合成されスキル経験値が増えました";
        }

        if(message != string.Empty)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["title"] = "プレゼント受け取り";
            data["message"] = message;
            data["type"] = UIManager.TYPE_OK;
            // The notice opens 0.05 s later through AutoTimer, on top of this popup, with no close
            // callback.
            AutoTimer.instance.AddDelay(0.05f, () =>
            {
                UIManager.ShowPopup("PopupCommon", data);
            });
        }
    }

    public void OnClick_Back()
    {
        Hide();
    }

    private IEnumerator Play_HEART_RECOVER()
    {
        yield return new WaitForSeconds(1);
        AudioManager.PlayEffect(AudioConstants.SE(SE.SE28_QUEST_HEEL));
    }

    /// <summary>
    /// 指定されたアイコンにキャラのアイコンを設定する
    /// </summary>
    /// <param name="charaID">キャラID</param>
    private void LoadIcom(int charaID, Image icon)
    {
        // A charaID of -1, the default passed when none is given, is used as it is.
        MasterData.MasterCharcter chara2 = MasterDataManager.instance.GetCharaById(charaID);
        ResourceManager.instance.SetupCharacterThumbnailById(charaID, icon);
    }
}
