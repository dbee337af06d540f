/*
 * Plain data holders for advent data. AdventInfo carries an id, version numbers, an end date
 * string and an enemy list, plus file name and date format strings. Advent nests AdventDetail
 * entries and a ContinueInfo. The Dump methods write fields to the Unity console, and Advent.Dump
 * delegates to each AdventDetail.Dump.
 */
using System.Collections.Generic;

using UnityEngine;

namespace ApiData
{
	public class AdventDetail
	{
		public AdventDetail()
		{
		}
		
		public string condition
		{
			get; set;	
		}
		
		public int targetAmount
		{
			get; set;	
		}
		
		public void Dump()
		{
			Debug.Log("" + condition + " : " + targetAmount);
		}
	}
	
	public class Advent
	{
		public Advent()
		{
		}
		
		public List<AdventDetail> detail
		{
			get; set;
		}
		
		public int type
		{
			get; set;
		}
		
		public List<int> special
		{
			get; set;
		}
		
		public int specialBonus
		{
			get; set;
		}
		
		public ContinueInfo continueInfo
		{
			get; set;
		}
		
		/// <summary>
		/// Null lists are skipped rather than iterated; specialBonus and continueInfo are not
		/// logged.
		/// </summary>
		public void Dump()
		{
			Debug.Log(type);
			
			if(null != detail)
			{
				foreach(var item in detail)
				{
					item.Dump();
				}
			}
			
			if(null != special)
			{
				foreach(var item in special)
				{
					Debug.Log(item);
				}
			}
		}
	}
	
	public class ContinueInfo
	{
		public ContinueInfo()
		{
		}
		
		public int diamond
		{
			get; set;
		}
		
		public int time
		{
			get; set;
		}
	}

	public class AdventInfo
	{
		/// <summary>
		/// Format string in which {1:D2} pads the second argument to at least two digits, so
		/// arguments 3 and 7 give list_banner_strongEnemy_3_07.png.
		/// </summary>
		public static readonly string LIST_BANNER_FILE_NAME = "list_banner_strongEnemy_{0}_{1:D2}.png";
		/// <summary>
		/// Custom DateTime format built from a two-digit month, a day, a 24-hour hour and minutes,
		/// with the literal text kept as written.
		/// </summary>
		public static readonly string END_DATE_FORMAT = "MM月dd日 HH:mmまで";
		public static readonly string BANNER_FILE_NAME = "banner_strongEnemy_{0}_{1}.png";
		public static readonly string ICON_FILE_NAME = "icon_strongEnemy_{0}_{1}.png";
		
		public AdventInfo()
		{
		}
		
		public int id
		{
			get; set;
		}
		
		public int flag_mult_front
		{
			get; set;
		}

		public string end_date
		{
			get; set;
		}

		public string bg_ver
		{
			get; set;
		}
		
		public int title_img_ver
		{
			get; set;
		}

		public int list_ver
		{
			get; set;
		}
		
		public List<EnemyList> enemy_list
		{
			get; set;
		}
		
		public void Dump()
		{
			Debug.Log("" + id + " : " + flag_mult_front + " : " + end_date + " : " + title_img_ver + " : " + list_ver + " : " + enemy_list);
		}
	}
}
