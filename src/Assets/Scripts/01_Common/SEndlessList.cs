/*
 * Extends the endless list with appending data at the end, an input lock and two end-of-list
 * callbacks. AddDataAtTheEnd appends a batch, then ResetAllItemPosAfterAddData reassigns the
 * pooled items to start near the former end of the data. Update and ReboundUpdate watch how far
 * the list is pulled past its end, during a drag or the rebound, and raise the callbacks;
 * ForbidInput suspends all of it.
 */
using UnityEngine;

public delegate void Vector3ParameterDel( Vector3 pos );
public class SEndlessList : EndlessList {

	//===============================================================================
	//
	//		publicデリゲート
	//
	//===============================================================================
	public NoParameterDel OnOverListEnd;
	public Vector3ParameterDel OnReachListEnd;

	/// <summary>
	/// While true, Update returns before the base update runs, so dragging, inertia and both end
	/// callbacks stop.
	/// </summary>
	private bool isForbid = false;

	//===============================================================================
	//
	//		publicプロパティ
	//
	//===============================================================================
	public int DataCount
	{
		get{ return datas.Count; }
	}

	//===============================================================================
	//
	//		publicメソッド
	//
	//===============================================================================

	public override void Init( EndlessListItem.OnClickDel onClick )
	{
		base.Init(onClick);

		// 無限リストスクロールビューの仕様に合わせ、表示限界数をアイテムの高さに設定する。
		MaxOutDis = itemHeight;
	}

	// リストの終端にアイテムを追加する。
	public void AddDataAtTheEnd(System.Collections.Generic.List<EndlessListItemData> datas ) 
	{
		if( datas.Count == 0 )
		{
			return;
		}

		// 追加前のデータ数
		int nextDataCount = this.datas.Count;

		// Items are added without a UI refresh; the single reset below then refreshes once for the
		// whole batch.
		for( int i = 0; i < datas.Count; ++i )
		{
			AddDataWithoutResetUI( datas[i] );
		}

		// 追加されたので、無限リストスクロールビューの仕様に合わせるため、UIを再度更新する。
		ResetAllItemPosAfterAddData( nextDataCount );
	}

	/// <summary>
	/// 掲示板スクロールビューが扱うアイテムを再設定する。
	/// </summary>
	public void ResetAllItemPosAfterAddData( int lastDataCount )
	{
		// 記録してる慣性を消す。
		nowInertia = 0;

		// Example: 10 entries before adding and onePageCount 5 give a start index of 6, so the top
		// item shows entry 6; with fewer entries than a page the start is clamped to 0.
		int tmpDataIndex = ( lastDataCount + 1 ) - onePageCount;	// 1っていうのはエラー回避のために余分に置いてるやつ。
		if (tmpDataIndex < 0)
		{
			tmpDataIndex = 0;
		}

		for( int i = 0; i < items.Count; ++i )
		{
			// リストに扱える数分設定する。
			// 今有効にしているデータなら設定する
			if( tmpDataIndex < datas.Count )
			{
				items[i].SetData( datas[tmpDataIndex], tmpDataIndex );
				tmpDataIndex++;

				items[i].RectTransform.anchoredPosition = new Vector2( items[i].RectTransform.anchoredPosition.x , -( i * itemHeight ) );
			}
			// 有効にしていないデータならIndexが一番先頭に近くなるように設定する
			else
			{
				// Items left over once the data runs out get an earlier entry and are parked one
				// item height above the top.
				int nextIndex = Mathf.Max( 0, tmpDataIndex - ( onePageCount + 1 ) );
				items[i].SetData( datas[nextIndex], nextIndex );

				items[i].RectTransform.anchoredPosition = new Vector2(items[i].RectTransform.anchoredPosition.x, 1 * itemHeight );
			}
		}
	}

	public void ForbidInput( bool isForbid )
	{
		this.isForbid = isForbid;

		// 慣性を止める
		nowInertia = 0;
	}
	//===============================================================================
	//
	//		protected / private メソッド
	//
	//===============================================================================

	protected override void Update( )
	{
		if( isForbid )
		{
			return;
		}

		base.Update();

		if( isInDrag )
		{
			// An overshoot past the end that comes close to MaxOutDis (one item height, set in
			// Init) raises OnOverListEnd on every frame it holds during a drag.
			EndlessListItem.OutStatus upStatus = CheckOut( MaxOutDis - 2.0f );
			if( upStatus == EndlessListItem.OutStatus.UpOut )
			{
				if( OnOverListEnd != null )
				{
					OnOverListEnd( );
				}
			}

			EndlessListItem.OutStatus downStatus = CheckOut( 11 );
			if( downStatus == EndlessListItem.OutStatus.UpOut )
			{
				if( OnReachListEnd != null )
				{
					OnReachListEnd( GetBottomItemPos( ) );
				}
			}
		}
	}

	// 指を離したときの跳ね返る処理が動いているとき
	protected override void ReboundUpdate( EndlessListItem.OutStatus os )
	{
		base.ReboundUpdate( os );

		if( os == EndlessListItem.OutStatus.UpOut )
		{
			if( OnReachListEnd != null )
			{
				OnReachListEnd( GetBottomItemPos( ) );
			}
		}
	}

	/// <summary>
	/// Seeds the search with items[0], so items must not be empty; returns the world position of
	/// the item lowest on screen.
	/// </summary>
	private Vector3 GetBottomItemPos( )
	{
		Vector3 ret = items[0].transform.position;
		foreach( EndlessListItem item in items )
		{
			if( item.transform.position.y < ret.y )
			{
				ret = item.transform.position;
			}
		}

		return ret;
	}
}
