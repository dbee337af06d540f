/*
 * Wraps the billing component in a singleton that turns each asynchronous request into a busy flag
 * plus a stored result. Awake first tries to initialise the Android billing component; if that
 * throws AndroidJavaException, the message is kept as m_PluginError. It then adds the billing
 * component and subscribes the four handlers to its callbacks. Each request sets IsBusy. If the
 * plugin failed, the request calls the matching handler at once with a failure result (code -1).
 * Otherwise it forwards the request. Handlers store the result and clear IsBusy, so callers poll
 * IsBusy and then read the matching result.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金処理（AltaviaBillingManager 経由でストアの初期化・商品情報取得・購入・消費を行い、結果を保持する）
/// 各処理は非同期で、IsBusy が false になったら結果を参照する
/// </summary>
public class PurchaseManager : StaticMonoBehaviour<PurchaseManager>
{
	/// <summary>初期化の結果</summary>
	public InitResult m_InitResult { get; private set; }

	/// <summary>商品情報取得の結果</summary>
	public ProductResult m_ProductResult { get; private set; }

	/// <summary>購入の結果</summary>
	public PurchaseResult m_PurchaseResult { get; private set; }

	/// <summary>消費の結果</summary>
	public ConsumeResult m_ConsumeResult { get; private set; }

	/// <summary>処理中</summary>
	public bool IsBusy { get; private set; }

	private AltaviaBillingManager m_Billing;

	/// <summary>課金プラグインが見つからなかった時の理由（見つかった時は null）</summary>
	private string m_PluginError;

	protected override bool Awake()
	{
		if (!base.Awake())
		{
			return false;
		}

		AltaviaAndroidBillingManager android = gameObject.AddComponent<AltaviaAndroidBillingManager>();
		try
		{
			android.init(android);
		}
		catch (AndroidJavaException e)
		{
			m_PluginError = e.Message;
		}

		m_Billing = gameObject.AddComponent<AltaviaBillingManager>();
		m_Billing.init(m_Billing);
		m_Billing.billingStartCallBack += OnInit;
		m_Billing.getItemInfoCallBack += OnProduct;
		m_Billing.itemPurchaseCallBack += OnPurchase;
		m_Billing.itemConsumeCallBack += OnConsume;
		return true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void billingStart(bool debugFlag, string publicKey)
	{
		// IsBusy is set before the plugin check so that the immediate failure path below also ends
		// with IsBusy false.
		IsBusy = true;
		if (m_PluginError != null)
		{
			// A failure result reports no unconsumed purchases and carries an empty receipt list
			// instead of null.
			OnInit(new InitResult(false, m_PluginError, -1, false, new List<ReceiptInfo>()));
			return;
		}
		m_Billing.setDebugFlag(debugFlag);
		m_Billing.billingStart(publicKey);
	}

	/// <summary>
	/// 商品情報の取得
	/// </summary>
	public void getProductList(List<string> productIdList)
	{
		IsBusy = true;
		if (m_PluginError != null)
		{
			OnProduct(new ProductResult(false, m_PluginError, -1, new List<ProductInfo>()));
			return;
		}
		m_Billing.getItemInfoAsync(productIdList);
	}

	/// <summary>
	/// 購入
	/// </summary>
	public void itemPurchase(string productId)
	{
		IsBusy = true;
		if (m_PluginError != null)
		{
			// A purchase failure carries null receipt, product ID, date and signature.
			OnPurchase(new PurchaseResult(false, m_PluginError, -1, null, null, null, null));
			return;
		}
		m_Billing.itemPurchase(productId);
	}

	/// <summary>
	/// 購入した商品の消費
	/// </summary>
	public void itemConsume(PurchaseResult purchaseResult)
	{
		// Both public overloads reduce to the product ID, which is all that a consume request
		// sends on.
		itemConsume(purchaseResult.getProductId());
	}

	/// <summary>
	/// 未消費で残っていた商品の消費
	/// </summary>
	public void itemConsume(ReceiptInfo receiptInfo)
	{
		itemConsume(receiptInfo.getProductId());
	}

	private void itemConsume(string productId)
	{
		IsBusy = true;
		if (m_PluginError != null)
		{
			// A consume failure keeps productId so the caller can tell which item failed.
			OnConsume(new ConsumeResult(false, m_PluginError, -1, null, productId, null, null));
			return;
		}
		m_Billing.itemConsume_Android(productId);
	}

	private void OnInit(InitResult result)
	{
		m_InitResult = result;
		IsBusy = false;
	}

	private void OnProduct(ProductResult result)
	{
		m_ProductResult = result;
		IsBusy = false;
	}

	private void OnPurchase(PurchaseResult result)
	{
		m_PurchaseResult = result;
		IsBusy = false;
	}

	private void OnConsume(ConsumeResult result)
	{
		m_ConsumeResult = result;
		IsBusy = false;
	}
}
