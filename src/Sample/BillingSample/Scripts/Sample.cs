/*
 * Drives the billing flow on top of the instance from AltaviaBillingManager.GetInstance(): public
 * methods forward start, item lookup, purchase, receipt check and consume requests to it, and four
 * handlers subscribed to its callback events react to the results. A successful start requests
 * info for four fixed product IDs, and the lookup handler consumes any product still flagged as
 * purchased, so owned items are cleared after each start. Failures are reported by printing a
 * message chosen by result code.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sample : MonoBehaviour {
    private static Sample _instance;

    /// <summary>
    /// 消費前のアイテム
    /// </summary>
    private List<string> id = new List<string>();

    /// <summary>
    /// Handlers are added here and removed in OnDisable so a disabled Sample receives no results
    /// and enabling it again does not add them twice.
    /// </summary>
    void OnEnable()
    {
        AltaviaBillingManager.GetInstance().billingStartCallBack += initCallBack;
        AltaviaBillingManager.GetInstance().getItemInfoCallBack += getProductInfoCallBack;
        AltaviaBillingManager.GetInstance().itemPurchaseCallBack += itemPurchaseCallBack;
        AltaviaBillingManager.GetInstance().itemConsumeCallBack += itemConsumeCallBack;
    }

    void OnDisable()
    {
        AltaviaBillingManager.GetInstance().billingStartCallBack -= initCallBack;
        AltaviaBillingManager.GetInstance().getItemInfoCallBack -= getProductInfoCallBack;
        AltaviaBillingManager.GetInstance().itemPurchaseCallBack -= itemPurchaseCallBack;
        AltaviaBillingManager.GetInstance().itemConsumeCallBack -= itemConsumeCallBack;
    }
    // Use this for initialization
    void Start()
    {
		// Keeps this object, and with it its event subscriptions, alive across scene loads.
		DontDestroyOnLoad (this);
    }
        
    /// <summary>
    /// Sampleのシングルトンインスタンスの作成.
    /// </summary>
    /// <returns>Sample</returns>
    public static Sample GetInstance()
    {
        // Created lazily on first call as a new GameObject named Sample; later calls return the
        // same component.
        if (_instance == null)
        {
            GameObject managerGameObj = new GameObject("Sample");
            _instance = managerGameObj.AddComponent<Sample>();
        }
        return _instance;
    }

    /// <summary>
    /// 課金処理のスタート用メソッド.
    /// </summary>
    /// <param name="debugFlag"> debugをする場合は「true」、debugをしない場合「false」.</param>
	/// <param name="base64EncodedPublicKey">(Android) デベロッパーサイトに登録してある認証キーを入力.</param>
    public void billingStart(bool debugFlag, string base64EncodedPublicKey)
    {
        AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
        // The debug flag is set before billing is started with the key.
        tabm.setDebugFlag(debugFlag);
        tabm.billingStart(base64EncodedPublicKey);
    }

    /// <summary>
    /// アイテム情報取得処理非同期用メソッド.
    /// </summary>
    /// <param name="idList">取得するアイテムidリスト</param>
    public void getProductList(List<string> idList)
    {
        AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
        // Nothing is returned here; product info is handled in the subscribed
        // getProductInfoCallBack.
        tabm.getItemInfoAsync(idList);
    }

    /// <summary>
    /// アイテム情報取得処理.
    /// </summary>
    /// <returns>アイテム情報</returns>
    /// <param name="idList">取得するアイテムidリスト</param>
    public List<ProductInfo> productList(List<string> idList)
    {
        AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
        // The list comes straight back from the manager, with no callback involved.
        List<ProductInfo> productInfo = tabm.getItemInfo(idList);
        return productInfo;
    }


    /// <summary>
    /// アイテム購入処理.
    /// </summary>
	/// <param name="productId">購入するアイテムID</param>
    public void itemPurchase(string productId)
    {
        AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
		tabm.itemPurchase(productId);
    }

	/// <summary>
	/// レシートのチェック処理.
	/// </summary>
	/// <param name="receipt">PurchaseResult.getReceipt</param>
	public void receiptCheck(string receipt)
	{
		AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
		tabm.receiptCheck(receipt);
	}


    /// <summary>
    /// Android用 アイテム消費処理.
    /// </summary>
	/// <param name="purchaseResult">購入処理の結果</param>
    public void itemConsume(PurchaseResult purchaseResult)
    {
        AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
        // Only the product ID from the purchase result is passed on; the receipt and signature are
        // not used.
        tabm.itemConsume_Android(purchaseResult.getProductId());
    }


    /// <summary>
    /// 初期化処理のコールバック
    /// </summary>
    /// <param name="initResult"></param>
    public void initCallBack(InitResult initResult)
    {
        if (initResult.getIsSuccess())
        {
            //--課金初期処理成功処理
            print("課金init処理成功しました");
			// Clearing first keeps the list at exactly four IDs even when init succeeds more than
			// once.
			id.Clear();
			id.Add("jp.co.bririrel.billing.test.tier1");  
			id.Add("jp.co.bririrel.billing.test.tier2");
			id.Add("jp.co.bririrel.billing.test.tier3");
			id.Add("jp.co.bririrel.billing.test.tier4");
            //アイテム情報を取得する
            AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
			// The async lookup's outcome comes back through the info callback this object
			// subscribed to.
			tabm.getItemInfoAsync(id);

        }
        else
        {
            //課金初期処理失敗
            switch (initResult.getCode())
            {
                case -1://Purchase_ERROR
                    print("課金init処理失敗しました");
                    break;
                case -2://ASYNCACTIVE
                    print("既に別のAsync処理が動作しているため実行できません");
                    break;
                case -3://Purchase_PRODUCTINFO_INCOMPLETE
                    print("課金処理サポートチェックでエラーが起きました");
                    break;
                default:
                    print(initResult.getMessage());
                    break;
            }
        }
    }

    /// <summary>
    /// アイテム情報取得処理のコールバック
    /// </summary>
    /// <param name="productResult"></param>
    public void getProductInfoCallBack(ProductResult productResult)
    {

        List<ProductInfo> productInfo = productResult.getProductInfo();
        if (productResult.getIsSuccess())
        {
            //--アイテム情報取得処理成功処理
            print("アイテム情報取得処理成功しました");
            // Every product still flagged as purchased gets its own consume request.
            foreach (ProductInfo info in productInfo)
            {
                //アイテムを持っている場合（消費されていない）情報を取ってきたら、消費する
                if (info.getPurchasedFlag())
                {
                    AltaviaBillingManager tabm = AltaviaBillingManager.GetInstance();
                    tabm.itemConsume_Android(info.getProductId());
                }
            }
        }
        else
        {
            //--アイテム情報取得処理失敗処理
            switch (productResult.getCode())
            {
                case -1://Purchase_ERROR
                    print("アイテム情報取得処理失敗しました");
                    break;
                case -2://ASYNCACTIVE
                    print("既に別のAsync処理が動作しているため実行できません");
                    break;
                default:
                    print(productResult.getMessage());
                    break;
            }
        }

    }

    /// <summary>
    /// アイテム購入処理のコールバック
    /// </summary>
    /// <param name="purchaseResult"></param>
    public void itemPurchaseCallBack(PurchaseResult purchaseResult)
    {
        // Success only logs; nothing here consumes the item or checks its receipt, which
        // itemConsume and receiptCheck do when called separately.
        if (purchaseResult.getIsSuccess())
        {
            //--アイテム購入処理成功処理
            print("アイテム購入処理成功しました");
        }
        else
        {
            // Unlisted codes fall through to printing the result's message.
            switch (purchaseResult.getCode())
            {
                case -1://Purchase_ERROR
                    print("アイテム購入処理失敗しました");
                    break;
                case -2://ASYNCACTIVE
                    print("既に別のAsync処理が動作しているため実行できません");
                    break;
                case -3://SignatureNOMATCH
                    print("signatureが一致しませんでした");
                    break;
                case 7://ITEM_ALREADY_OWNED
                    print("アイテムが既に購入されています");
                    break;
                case -1005://USER_CANCELLED
                    print("ユーザからキャンセルされました");
                    break;
                default:
                    print(purchaseResult.getMessage());
                    break;
            }
        }
    }

    /// <summary>
    /// アイテム消費処理のコールバック
    /// </summary>
    /// <param name="consumeResult"></param>
    public void itemConsumeCallBack(ConsumeResult consumeResult)
    {
        // Only logs; no state in this class changes on either outcome.
        if (consumeResult.getIsSuccess())
        {
            //--アイテム消費処理成功処理
            print("アイテム消費処理成功しました");
        }
        else
        {
            switch (consumeResult.getCode())
            {
                case -1://Purchase_ERROR
                    print("アイテム消費処理失敗しました");
                    break;
                case -2://ASYNCACTIVE
                    print("既に別のAcync処理が動作しているため実行できません");
                    break;
                default:
                    print(consumeResult.getMessage());
                    break;
            }
        }
    }
}
