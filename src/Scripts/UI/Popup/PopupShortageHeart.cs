/*
 * Offers to fully restore stamina in exchange for 20 units of premium currency. Init shows the
 * current heart count and the cost, then sets the isNotCoin and confirm flags in m_Data to false.
 * OnYES runs ExecBuy: if paid plus free currency is below 20, it sets isNotCoin and hides.
 * Otherwise it sends the recovery request, refetches the user info until it succeeds, refreshes
 * the header, writes the heart and currency totals from before and after into m_Data with confirm
 * true, and hides. OnNO sets confirm to false and hides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不足ハート回復画面
/// </summary>
public class PopupShortageHeart : UIPopup 
{
	/// <summary>
	/// ハートの数表示テキスト
	/// </summary>
	[SerializeField]
	private Text _textNum;

	/// <summary>
	/// メッセージテキスト
	/// </summary>
	[SerializeField]
	private Text _textMessage;

	[NonSerialized]
	public HeartResult m_Result = null;

	public override void Init(Dictionary<string, object> _Data, System.Action<object> _CallBackOnDone)
	{
		// With null data the method returns before anything is set up, base.Init included.
		if(_Data == null) {
			return;
		}
			

		// "num" must be a boxed int, or the unboxing cast throws.
		int num = (int)_Data["num"];
		// ハートの数表示
		_textNum.text = string.Format(":{0}個]", num);

		// メッセージ作成
		_textMessage.text = string.Format("スタミナが不足しています。\nプレミアムコインを{0}消費して全回復しますか？", 20);

		base.Init(_Data, _CallBackOnDone);

		// Both flags start false, so they stay false after OnNO or after a purchase that ends
		// early.
		m_Data["isNotCoin"]	= false;
		m_Data["confirm"]	= false;
	}
	/// <summary>
	/// YESボタン押下
	/// </summary>
	public void OnYES()
	{
		StartCoroutine(ExecBuy());
	}

	private IEnumerator ExecBuy()
	{
		var userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		// The balance counts both paid and free currency.
		var diamondBefore	= userInfo.diamond + userInfo.free_diamond;
		// ダイヤ足りない
		if(diamondBefore < 20){
			m_Data["isNotCoin"]	= true;
			Hide();
			yield break;
		}

		int heartBefore = userInfo.heart + userInfo.ext_heart;
		//スタミナ回復通信
		var number = StaticMonoBehaviour<UserDataManager>.instance.RequestUserRecovery();
		// IsBusy is polled every frame until the recovery request completes.
		while(StaticMonoBehaviour<UserDataManager>.instance.IsBusy){
			yield return null;
		}
		// If the request failed, the coroutine stops without hiding the popup and without changing
		// m_Data.
		if(!HTTP.PacketSuccession(number)){
			yield break;
		}

		//通信終了後、ヘッダー更新
		var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo();
		// Retry loop: while the fetch is busy it waits one second, then one more frame. A forced
		// packet ends the coroutine, and a failed fetch is sent again until one succeeds.
		while(!packet.isSucceeded){
			while(packet.isBusy){
				yield return new WaitForSeconds(1.0f);
			}
			yield return new WaitForEndOfFrame();
			if(packet.isForced){
				yield break;
			}
			if(!packet.isSucceeded){ packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserInfo(); }
		}
		UIManager.UpdateHeaderMenu();


		// User info is read from the proxy again after the fetch, so the "after" values reflect
		// the server's reply.
		userInfo = StaticMonoBehaviour<UserDataManager>.instance.Proxy.UserInfoData;
		var diamondAfter	= userInfo.diamond + userInfo.free_diamond;
		int heartAfter = userInfo.heart + userInfo.ext_heart;
       	Debug.Log("********** diamondAfter : " + diamondAfter + " / heartAfter : " + heartAfter);

		// 回復情報
        var dict = new Dictionary<string, object>();
        dict["Before"] = heartBefore;
        dict["After"] = heartAfter;
        dict["BeforeDia"] = diamondBefore;
        dict["AfterDia"] = diamondAfter;

		// The before and after totals for hearts and currency are handed back through m_Data.
		m_Data["Before"]	= heartBefore;
		m_Data["After"]		= heartAfter;
		m_Data["BeforeDia"]	= diamondBefore;
		m_Data["AfterDia"]	= diamondAfter;

        // confirm becomes true only here, after both the recovery and the refresh have succeeded.
        m_Data["confirm"] = true;
		Hide();
	}
	/// <summary>
	/// NOボタン押下
	/// </summary>
	public void OnNO()
	{
		m_Data["confirm"]	= false;
		Hide();
	}
}
