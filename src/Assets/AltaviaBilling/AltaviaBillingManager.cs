/*
 * Wraps Android in-app billing behind one MonoBehaviour. Public request methods such as
 * billingStart, itemPurchase and itemConsume_Android forward to AltaviaAndroidBillingManager. The
 * *_ANDROID handlers subscribed in init turn its replies into InitResult, ProductResult,
 * PurchaseResult and ConsumeResult objects for the public callback fields. asyncFlag admits one
 * native request at a time: a guarded call made while it is set gets an immediate -2 failure, and
 * each handler clears it. Successful purchases whose payload matches are kept in a local receipt
 * list at SavePath, which consumes shrink and initialisation reports back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class AltaviaBillingManager : MonoBehaviour {

	#region INSPECTOR属性。
	#endregion

	#region PROPERTY。
	#endregion

	#region public static変数
	#endregion

	#region public変数。
	/// <summary>
	/// Each callback starts as an empty delegate, so it can be invoked without a null check when
	/// the game never assigns it. It receives either the handler's result or an immediate -2
	/// failure.
	/// </summary>
	public System.Action<InitResult> billingStartCallBack = delegate {};
	public System.Action<ProductResult> getItemInfoCallBack = delegate {};
	public System.Action<PurchaseResult> itemPurchaseCallBack = delegate {};
	public System.Action<ConsumeResult> itemConsumeCallBack = delegate {};
	#endregion

	#region private static変数
	/// <summary>
	/// Set by init rather than Awake, so GetInstance returns null until init has been called.
	/// </summary>
	static AltaviaBillingManager _instance;	//!< BillingManagerアクセス用インスタンス。
	#endregion

	#region privtae変数
	string publicKey;
	/// <summary>
	/// Sent as the purchase payload and compared with the returned developer payload. It is reset
	/// to null after every purchase reply.
	/// </summary>
	string uniqueKey;
	bool debugFlag;
	/// <summary>
	/// True while a native request is outstanding. Until one of the *_ANDROID handlers runs, every
	/// guarded request is answered with a -2 failure.
	/// </summary>
	bool asyncFlag;
	string itemInfoUrl;
	string receiptCheckUrl;
	List<string> productIdList;
	WWW _www;
	string SavePath;
	#endregion

	#region public関数。
	public void 	Awake() 	{
		// Resolved in Awake so the pending-receipt file path exists before any handler reads or
		// rewrites it.
		SavePath = Application.persistentDataPath + "/reciept.bytes";
	}

	/// <summary>
	/// Stores the shared instance, then subscribes this component's handlers. Each further call
	/// adds another subscription, so every reply would run its handler once more.
	/// </summary>
	public void init(AltaviaBillingManager tbm) {
		_instance = tbm;
		InitCallBack();
	}

	private void InitCallBack(){
		AltaviaAndroidBillingManager.GetInstance().initCallback += initResult_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().getProductInfoAsyncCallback += itemInfoAsync_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().itemPurchaseCallback += itemPurchase_ANDROID;
		AltaviaAndroidBillingManager.GetInstance().itemConsumeCallback += itemConsume_ANDROID;
		
	}

	// Use this for initialization
	void Start () {
		
	}
	
	public static AltaviaBillingManager GetInstance() {
		return _instance;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="publicKey">Public key "base64EncodedPublicKey"</param>
	public void billingStart(string publicKey) {
		Debug.Log("billingStart public key : " + publicKey);
		setPublicKey(publicKey);

		// The key is stored first because the parameterless overload passes the stored field to
		// callInit.
		this.billingStart();
	}

	public void billingStart() {
		Debug.Log("billingStart");
		if (!asyncFlag) {
			asyncFlag = true;
			// debugFlag is only sent here, so setDebugFlag must be called before billingStart to
			// reach the native side.
			AltaviaAndroidBillingManager.GetInstance().callSetDebug(debugFlag);
			AltaviaAndroidBillingManager.GetInstance().callInit(publicKey);
		} else {
			List<ReceiptInfo> receiptInfoList = new List<ReceiptInfo>();
			// The busy case is reported synchronously through the same callback that the real
			// initialisation reply uses.
			InitResult initResult = new InitResult(false, "Failed", -2, false, receiptInfoList);
			billingStartCallBack(initResult);
		}
	}

	public void getItemInfoAsync() {
		// Sends a request to itemInfoUrl; the outcome is only logged and no callback fires.
		StartCoroutine(this.itemInfoWWW());
	}

	public void getItemInfoAsyncCache() {
		// The request is only made while productIdList is null.
		if (this.productIdList == null) {
			StartCoroutine(this.itemInfoWWW());
		}
	}

	public void getItemInfoAsync(List<string> productIdList) {
		if (!asyncFlag) {
			asyncFlag = true;
			// The answer comes back through itemInfoAsync_ANDROID, which clears asyncFlag and
			// raises getItemInfoCallBack.
			AltaviaAndroidBillingManager.GetInstance().callGetItemInfoAsync(productIdList);
		} else {
			List<ProductInfo> productInfo = new List<ProductInfo>();
			ProductResult productResult = new ProductResult(false, "Failed", -2, productInfo);
			getItemInfoCallBack(productResult);
		}
	}

	/// <summary>
	/// Synchronous query that is not guarded by asyncFlag. It returns an empty list when the
	/// inventory or either dictionary is null. Example: SKUs A and B with an owned purchase for B
	/// give [A purchased=false, B purchased=true].
	/// </summary>
	public List<ProductInfo> getItemInfo(List<string> productIdList) {
		List<ProductInfo> productInfo = new List<ProductInfo>();
		Inventory inventory = AltaviaAndroidBillingManager.GetInstance().callGetItemInfo(productIdList);
		
		if (inventory != null) {
			Dictionary<string, SkuDetails> mSkuMDic = inventory.getMSkuMDic();
			Dictionary<string, Purchase> mPurchaseDic = inventory.getMPurchaseDic();

			if (mSkuMDic != null && mPurchaseDic != null) {
				// アイテム情報取得成功
				foreach (var skuKeyValuePair in mSkuMDic) {
					bool purchased = false;
					SkuDetails skuDetails = skuKeyValuePair.Value;
					foreach (var purchaseKeyValuePair in mPurchaseDic) {
						Purchase purchase = purchaseKeyValuePair.Value;
						if (skuDetails.getmSku().Equals(purchase.getmSku())) {
							purchased = true;
						}
					}
					productInfo.Add(new ProductInfo(skuDetails.getmSku(), skuDetails.getmTitle(), skuDetails.getmDescription(), skuDetails.getmPrice(), null, purchased));
				}
			}
		}
		
		return productInfo;
	}

	public void itemPurchase(string productId, string uniqueKey) {
		if (!asyncFlag) {
			// The caller's key is set only when idle, so a refused call cannot overwrite the key
			// of a pending purchase.
			this.setUniqueKey(uniqueKey);
			this.itemPurchase(productId);
		} else {
			PurchaseResult purchaseResult = new PurchaseResult(false, "Failed", -2, null, null, null, null);
			itemPurchaseCallBack(purchaseResult);
		}
	}

	public void itemPurchase(string productId) {
		if (!asyncFlag) {
			asyncFlag = true;
			// A key supplied through the two-argument overload is kept; otherwise a fresh one is
			// generated.
			if (this.uniqueKey == null) {
				this.setUniqueKey();
			}
			AltaviaAndroidBillingManager.GetInstance().callItemPurchase(productId, uniqueKey);
		} else {
			PurchaseResult purchaseResult = new PurchaseResult(false, "Failed", -2, null, null, null, null);
			itemPurchaseCallBack(purchaseResult);
		}
	}

	public void receiptCheck(string receipt) {
		if (this.productIdList == null) {
			StartCoroutine(receiptCheckWWW(receipt));
		}
	}

	// android
	public void itemConsume_Android(string productId) {
		if (!asyncFlag) {
			asyncFlag = true;
			AltaviaAndroidBillingManager.GetInstance().callConsumeAsync(productId);

		} else {
			ConsumeResult result = new ConsumeResult(false, "Failed", -2, null, null, null, null);
			itemConsumeCallBack(result);
		}
	}

	// ios
	public void itemConsume_iOS(string sig) {
	}

	// android
	public void initResult_ANDROID(bool isSuccess, string msg, int result) {
		// The flag is cleared before building the result, so the callback may start a new request.
		asyncFlag = false;
		
		List<ReceiptInfo> receiptInfoList = new List<ReceiptInfo>();
		bool isReceiptInfo = false;
		// Receipts saved locally but not yet consumed are returned with the init result.
		// isReceiptInfo is true only when at least one exists.
		receiptInfoList = receiptCheck();
		if (receiptInfoList.Count > 0) {
			isReceiptInfo = true;
		}

		InitResult initResult = new InitResult(isSuccess, msg, result, isReceiptInfo, receiptInfoList);
		
		billingStartCallBack(initResult);
	}

	// android
	public void itemInfoAsync_ANDROID(bool isSuccess, Result result, Inventory inventory) {
		asyncFlag = false;
		
		// The inventory, and later the result, are read before isSuccess is checked, so the bridge
		// is expected to supply them on failure too. On failure productInfo stays empty.
		Dictionary<string, SkuDetails> mSkuMDic = inventory.getMSkuMDic();
		Dictionary<string, Purchase> mPurchaseDic = inventory.getMPurchaseDic();
		List<ProductInfo> productInfo = new List<ProductInfo>();
		if (isSuccess) {
			// アイテム情報取得成功
			foreach (var skuKeyValuePair in mSkuMDic) {
				bool purchased = false;
				SkuDetails skuDetails = skuKeyValuePair.Value;
				foreach (var purchaseKeyValuePair in mPurchaseDic) {
					Purchase purchase = purchaseKeyValuePair.Value;
					if (skuDetails.getmSku().Equals(purchase.getmSku())) {
						purchased = true;
					}
				}
				productInfo.Add(new ProductInfo(skuDetails.getmSku(), skuDetails.getmTitle(), skuDetails.getmDescription(), skuDetails.getmPrice(), null, purchased));
			}
		}
		ProductResult productResult = new ProductResult(isSuccess, result.getmMessage(), result.getmResponse(), productInfo);

		getItemInfoCallBack(productResult);
	}

	// android
	public void itemPurchase_ANDROID(bool isSuccess, Result result, Purchase purchase) {
		asyncFlag = false;
		
		string dateStr = null;
		string message;
		int response;
		
		// 購入成功かどうかのフラグ
		bool ret = isSuccess;

		// 購入失敗時はreturn;
		// 購入成功時はreturn + ユニークキーチェック
		if (result != null) {
			message = result.getmMessage();
			response = result.getmResponse();
		} else {
			if (isSuccess) {
				message = "Success";
				response = 0;
			} else {
				message = "Failed";
				response = -1;
			}
		}

		if (purchase != null) {
			// A negative purchase time leaves the date null.
			if (purchase.getmPurchaseTime() >= 0) {
				dateStr = timeFormatCnvert(purchase.getmPurchaseTime());
			}

			// A success whose developer payload differs from the key that was sent is reported as
			// failure -3 and is not saved. This relies on uniqueKey still being set from the
			// request.
			if (isSuccess && !(this.uniqueKey.Equals(purchase.getmDeveloperPayload()))) {
				// ユニークキーが違う場合は購入成功でもNGとする
				ret = false;
				message = "Failed";
				response = -3;
			}

			// Only accepted purchases enter the pending list; itemConsume_ANDROID later removes
			// them by signature.
			if (ret) {
				// 未消費リストへデータを格納
				receiptSave(purchase.getmSku(), purchase.getmOriginalJson(), purchase.getmSignature());
			}
		}

		// Reset on every reply, so a later itemPurchase(productId) generates a fresh key.
		this.uniqueKey = null;

		PurchaseResult retPurchase = new PurchaseResult(ret, message, response,
			purchase != null ? purchase.getmOriginalJson() : null,
			purchase != null ? purchase.getmSku() : null,
			dateStr,
			purchase != null ? purchase.getmSignature() : null);

		itemPurchaseCallBack(retPurchase);
	}


	// android
	public void itemConsume_ANDROID(bool isSuccess, Result result, Purchase purchase) {
		asyncFlag = false;

		string message;
		int response;
		string dateStr = null;

		if (result != null) {
			message = result.getmMessage();
			response = result.getmResponse();
		} else {
			if (isSuccess) {
				message = "Success";
				response = 0;
			} else {
				message = "Failed";
				response = -1;
			}
		}

		// The matching receipt is removed only on success. A failed consume keeps it pending, so
		// the next billingStart still reports it.
		if (isSuccess && purchase != null) {
			// 消費した場合は未消費リストからデータを削除
			receiptDelete(purchase.getmSignature());
		}

		if (purchase != null) {
			if (purchase.getmPurchaseTime() >= 0) {
				dateStr = timeFormatCnvert(purchase.getmPurchaseTime());
			}
		}

		ConsumeResult retConsume = new ConsumeResult(isSuccess, message, response,
			purchase != null ? purchase.getmOriginalJson() : null,
			purchase != null ? purchase.getmSku() : null,
			dateStr,
			purchase != null ? purchase.getmSignature() : null);
		itemConsumeCallBack(retConsume);
	}

	private void setPublicKey(string publicKey) {
		this.publicKey = publicKey;
	}

	private void setUniqueKey() {
		// The "N" format gives 32 hex digits without hyphens, so Substring(0, 32) keeps the whole
		// GUID.
		this.uniqueKey = System.Guid.NewGuid().ToString("N").Substring(0, 32);
	}

	private void setUniqueKey(string uniqueKey) {
		this.uniqueKey = uniqueKey;
	}

	public void setDebugFlag(bool debugFlag) {
		this.debugFlag = debugFlag;
	}

	public void setItemInfoUrl(string url) {
		this.itemInfoUrl = url;
	}

	public void setReceiptCheckUrl(string url) {
		this.receiptCheckUrl = url;
	}

	#endregion

	#region private関数。
	private IEnumerator itemInfoWWW() {
		_www = new WWW(itemInfoUrl);

		// Waits until the request finishes or the 60-second limit in checkTimeOut passes.
		yield return StartCoroutine(checkTimeOut(_www));

		if (_www.error != null) {
			Debug.Log("NG:" + _www.error);
		} else if (_www.isDone) {
			Debug.Log("OK:" + _www.text);
		}
	}

	private IEnumerator receiptCheckWWW(string recipt) {
		WWWForm form = new WWWForm();
		// The receipt is posted as a form field named "recipt".
		form.AddField("recipt", recipt);

		_www = new WWW(receiptCheckUrl, form);

		yield return StartCoroutine(checkTimeOut(_www));

		if (_www.error != null) {
			Debug.Log("NG:" + _www.error);
		} else if (_www.isDone) {
			Debug.Log("OK:" + _www.text);
		}
	}

	/// <summary>
	/// Yields one frame at a time until the request is done or 60 seconds of Time.time have passed.
	/// Time.time follows Time.timeScale, so a timeScale of 0 stops this clock.
	/// </summary>
	private IEnumerator checkTimeOut(WWW www){
		float requestTime = Time.time;
		while (!www.isDone){
			if (Time.time - requestTime < 60.0f){
				yield return null;
			}else{
				Debug.LogWarning("TimeOut");//タイムアウト
				break;
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// The input is milliseconds since the Unix epoch. Example: 86400000 gives 1970/01/02 00:00:00
	/// UTC, which is then shifted to local time. ToLocalTime treats the Unspecified origin as UTC.
	/// </summary>
	private String timeFormatCnvert(long purchaseTime) {
		System.DateTime origin = new System.DateTime(1970, 1, 1, 0, 0, 0);
		DateTime dateTime = origin.AddMilliseconds(purchaseTime);
		dateTime = dateTime.ToLocalTime();
		
		string date = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
		return date;
	}

	// 未消費情報の取得
	public List<ReceiptInfo> receiptCheck() {
		List<ReceiptInfo> receiptInfoList = new List<ReceiptInfo>();
		string jsonStr = EncryptionManager.GetInstance().getData(SavePath);
		// A null, empty or "[]" store yields an empty list, so allReceiptDelete's empty string
		// reads back as no receipts.
		if (jsonStr != null && !string.Empty.Equals(jsonStr) && !"[]".Equals(jsonStr)) {
			IList receiptlist = (IList)MiniJSON.Json.Deserialize(jsonStr);
			foreach (IDictionary receipt in	receiptlist) {
				Debug.Log("get receit : id = " + (string)receipt["id"] + " / receit / signature = " + (string)receipt["signature"]);
				// Each stored object must hold string values under the keys "id", "recipt" and
				// "signature".
				receiptInfoList.Add(new ReceiptInfo((string)receipt["id"], (string)receipt["recipt"], (string)receipt["signature"]));
			}
		}
		return receiptInfoList;
	}

	// 未消費情報の保存
	// id : ショップ用に作った商品ID（"TEST_ITEM_0001"などの文字列）
	// recipt : data
	// signature : 識別ID
	private void receiptSave(string id, string recipt, string signature) {
		Debug.Log("-------------------------------------------------- AltaviaBillingManager.receiptSave(id : " + id + " / recipt / signature : " + signature);
		// The whole list is reloaded and rewritten on each save.
		List<ReceiptInfo> receiptInfoList = receiptCheck();
		IList receiptlist = new List<IDictionary>();
		bool flg = false;
		Debug.LogWarning("保存前：" + receiptInfoList.Count);
		foreach (ReceiptInfo receipt in receiptInfoList) {
			// A signature that is already stored is not added again. Example: stored [s1]; saving
			// s1 keeps [s1], and saving s2 gives [s1, s2].
			if (signature.Equals(receipt.getSignatureAndroid())) {
				flg = true;
			}
			IDictionary receiptJson = new Dictionary<string, string>();
			receiptJson.Add("id", receipt.getProductId());
			receiptJson.Add("recipt", receipt.getReceipt());
			receiptJson.Add("signature", receipt.getSignatureAndroid());
			receiptlist.Add(receiptJson);
		}
		// A null or empty signature is never stored, but the existing entries are still rewritten.
		if (!flg && signature != null && !signature.Equals(string.Empty)) {
			IDictionary receiptJson = new Dictionary<string, string>();
			receiptJson.Add("id", id);
			receiptJson.Add("recipt", recipt);
			receiptJson.Add("signature", signature);
			receiptlist.Add(receiptJson);
		}
		string json = Json.Serialize(receiptlist);
		EncryptionManager.GetInstance().savaData(json, SavePath);
		Debug.LogWarning("保存後：" + receiptlist.Count);
	}

	// 未消費情報の削除
	// signature : 識別ID
	private void receiptDelete(string recipt) {
		Debug.Log("-------------------------------------------------- AltaviaBillingManager.receiptDelete(recipt : " + recipt);
		List<ReceiptInfo> receiptInfoList = receiptCheck();
		IList receiptlist = new List<IDictionary>();
		Debug.LogWarning("削除前：" + receiptInfoList.Count);
		foreach (ReceiptInfo receipt in receiptInfoList) {
			IDictionary receiptJson = new Dictionary<string, string>();
			receiptJson.Add("id", receipt.getProductId());
			receiptJson.Add("recipt", receipt.getReceipt());
			receiptJson.Add("signature", receipt.getSignatureAndroid());
			receiptlist.Add(receiptJson);
		}

		if (receiptlist != null) {
			// The loop walks backwards so RemoveAt does not shift unvisited entries. Every entry
			// with that signature is removed.
			for (int i = receiptlist.Count - 1; i >= 0; i--) {
				IDictionary receiptJson = (IDictionary)receiptlist[i];
				if (((string)receiptJson["signature"]).Equals(recipt)) {
					receiptlist.RemoveAt(i);
				}
			}

			string json = Json.Serialize(receiptlist);

			EncryptionManager.GetInstance().savaData(json, SavePath);

			Debug.LogWarning("削除後：" + receiptlist.Count);
		}
	} 

	// 全ての未消費情報の削除
	// 退会時使用
	public void allReceiptDelete() {
		// Writing an empty string clears all pending receipts, because receiptCheck reads it as an
		// empty list.
		EncryptionManager.GetInstance().savaData(string.Empty, SavePath);
	}
#endregion

#region private関数(各種コールバックメソッド)。
#endregion
}
