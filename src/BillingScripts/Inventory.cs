/*
 * Wraps the two results of a billing inventory query, product details and unconsumed purchases,
 * each keyed by string; the getters return the very dictionaries passed to the constructor.
 */
using System.Collections.Generic;

/// <summary>
/// アイテム情報取得結果（商品情報と未消費の購入情報）
/// </summary>
[System.Serializable]
public class Inventory {

	private Dictionary<string, SkuDetails> mSkuMap;
	private Dictionary<string, Purchase> mPurchaseMap;

	public Inventory(Dictionary<string, SkuDetails> mSkuMap, Dictionary<string, Purchase> mPurchaseMap)
	{
		this.mSkuMap = mSkuMap;
		this.mPurchaseMap = mPurchaseMap;
	}

	public Dictionary<string, SkuDetails> getMSkuMDic()
	{
		return this.mSkuMap;
	}

	public Dictionary<string, Purchase> getMPurchaseDic()
	{
		return this.mPurchaseMap;
	}
}
