/*
 * Shows one login bonus at a time as a scripted sequence: it lays out one reward cell per
 * master-data reward, waits, marks today's cell as acquired, shows the received-item popup, then
 * points at tomorrow's cell and closes itself. ShowPopupLoginBonus and ShowNextPopupLoginBonus
 * chain the popups by consuming the head of a shared list each time one closes. The final
 * onAllShowOver callback runs only after the list is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupLoginBonus : UIPopup
{

    [SerializeField]
    RectTransform _background;
    [SerializeField]
    Text _textTitle;
    [SerializeField]
    Text _textPeriod;
    [SerializeField]
    GameObject _normalTitle;
    [SerializeField]
    GameObject _specialTitle;
    [SerializeField]
    GridLayoutGroup _items;
    [SerializeField]
    Text _textComment;
    [SerializeField]
    ItemLoginBonus _itemBonusPrefabs;
    [SerializeField]
    Image _imageToday;
    [SerializeField]
    GameObject _acquiredIcon;

    bool isLastBonus;
    ApiData.LoginBonusData data;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        StartCoroutine(OpInit(_Data, _CallBackOnDone));
    }

    IEnumerator OpInit(Dictionary<string, object> _Data, Action<object> _CallBackOnDone)
    {
        base.Init(_Data, _CallBackOnDone);

        // The "data" entry is required. A null result makes the next line throw before anything is
        // shown.
        data = Helper.GetFromDic<ApiData.LoginBonusData>(_Data, "data", null);
        _textTitle.text = data.title;

        // Event ids below 100 show the normal title object and any other id shows the special one.
        // Exactly one of the two is active afterwards.
        if( data.event_id < 100)
        {
            _normalTitle.SetActive(true);
            _specialTitle.SetActive(false);
        }
        else
        {
            _normalTitle.SetActive(false);
            _specialTitle.SetActive(true);
        }

        // Only type 1 counts as non-special. For type 1 the period text is not touched, so it
        // keeps whatever the label already held.
        bool isSpecial = data.type == 1 ? false : true;
        if (isSpecial)
        {
            // If either date is missing, the period is blanked instead of being passed to
            // DateTime.Parse.
            if (string.IsNullOrEmpty(data.from_date) || string.IsNullOrEmpty(data.to_date))
            {
                _textPeriod.text = String.Empty;
            }
            else
            {
                _textPeriod.text = GetDateString(data.from_date) + "～" + GetDateString(data.to_date);
				
            }
        }

        // Hidden first, so the template itself never appears. Clones copy the inactive state,
        // which is why each clone is activated below.
        _itemBonusPrefabs.gameObject.SetActive(false);
        // A prefab asset has no scene name, while a template placed in the scene does. A scene
        // template is moved beside the grid so the destroy loop below cannot delete it.
        if(_itemBonusPrefabs.gameObject.scene.name != null)
        {
            _itemBonusPrefabs.transform.SetParent(_items.transform.parent, false);
        }

        // Iterates backwards because Destroy only takes effect at the end of the frame.
        for( int i = _items.transform.childCount - 1; i >= 0; --i)
        {
            GameObject.Destroy(_items.transform.GetChild(i).gameObject);
        }

        // Unparents the doomed children right away, so the grid lays out only the new cells this
        // frame.
        _items.transform.DetachChildren();

        List<ItemLoginBonus> itemList = new List<ItemLoginBonus>();

        MasterData.MstLoginBonusSpecialInfo mstLoginBonusInfo = MasterDataManager.instance.GetLoginBonusSpecialInfoByEventId(data.event_id);
        List<MasterData.MstLoginBonusSpeciaReward> mstLoginBonusRewards = MasterDataManager.instance.GetLoginBonusSpeciaRewardsByEventId(data.event_id);

        // Builds one cell per reward row for this event. Each cell decides from data and reward
        // whether it is today's or tomorrow's cell.
        for (int i = 0; i<mstLoginBonusRewards.Count; ++i)
        {
            MasterData.MstLoginBonusSpeciaReward reward = mstLoginBonusRewards[i];
            ItemLoginBonus itemLoginBonus = Instantiate(_itemBonusPrefabs, _items.transform);
            itemLoginBonus.gameObject.SetActive(true);
            itemLoginBonus.Setup(data, reward, _imageToday);
            itemList.Add(itemLoginBonus);
        }

        // Waits one frame so the grid's size includes the newly added cells before it is read.
        yield return null;

        // The background height follows the grid height plus a fixed 416. For example, a grid
        // height of 600 gives a background height of 1016, while the width is kept.
        _background.sizeDelta = new Vector2(_background.sizeDelta.x, _items.GetComponent<RectTransform>().sizeDelta.y + 416);

        _textComment.text = "今日のログインボーナスはこれだよっ！";

        yield return new WaitForSeconds(3.0f);

        _imageToday.gameObject.SetActive(false);

        // FindIndex returns -1 when no cell is today's. In that case the acquired animation is
        // skipped and the sequence goes straight to the item popup.
        int targetDayIndex = itemList.FindIndex(t => t.IsTargetDay);

        Animator acquiredAnim = _acquiredIcon.GetComponent<Animator>();
        if( acquiredAnim != null && targetDayIndex >= 0)
        {
            // Places the acquired icon over today's cell in world space before playing its
            // one-second animation.
            _acquiredIcon.transform.position = itemList[targetDayIndex].transform.position;
            _acquiredIcon.SetActive(true);
            acquiredAnim.Play("LoginBonusGetItem");
            yield return new WaitForSeconds(1.0f);
        }

        bool isPopupClose = false;
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["title"] = "ログインボーナス";
        dict["message"] = "報酬を受け取りました";
        // The received-item popup shows the reward from data.now, not from the master reward rows.
        dict["obj_kind"] = data.now.obj_kind;
        dict["obj_id"] = data.now.obj_id;
        dict["obj_value"] = data.now.obj_value;
        UIManager.ShowPopup("PopupGetItem", dict, delegate (object data)
        {
            isPopupClose = true;
        });
        // Blocks the sequence until the item popup reports it was closed.
        yield return new WaitUntil(() => isPopupClose);

        _textComment.text = "次のボーナスはこれ！明日もログインするんだよっ！";
        _imageToday.gameObject.SetActive(true);

        //アクティブ表示
        int nextDayIndex = itemList.FindIndex(t => t.IsNextDay);
        // If no cell is tomorrow's, the today marker is re-shown without being moved.
        if (nextDayIndex >= 0)
        {
            itemList[nextDayIndex].SetImageToday(_imageToday);
        }

        yield return new WaitForSeconds(3.0f);

        // Closes the popup after three seconds, then plays the login bonus sound effect.
        OnClick_Close();

        AudioManager.PlayEffect(AudioConstants.SE(SE.SE40_LOGIN_BONUS), 1.0f, 128);
    }

	public void OnClick_Close()
    {
        Hide();
    }
	
    /// <summary>
    /// Precondition: loginBonusDatas must be non-empty, because element 0 is shown and an empty
    /// list throws. The list is mutated by the chain, so the caller's list ends up empty. When this
    /// popup closes, the next step runs on mono rather than on the popup.
    /// </summary>
    public static void ShowPopupLoginBonus( List<ApiData.LoginBonusData> loginBonusDatas, NoParameterDel onAllShowOver, MonoBehaviour mono, bool isLastBonus)
    {
        var loginBonusData = loginBonusDatas[0];

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict["data"] = loginBonusData;
        UIBase popupLoginBonus = UIManager.ShowPopup("PopupLoginBonus", dict, delegate(object data)
        {
            UIManager.OnCoverOnHeader(true);
            mono.StartCoroutine(ShowNextPopupLoginBonus(loginBonusDatas, onAllShowOver, mono));
        });

        ((PopupLoginBonus)popupLoginBonus).isLastBonus = isLastBonus;
    }

    /// <summary>
    /// After a short 0.2 s gap, drops the entry just shown and shows the next one. With 3 entries
    /// the shown flags are false, false, true, so isLastBonus marks only the final popup.
    /// </summary>
    public static IEnumerator ShowNextPopupLoginBonus(
        List<ApiData.LoginBonusData> loginBonusDatas, NoParameterDel onAllShowOver, MonoBehaviour mono)
    {
        yield return new WaitForSeconds(0.2f);

        loginBonusDatas.RemoveAt(0);

        if (loginBonusDatas.Count > 0)
        {
            ShowPopupLoginBonus( loginBonusDatas, onAllShowOver, mono, (loginBonusDatas.Count == 1) ? true : false);
        }
        else if (onAllShowOver != null)
        {
            onAllShowOver.Invoke();
        }
    }


    /// <summary>
    /// DateTime.Parse reads the text with the current culture and throws on unparseable input. The
    /// result is formatted as year.month.day plus a one-character weekday suffix in parentheses.
    /// DayOfWeek.ToString always yields an English day name, and all seven names are matched.
    /// </summary>
    static string GetDateString(string data)
    {
        DateTime date = DateTime.Parse(data);
        string dateString = date.ToString("yyyy.MM.dd");

		string weekday = date.DayOfWeek.ToString();
		switch (weekday)
		{
			case "Monday":
				dateString += "(月)";
				break;
			case "Tuesday":
				dateString += "(火)";
				break;
			case "Wednesday":
				dateString += "(水)";
				break;
			case "Thursday":
				dateString += "(木)";
				break;
			case "Friday":
				dateString += "(金)";
				break;
			case "Saturday":
				dateString += "(土)";
				break;
			case "Sunday":
				dateString += "(日)";
				break;
		}
		return dateString;
	}

	protected override void OnFinal() {
		base.OnFinal();
	}
}
