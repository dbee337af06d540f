/*
 * Reads the "master_news" array from the response's "api_return" object, converts it into a
 * List<News> through MasterTableUtil, and stores it in ApiDataManager under the BANNER key,
 * replacing what was stored there.
 */
using UnityEngine;
using System.Collections.Generic;
using ApiData;
using MasterData;

/*
News
*/
public class MasterNewsResponseParam : ResponseUnpack
{
	public MasterNewsResponseParam() : base()
	{
	}

	public override void Unpack(string json)
	{
		base.Unpack(json);
		var root = (Dictionary<string,object>)m_Data;
		var api_return = root.GetChildAsDict("api_return");

		var master_news = api_return.GetChildAsList("master_news");
		// When the array is absent, the method returns here and leaves any earlier BANNER data as
		// it was.
		if (master_news == null)
			return;

		var type_News = Utility.StringToType("ApiData.News");
		var typeList_News = (typeof(List<>)).CreateGenericType(type_News);
		if ( master_news != null )
		{
			var List_News = (List<News>)MasterTableUtil.ParseFromObject(master_news, typeList_News);
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.BANNER, List_News);
		}
		else
		{
			StaticMonoBehaviour<ApiDataManager>.instance.UpdateApiData(ApiDataEnum.BANNER, new List<News>());
		}
	}
}
