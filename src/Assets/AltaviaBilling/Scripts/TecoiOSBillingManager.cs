/*
 * Connects Unity to a native iOS billing library through "__Internal" P/Invoke stubs. init stores
 * the instance and creates a native manager handle, passing the GameObject's name; every static
 * request method passes that handle to its native function. The on* methods take JSON strings,
 * parse them with MiniJSON into TransactionInfo or PaymentInfo, and raise requestProductCallBack
 * or purchaseCallBack. Purchased, failed, restored and error messages all raise purchaseCallBack,
 * so only the parsed content tells them apart. init must run before any static call, since each
 * one uses the stored handle.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System;
using System.Collections.Generic;

public class TecoiOSBillingManager : MonoBehaviour {

	#region delegate
	/// <summary>
	/// Pairs a parsed Result with a parsed Transaction; either is null when the message parses to
	/// null.
	/// </summary>
	public class TransactionInfo {
		public Result result;
		public Transaction transactionInfo;
		public TransactionInfo(Result result, Transaction transactionInfo) {
			this.result = result;
			this.transactionInfo = transactionInfo;
		}
	}

	public class PaymentInfo {
		public Result result;
		public List<ProductInfo> productInfo;
		public PaymentInfo(Result result, List<ProductInfo> productInfo) {
			this.result = result;
			this.productInfo = productInfo;
		}
	}

	/// <summary>
	/// Missing keys leave message null and resultCode 0. Convert.ToInt32 accepts whatever numeric
	/// type the parser produced.
	/// </summary>
	public class Result {
		public string message;
		public int resultCode;
		public Result(IDictionary mResult) {
			if (mResult != null) {
				if (mResult["message"] != null) {
					this.message = (string)mResult["message"];
				}
				if (mResult["resultCode"] != null) {
					this.resultCode = Convert.ToInt32(mResult["resultCode"]);
				}
			}
		}
	}

	public class Transaction {
		public string identifier;
		public string date;
		public string receipt;
		/// <summary>
		/// Each field stays null when its key is absent or null; present values must be strings to
		/// cast.
		/// </summary>
		public Transaction(IDictionary mTransaction) {
			if (mTransaction != null) {
				if (mTransaction["identifier"] != null) {
					this.identifier = (string)mTransaction["identifier"];
				}
				if (mTransaction["date"] != null) {
					this.date = (string)mTransaction["date"];
				}
				if (mTransaction["receipt"] != null) {
					this.receipt = (string)mTransaction["receipt"];
				}
			}
		}
	}

	/// <summary>
	/// Inside this class, the name ProductInfo refers to this nested type and not to the
	/// ProductInfo type used by AltaviaBillingManager.
	/// </summary>
	public class ProductInfo {
		public string price;
		public string identifier;
		public string title;
		public string description;
		public string local;
		public ProductInfo(IDictionary productInfo) {
			if (productInfo != null) {
				if (productInfo["price"] != null) {
					this.price = (string)productInfo["price"];
				}
				if (productInfo["identifier"] != null) {
					this.identifier = (string)productInfo["identifier"];
				}
				if (productInfo["title"] != null) {
					this.title = (string)productInfo["title"];
				}
				if (productInfo["description"] != null) {
					this.description = (string)productInfo["description"];
				}
				if (productInfo["local"] != null) {
					this.local = (string)productInfo["local"];
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Handle returned by _billing_init and shared by every static call; it stays IntPtr.Zero until
	/// init runs.
	/// </summary>
	static IntPtr billingNativeManager;

	static TecoiOSBillingManager _instance;

	private static string myGameObj = "TecoiOSBillingManager";

	/// <summary>
	/// Starts with an empty handler, so raising the event needs no subscriber.
	/// </summary>
	public event Action<PaymentInfo> requestProductCallBack = delegate {};

	public event Action<TransactionInfo> purchaseCallBack = delegate {};
	public event Action<TransactionInfo> finishPurchaseCallBack = delegate {};

	#region UnityAPI

	void Start () {
	}

	#endregion

	#region public Method

	public static TecoiOSBillingManager GetInstance() {
		return _instance;
	}

	public void init(TecoiOSBillingManager tibm) {
		_instance = tibm;
		// The GameObject's name and false are passed as the native init arguments.
		billingNativeManager = _billing_init(((UnityEngine.Object)gameObject).name, false);
	}

	/// <summary>
	/// 課金ができるか？
	/// </summary>
	/// <returns></returns>
	public static bool canMakePurchase() {
		return _canMakePurchase(billingNativeManager);
	}

	/// <summary>
	/// Itunesコネクト以外に設定をしている場合に実行しておく必要がある。
	/// </summary>
	public static void initPurchase() {
		_init_purchase(billingNativeManager);
	}

	public static void requestProductData(string pID) {
		_request_product_data(billingNativeManager, pID);
	}

	public static void requestProductsData(string[] pIDs) {
		// The array length is passed along because the native function receives the IDs as a bare
		// array.
		_request_product_data_multiple(billingNativeManager, pIDs, pIDs.Length);
	}

	public static PaymentInfo requestProductsDataSync(string[] pIDs) {
		// Blocks until the native function returns a JSON reply, then parses it the same way
		// onProductResult does.
		string message = _request_product_data_multiple_sync(billingNativeManager, pIDs, pIDs.Length);
		PaymentInfo data = getPaymentInfoStatic(message);
		return data;
	}

	public static void startPurchase(string pID) {
		_start_inapp_purchase(billingNativeManager, pID);
	}

	/// <summary>
	/// DEBUGログをだすか？
	/// </summary>
	/// <param name="flag"></param>
	public static void setDebug(bool flag) {
		_setDebugLog(billingNativeManager, flag);
	}
	#endregion

	#region callback
	public void onProductResult(string message) {
		PaymentInfo paymentInfo = getPaymentInfo(message);

		if (requestProductCallBack != null) {
			requestProductCallBack(paymentInfo);
		}
	}
	
	/// <summary>
	/// Parses the message without raising any event.
	/// </summary>
	public void onPurchaing(string message) {
		TransactionInfo data = getTransactionInfo(message);
	}
	
	public void onPurchased(string message) {
		TransactionInfo data = getTransactionInfo(message);
		if (purchaseCallBack != null) {
			purchaseCallBack(data);
			return;
		}
	}
	
	public void onPurchaseFailed(string message) {
		TransactionInfo data = getTransactionInfo(message);

		if (purchaseCallBack != null) {
			purchaseCallBack(data);
			return;
		}
	}
	
	public void onPurchaseRestored(string message) {
		TransactionInfo data = getTransactionInfo(message);
		if (purchaseCallBack != null) {
			purchaseCallBack(data);
			return;
		}
	}
	
	public void onPurchaseError(string message) {
		TransactionInfo data = getTransactionInfo(message);

		if (purchaseCallBack != null) {
			purchaseCallBack(data);
			return;
		}
	}
	
	public void onRemoveTransaction(string message) {
		TransactionInfo data = getTransactionInfo(message);
	}
	#endregion

	#region トランザクション情報の取得
	// トランザクション情報の取得
	public TransactionInfo getTransactionInfo(string message) {
		// When the message parses to null, both parts stay null, but a TransactionInfo is still
		// returned, so subscribers must handle null fields.
		IDictionary infoJson = (IDictionary)Json.Deserialize(message);
		Result resultClass = null;
		Transaction transactionClass = null;
		if (infoJson != null) {
			resultClass = new Result((IDictionary)infoJson["Result"]);
			transactionClass = new Transaction((IDictionary)infoJson["TransactionInfo"]);
		}
		TransactionInfo info = new TransactionInfo(resultClass, transactionClass);
		return info;
	}
	#endregion

	#region 商品情報リストの取得
	public PaymentInfo getPaymentInfo(string message) {
		IDictionary infoJson = (IDictionary)Json.Deserialize(message);
		Result resultClass = null;
		List<ProductInfo> productInfoClass = new List<ProductInfo>();
		if (infoJson != null) {
			resultClass = new Result((IDictionary)infoJson["Result"]);
			// Whenever the message is an object, a "ProductInfo" array is expected. Each element
			// becomes one ProductInfo, and an empty array gives an empty list with Result still
			// set.
			IList productInfoJson = (IList)infoJson["ProductInfo"];
			foreach (IDictionary productInfo in	productInfoJson) {
				ProductInfo tmpClass = new ProductInfo(productInfo);
				productInfoClass.Add(tmpClass);
			}
			
		}
		PaymentInfo info = new PaymentInfo(resultClass, productInfoClass);
		return info;
	}

	/// <summary>
	/// Same parsing as getPaymentInfo, but static so requestProductsDataSync can use it without an
	/// instance.
	/// </summary>
	public static PaymentInfo getPaymentInfoStatic(string message) {
		IDictionary infoJson = (IDictionary)Json.Deserialize(message);
		Result resultClass = null;
		List<ProductInfo> productInfoClass = new List<ProductInfo>();
		if (infoJson != null) {
			resultClass = new Result((IDictionary)infoJson["Result"]);
			IList productInfoJson = (IList)infoJson["ProductInfo"];
			foreach (IDictionary productInfo in	productInfoJson) {
				ProductInfo tmpClass = new ProductInfo(productInfo);
				productInfoClass.Add(tmpClass);
			}
			
		}
		PaymentInfo info = new PaymentInfo(resultClass, productInfoClass);
		return info;
	}
	#endregion

	#region Stub
	// Unityネイティブ機能とのデータ連携用クラス。参照渡しができないのでstubでネイティブ側に値をつなぐ

    [System.Runtime.InteropServices.DllImport ("__Internal")]
    static extern IntPtr _billing_init(string gameObject, bool transparent);

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern void _setDebugLog(IntPtr instance, bool flag);

    [System.Runtime.InteropServices.DllImport ("__Internal")]
    static extern bool _canMakePurchase(IntPtr instance);

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern void _init_purchase(IntPtr instance);

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern void _start_inapp_purchase(IntPtr instance, string pID);

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern void _request_product_data(IntPtr instance, string pID);

	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern void _request_product_data_multiple(IntPtr instance, string[] pIDs, int strSize);

	/// <summary>
	/// Returns the JSON reply that requestProductsDataSync parses.
	/// </summary>
	[System.Runtime.InteropServices.DllImport ("__Internal")]
	static extern string _request_product_data_multiple_sync(IntPtr instance, string[] pIDs, int strSize);

	#endregion

}
