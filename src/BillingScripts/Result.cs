/*
 * Holds a response code and message read from a JSON dictionary; a null dictionary gives -1 and an
 * empty message, and callers treat response 0 as success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Result {
	
	public Result(System.Collections.IDictionary mResult)
	{
        if (null == mResult)
        {
            mResponse = -1;
            mMessage = string.Empty;
        }
        else
        {
            this.mResponse = System.Convert.ToInt32(mResult["mResponse"]);
            this.mMessage = (string)mResult["mMessage"];
        }
	}

	private int mResponse;
	private string mMessage;
	public int getmResponse() 
	{
		return mResponse;
	}
	public string getmMessage()
	{
		return mMessage;
	}

}
