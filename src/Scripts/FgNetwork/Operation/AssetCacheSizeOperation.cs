/*
 * Reads the limit field of the asset_cache_size table inside api_return and writes it to the user
 * data proxy as the asset cache size limit.
 */
using System.Collections;
using System.Collections.Generic;
using ApiData;
using MasterData;

public class AssetCacheSizeResponseParam : ResponseUnpack
{

	public AssetCacheSizeResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		// 親クラスの処理を呼び出す
		base.Unpack(json);

		// dictionary 解析
		Dictionary<string, object> apiData = (Dictionary<string, object>)m_Data;
		IDictionary retDataDict = MasterData.Utility.GetChildAsDict(apiData, "api_return");
		IDictionary assetCacheSizeTable = MasterData.Utility.GetChildAsDict(retDataDict, "asset_cache_size");

		// Unboxing needs the stored value to be a boxed long; it is then narrowed to int.
		int assetCacheSizeLimit = (int)(long)assetCacheSizeTable ["limit"];
		
		UserDataManager.instance.Proxy.AssetCacheSizeLimit = assetCacheSizeLimit;
	}
}
