/*
 * Bridges Unity to Android billing code on the current activity: call* methods forward requests
 * through AndroidJavaObject.Call, and the matching on*Result methods take JSON strings back and
 * raise the public callback fields. init must run first, because it stores the static instance and
 * the activity that every call uses. The async item lookup, purchase and consume calls remember
 * their IDs in idList or productId so the later reply can be parsed against them. JsonDeserialize
 * turns each reply into a ResultRetention of inventory, result and purchase, and a response of 0
 * marks success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class AltaviaAndroidBillingManager : MonoBehaviour
{
    /// <summary>
    /// Set only by init; GetInstance returns null before that.
    /// </summary>
    private static AltaviaAndroidBillingManager _instance;
    private static string myGameObj = "AltaviaAndroidBillingManager";

	/// <summary>
	/// Groups the three parts parsed from one JSON reply; parts absent from the reply stay as the
	/// objects built from null, so such a Result reads response -1.
	/// </summary>
	public class ResultRetention
	{
		public Inventory inventory;
		public Result result;
		public Purchase purchase;
		public ResultRetention(Inventory inventory, Result result, Purchase purchase)
		{
			this.inventory = inventory;
			this.result = result;
			this.purchase = purchase;

		}
	}

    /// <summary>
    /// getItemInfoAsyncに渡すIDリスト
    /// CallbackでResultを使うため、受け取っておく必要がある
    /// </summary>
    private List<string> idList;

    /// <summary>
    /// getItemInfoに渡すプロダクト名
    /// CallbackでResultを使うため、受け取っておく必要がある
    /// </summary>
    private string productId;

    /// <summary>
    /// AndroidのCurrentActivityを入れておく
    /// </summary>
    public AndroidJavaObject curActivity;

    /// <summary>
    /// 初期化処理結果のコールバック
    /// </summary>
    public Action<bool, string, int> initCallback = (bool isSuccess, string message, int code) => { };

    /// <summary>
    /// アイテム情報取得処理(非同期)結果のコールバック
    /// </summary>
    public Action<bool, Result, Inventory> getProductInfoAsyncCallback = (bool isSuccess, Result result, Inventory inventory) => { };

    /// <summary>
    /// アイテム情報取得処理結果のコールバック
    /// </summary>
    public Action<bool, Result, Purchase> getProductInfoCallback = (bool isSuccess, Result result, Purchase purchase) => { };

    /// <summary>
    /// アイテム購入処理結果のコールバック
    /// </summary>
    public Action<bool, Result, Purchase> itemPurchaseCallback = (bool isSuccess, Result result, Purchase purchase) => { };

    /// <summary>
    /// アイテム消費処理結果のコールバック
    /// </summary>
    public Action<bool, Result, Purchase> itemConsumeCallback = (bool isSuccess, Result result, Purchase purchase) => { };

	/// <summary>
	/// Returns the instance stored by init; it never creates one.
	/// </summary>
	public static AltaviaAndroidBillingManager GetInstance()
	{
		return _instance;
	}

    public void init(AltaviaAndroidBillingManager tabm)
    {
        // The instance is passed in rather than taken from this, so whichever component the caller
        // gives becomes the one GetInstance returns.
        _instance = tabm;
        // Unity's UnityPlayer class exposes the running activity as the static field
        // currentActivity; every later Call goes to that object.
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        //カレントのActivityを入れておく
        curActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
    }

    void Start()
    {
    }
		
    /// <summary>
    /// 課金処理のデバック用メソッド.
    /// </summary>
    /// <param name="DebugFlag"> debugをする場合は「true」、debugをしない場合「false」</param>
    public void callSetDebug(bool DebugFlag)
    {
        curActivity.Call("setDebug", DebugFlag);
    }


    /// <summary>
    /// 課金処理の初期処理用メソッド.
    /// </summary>
    /// <param name="base64EncodedPublicKey">デベロッパーサイトに登録してある認証キーを入力.</param>
    public void callInit(string base64EncodedPublicKey)
    {
        // Sends this GameObject's name with the key; the on*Result methods each take one string,
        // the form in which Unity delivers a message sent to a named GameObject.
        curActivity.Call("init", base64EncodedPublicKey, this.name);
    }


    /// <summary>
    /// Kotlinから、初期化処理結果が戻ってくるメソッドです.
    /// 初期処理の成功は戻りのresultが0で判断することができた
    /// </summary>
    /// <param name="str">Json形式で戻ってくる結果を入れる</param>
    public void onInitResult(string str)
    {	
        // An empty reply skips parsing and is reported as a failure with code -1 and a fixed
        // message.
        if (str == string.Empty)
        {
            initCallback(false, "instance already exists", -1);
        }
        else
        {
            // String.Empty is passed as the ID; IDs only matter for inventory lookups.
            ResultRetention resultRetention = JsonDeserialize(str, String.Empty);
            {
                // Response 0 is the only success value; the message and code are passed through in
                // both branches.
                if (resultRetention.result.getmResponse() == 0)
                {
					initCallback(true, resultRetention.result.getmMessage(), resultRetention.result.getmResponse());
                }
                else
                {
					initCallback(false, resultRetention.result.getmMessage(), resultRetention.result.getmResponse());
                }
            }
        }
    }

    /// <summary>
    /// アイテム情報取得処理用メソッド(同期処理).
    /// </summary>
    /// <returns>Jsonで戻ってくるアイテム情報</returns>
    /// <param name="idList">アイテム情報を取得するアイテムIDリスト</param>
    public Inventory callGetItemInfo(List<string> idList)
    {
        // Returned unchanged when the reply is empty, because JsonDeserialize returns null then.
        Inventory inventory = new Inventory(null,null);
        string IdListJson = jsonSerialize(idList);
        // Waits for the activity to return the JSON string for the serialized ID list.
        string callString = curActivity.Call<string>("getItemInformation", IdListJson);
        ResultRetention resultRetention = JsonDeserialize(callString, idList);
        if(resultRetention != null) {
            inventory = resultRetention.inventory;
        }
        return inventory;
    }

    /// <summary>
    /// アイテム情報取得処理用メソッド(非同期処理).
    /// </summary>
    /// <param name="idList">アイテム情報を取得するアイテムIDリスト</param>
    public void callGetItemInfoAsync(List<string> idList)
    {
        // Kept for onGetItemInformationAsyncResult, which filters the reply by these IDs; a second
        // call before the reply arrives replaces them.
        this.idList = idList;
        string idListJson = jsonSerialize(idList);
        curActivity.Call("getItemInformationAsync", idListJson);


    }

    /// <summary>
    /// Kotlinから、アイテム情報取得結果が戻ってくるメソッドです.
    /// 戻り値のinventoryにProductInfoと同様のアイテム情報が返ってくる。
    /// </summary>
    /// <param name="str">Json形式で戻ってくる結果を入れる</param>
    public void onGetItemInformationAsyncResult(string str)
    {
        // Parses against the IDs saved by callGetItemInfoAsync, so only those products appear in
        // the inventory.
        ResultRetention resultRetention = JsonDeserialize(str, idList);
        if (resultRetention.result.getmResponse() == 0)
        {
            getProductInfoAsyncCallback(true, resultRetention.result, resultRetention.inventory);
        }
        else
        {
            getProductInfoAsyncCallback(false, resultRetention.result, resultRetention.inventory);
        }
    }

    /// <summary>
    /// アイテム販購入の実行メソッド.
    /// </summary>
    /// <param name="itemname">購入するアイテムの名前</param>
	/// <param name="uniqueKey">購入処理に一意のキーを渡す</param>
    public void callItemPurchase(string itemname, string uniqueKey)
    {
        // Saved so onItemPurchaseResult can look up this product in the reply.
        this.productId = itemname;
        curActivity.Call("itemPurchase", itemname, uniqueKey);


    }

    /// <summary>
    /// Kotlinからアイテム購入結果が戻ってくるメソッドです.
    /// </summary>
    /// <param name="str">Json形式で戻ってくる結果を入れる</param>
    public void onItemPurchaseResult(string str)
    {
        ResultRetention resultRetention = JsonDeserialize(str, productId);
        // Null means the reply was an empty string; the callback then gets a Result built from
        // null (response -1, empty message) and a Purchase with null strings and -1 time and
        // state.
        if (resultRetention == null) {
            Result result = new Result(null);
            Purchase purchase = new Purchase(null);
            itemPurchaseCallback(false, result, purchase);
        } else {
            if (resultRetention.result.getmResponse() == 0)
            {
                itemPurchaseCallback(true, resultRetention.result, resultRetention.purchase);
            }
            else
            {
                itemPurchaseCallback(false, resultRetention.result, resultRetention.purchase);
            }
        }
    }
		

    /// <summary>
    /// アイテム非同期消費処理実行メソッド.
    /// </summary>
    /// <param name="itemname">消費処理を行うアイテム名</param>
    public void callConsumeAsync(string itemname)
    {
        // Saved so onConsumeAsyncResult can find this product in the reply.
        this.productId = itemname;
        curActivity.Call("consumeAsync", itemname);

    }

    /// <summary>
    /// Kotlinからアイテム消費結果が戻ってくるメソッドです.
    /// </summary>
    /// <param name="str">Json形式で戻ってくる結果を入れる</param>
    public void onConsumeAsyncResult(string str)
    {
        ResultRetention resultRetention = JsonDeserialize(str, productId);
		// Same handling as onItemPurchaseResult: an empty reply fails with objects built from
		// null, otherwise response 0 decides success.
		if (resultRetention == null) {
			Result result = new Result(null);
			Purchase purchase = new Purchase(null);
			itemConsumeCallback(false, result, purchase);
		} else {
			if (resultRetention.result.getmResponse() == 0)
			{
				itemConsumeCallback(true, resultRetention.result, resultRetention.purchase);
			}
			else
			{
				itemConsumeCallback(false, resultRetention.result, resultRetention.purchase);
			}
		}
    }

	/// <summary>
	/// KotlinからJsonで戻ってきたInventoryをデータにします。
	/// </summary>
	/// <param name="json">Json文字列</param>
	/// <param name="id">取得したアイテム名一覧</param>
	/// <returns></returns>
	private ResultRetention JsonDeserialize(string json, string id)
	{
        // Wraps one ID in a list so both overloads share one parser; for example id "a" becomes
        // ["a"] and only the "a" entries of the inventory maps are read.
        List<string> testList = new List<string>();
        testList.Add(id);
		ResultRetention resultRetention = JsonDeserialize(json, testList);
		return resultRetention;
	}

    private ResultRetention JsonDeserialize(string json, List<string> idList)
	{
		// These defaults are returned for any section the JSON lacks.
		Result result = new Result(null);
		Purchase purchase = new Purchase(null);
		Inventory inventory = new Inventory(null, null);

		// Only the empty string returns null; the purchase and consume handlers treat null as a
		// failed reply.
		if (string.Empty.Equals(json))
		{
			print("json is no data");
			return null;
		}

		// MiniJSON yields Dictionary<string, object>, whose non-generic indexer returns null for a
		// missing key, so each section below is tested for null rather than for presence.
		IDictionary des = (IDictionary)Json.Deserialize(json);
        if (null != (IDictionary)des["inventory"])
        {
            IDictionary inventoryDic = (IDictionary)des["inventory"];
            Dictionary<string, Purchase> purchaseDic = new Dictionary<string, Purchase>();
            Dictionary<string, SkuDetails> skuDic = new Dictionary<string, SkuDetails>();
            if (null != (IDictionary)inventoryDic["mPurchaseMap"])
            {
                IDictionary mPurchaseMap = (IDictionary)inventoryDic["mPurchaseMap"];
				// Only IDs the caller asked for are read and map entries for other IDs are
				// ignored; an ID that appears twice in idList makes Add throw.
				for (int i = 0; idList.Count > i; i++)
				{
                    if (null != (IDictionary)mPurchaseMap[idList[i]])
                    {
                        Purchase p = new Purchase((IDictionary)mPurchaseMap[idList[i]]);
                        purchaseDic.Add(idList[i], p);
                    }
                }
            }

            if (null != (IDictionary)inventoryDic["mSkuMap"])
            {
 				IDictionary mSkuMap = (IDictionary)inventoryDic["mSkuMap"];
                for (int i = 0; idList.Count > i; i++)
                {
                    if (null != (IDictionary)mSkuMap[idList[i]])
                    {
                        SkuDetails skuDetails = new SkuDetails((IDictionary)mSkuMap[idList[i]]);
                        skuDic.Add(idList[i], skuDetails);
                    }
                }
            }
			// Built whenever an inventory object exists, even if both maps came out empty.
			inventory = new Inventory (skuDic, purchaseDic);
        }

        if (null != (IDictionary)des["result"])
        {
            IDictionary resultData = (IDictionary)des["result"];
            result = new Result(resultData);
        }

        // A top-level purchase is read independently of the inventory, so one reply can fill both.
        if (null != (IDictionary)des["purchase"])
        {
            IDictionary purchaseData = (IDictionary)des["purchase"];
            purchase = new Purchase(purchaseData);
        }


		ResultRetention resultRetention = new ResultRetention(inventory, result, purchase);
		return resultRetention;
		
	}

    /// <summary>
    /// アイテム消費用のリストをJsonにシリアライズするメソッド
    /// </summary>
    /// <param name="IdList">消費アイテムID一覧</param>
    /// <returns>消費アイテムJsonList</returns>
    private string jsonSerialize(List<string> IdList)
        {
        return Json.Serialize(IdList);
        }
}
