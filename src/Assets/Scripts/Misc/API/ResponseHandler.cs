/*
 * Classifies one HTTPPacket's response into a RESPONSE_STATE. Validate first rules out transport
 * errors and unparseable JSON, then copies server time and season decoration into the
 * UserDataManager proxy. It then tests the predicates in a fixed order and returns the first
 * match, checking asset bundle updates only after success. Each predicate deserializes the string
 * again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MasterData;

public class ResponseHandler
{
	const string ERROR_CODE     = "error_code";
	const string REVIEW_VERSION = "is_review_version";
	const string ENABLE_VERSION = "is_enable_version";
	const string RETRY          = "retry";
	
	/// <summary>
	/// Set once by the constructor; Validate reads its response and error.
	/// </summary>
	HTTPPacket   m_PacketToValidate;
		
	public ResponseHandler( HTTPPacket packet)
	{
		m_PacketToValidate = packet;
	}
	
	public RESPONSE_STATE Validate()
	{
		var response = (String)m_PacketToValidate.response;
		// A non-empty transport error wins before the response body is examined.
		if( !String.IsNullOrEmpty( m_PacketToValidate.error))
		{
			return RESPONSE_STATE.NO_RESPONSE;
		}
		if( !IsValidJson( response))
		{
			return RESPONSE_STATE.INVALID_JSON;
		}

		// response is valid json from here
		GetData( response);
		// The order decides the result: error_code 10000 with retry 3 returns FORCE_TO_TITLE
		// because that check precedes the success check, and a false is_enable_version beats every
		// retry or success state.
		if( IsMaintainenceMode( response))
		{
			return RESPONSE_STATE.MAINTENENCE;
		}
		else if( IsUpdateVersionExists( response))
		{
			return RESPONSE_STATE.VERSION_UPDATE;
		}
		else if( IsForceToTitle( response))
		{
			return RESPONSE_STATE.FORCE_TO_TITLE;
		}
		else if( IsRetryAble( response))
		{
			return RESPONSE_STATE.FAIL_AND_RETRYABLE;
		}
		else if( IsRetryProhibited( response))
		{
			return RESPONSE_STATE.FAIL_AND_RETRY_PROHIBITED;
		}
		else if( IsResponseSucceed(response))
		{
			if( IsAssetBundleUpdate( response))
			{
				return RESPONSE_STATE.ASSET_BUNDLE_UPDATE;
			}
		
			return RESPONSE_STATE.NORMAL;
		}
		// Reached when no rule matched, for example error_code 20000 with retry 0 and
		// is_enable_version true.
		return RESPONSE_STATE.NONE;
	}
	
	bool IsMaintainenceMode( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		var errorCode = responseData.CastChildWith<long>(ERROR_CODE);
		
		if( errorCode == 0)
			return false;
			
		return errorCode == 99999;	
	}
	
	bool IsUpdateVersionExists( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		var enableVersion = responseData.CastChildWith<bool>(ENABLE_VERSION);
		return !enableVersion;
	}
	
	bool IsForceToTitle( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		// The long is narrowed to int before comparing; retry 3 maps to FORCE_TO_TITLE, 1 to
		// FAIL_AND_RETRYABLE and 2 to FAIL_AND_RETRY_PROHIBITED.
		int retryCount = (int)responseData.CastChildWith<long>(RETRY);
			
		return retryCount == 3;
	}
	
	bool IsRetryAble( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		int retryCount = (int)responseData.CastChildWith<long>(RETRY);
			
		return retryCount == 1;
	}
	
	bool IsRetryProhibited( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		int retryCount = (int)responseData.CastChildWith<long>(RETRY);
			
		return retryCount == 2;
	}

	bool IsResponseSucceed( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		var errorCode = responseData.CastChildWith<long>(ERROR_CODE);
		
		if( errorCode == 0)
			return false;
			
		return errorCode == 10000;
	}
	
	bool IsValidJson( string json)
	{
		if( String.IsNullOrEmpty(json))
			return false;

		// Non-empty text that does not deserialize to a dictionary fails here.
		if( MiniJSON.Json.Deserialize<IDictionary>(json) == null)
			return false;
					
		return true;
	}
	
	bool IsAssetBundleUpdate( string json)
	{
		var responseData = MiniJSON.Json.Deserialize<IDictionary>(json);
		// Read only once success is confirmed; ResourceManager.IsAssetUpdated decides the result
		// from this string.
		var bundleVersion = (string)responseData["bundle_version"];
		
		return ResourceManager.IsAssetUpdated(bundleVersion);
	}
	
	void GetData( string json)
	{
		// Runs on every valid JSON response before classification, so maintenance and error
		// responses also refresh these proxy values.
		var retData = MiniJSON.Json.Deserialize<IDictionary>(json);
		
		if(retData.Contains("server_date_time"))
		{
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.DateTimeFromServer = (string)retData["server_date_time"];
		}
		else
		{
			// An absent key resets the value to empty rather than keeping the previous one.
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.DateTimeFromServer = string.Empty;
		}
		
		// Season Decoration
		if(retData.Contains("season_decoration"))
		{
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration = (int)((long)retData["season_decoration"]);
		}
		else
		{
			// Likewise reset to 0 when absent; a present value is unboxed as long, then narrowed
			// to int.
			StaticMonoBehaviour<UserDataManager>.instance.Proxy.SeasonDecoration = 0;
		}
		

	}
}
