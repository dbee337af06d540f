/*
 * Holds one product's store listing fields, read by key from a parsed JSON dictionary and exposed
 * through getters; a null dictionary leaves every field null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkuDetails {

	private string mItemType;
	private string mSku;
	private string mType;
	private string mPrice;
	private string mTitle;
	private string mDescription;
	private string mJson;

	public SkuDetails(System.Collections.IDictionary skuDetailDic)
	{
        if (null == skuDetailDic)
        {
            this.mItemType = null;
            this.mSku = null;
            this.mType = null;
            this.mPrice = null;
            this.mTitle = null;
            this.mDescription = null;
            this.mJson = null;
        }
        else
        {
            // Each value is cast to string, so a key missing from the dictionary yields null,
            // while a value of another type makes the cast throw.
            this.mItemType = (string)skuDetailDic["mItemType"];
            this.mSku = (string)skuDetailDic["mSku"];
            this.mType = (string)skuDetailDic["mType"];
            // The price stays the text the JSON carries; no number is parsed from it.
            this.mPrice = (string)skuDetailDic["mPrice"];
            this.mTitle = (string)skuDetailDic["mTitle"];
            this.mDescription = (string)skuDetailDic["mDescription"];
            this.mJson = (string)skuDetailDic["mJson"];
        }
	}

	public string getmItemType()
	{
		return this.mItemType;
	}

	public string getmSku()
	{
		return this.mSku;
	}

	public string getmType()
	{
		return this.mType;
	}

	public string getmPrice()
	{
		return this.mPrice;
	}

	public string getmTitle()
	{
		return this.mTitle;
	}

	public string getmDescription()
	{
		return this.mDescription;
	}

	public string getmJson()
	{
		return this.mJson;
	}

}
