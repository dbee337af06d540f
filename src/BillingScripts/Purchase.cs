/*
 * Carries one billing purchase record, built either from explicit values or from a parsed JSON
 * dictionary whose keys match the field names; getters expose every field. A null dictionary gives
 * null strings and -1 for time and state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Purchase {

	private string mItemType;
	private string mOrderId;
	private string mPackageName;
	private string mSku;
	private long mPurchaseTime;
	private int mPurchaseState;
	private string mDeveloperPayload;
	private string mToken;
	private string mOriginalJson;
	private string mSignature;

	public Purchase(string mItemType,
		string mOrderId,
		string mPackageName,
		string mSku,
		long mPurchaseTime,
		int mPurchaseState,
		string mDeveloperPayload,
		string mToken,
        string mOriginalJson,
        string mSignature)
	{
		this.mItemType = mItemType;
		this.mOrderId = mOrderId;
		this.mPackageName = mPackageName;
		this.mSku = mSku;
		this.mPurchaseTime = mPurchaseTime;
		this.mPurchaseState = mPurchaseState;
		this.mDeveloperPayload = mDeveloperPayload;
		this.mToken = mToken;
		this.mOriginalJson = mOriginalJson;
        this.mSignature = mSignature;
	}

    /// <summary>
    /// Expects the dictionary form JsonDeserialize builds with MiniJSON, where JSON integers arrive
    /// boxed as long.
    /// </summary>
    public Purchase(System.Collections.IDictionary mPurchase)
    {
        if (null == mPurchase)
        {
            this.mItemType = null;
            this.mOrderId = null;
            this.mPackageName = null;
            this.mSku = null;
            // -1 marks time and state as absent, since these fields are value types and cannot be
            // null.
            this.mPurchaseTime = -1;
            this.mPurchaseState = -1;
            this.mDeveloperPayload = null;
            this.mToken = null;
            this.mOriginalJson = null;
            this.mSignature = null;
        }
        else
        {
            // A missing string key casts to null without error.
            this.mItemType = (string)mPurchase["mItemType"];
            this.mOrderId = (string)mPurchase["mOrderId"];
            this.mPackageName = (string)mPurchase["mPackageName"];
            this.mSku = (string)mPurchase["mSku"];
            // Unboxing needs the value to be exactly a long, so mPurchaseTime must be present and
            // an integer; a missing key makes the unbox throw.
            this.mPurchaseTime = (long)mPurchase["mPurchaseTime"];
            // Convert is used because the state arrives as a boxed long, for example 0L, which a
            // direct (int) cast cannot unbox; Convert turns it into 0.
            this.mPurchaseState = System.Convert.ToInt32(mPurchase["mPurchaseState"]);
            this.mDeveloperPayload = (string)mPurchase["mDeveloperPayload"];
            this.mToken = (string)mPurchase["mToken"];
            this.mOriginalJson = (string)mPurchase["mOriginalJson"];
            this.mSignature = (string)mPurchase["mSignature"];
        }
    }

    public string getmItemType()
    {
        return this.mItemType;
    }

    public string getmOrderId()
    {
        return this.mOrderId;
    }

    public string getmPackageName()
    {
        return this.mPackageName;
    }

    public string getmSku()
    {
        return this.mSku;
    }

    public long getmPurchaseTime()
    {
        return this.mPurchaseTime;
    }

    public int getmPurchaseState()
    {
        return this.mPurchaseState;
    }

    public string getmDeveloperPayload()
    {
        return this.mDeveloperPayload;
    }

    public string getmToken()
    {
        return this.mToken;
    }

    public string getmOriginalJson()
    {
        return this.mOriginalJson;
    }

    public string getmSignature()
    {
        return this.mSignature;
    }
}
