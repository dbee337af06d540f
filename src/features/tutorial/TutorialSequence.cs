/*
 * Plays the TutorialParam children of _paramRoot one by one in hierarchy order. Execute resets to
 * the first child. Each child's completion schedules Next half a second later, which opens the
 * following child or fires onComplete after the last one.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class TutorialSequence : MonoBehaviour {
	//シーケンスのリスト
	[SerializeField]
	private	RectTransform		_paramRoot;	

	//実行中のパラメータ
	private	int		_index;

	//終了時コールバック
	private	UnityAction	_onComplete;

	//スキップ時コールバック
	private	UnityAction	_onSkip;

	public void Execute(UnityAction onComplete, UnityAction onSkip = null)
	{
		_onComplete = onComplete;
		_onSkip     = onSkip;
		_index      = 0;
		ExecuteInternal();
	}

	private void ExecuteInternal()
	{
		//Indexでパラメータを実行
		var param = _paramRoot.GetChild(_index).GetComponent<TutorialParam>();
		param.Open(delegate 
        {
			Invoke("Next", 0.5f);
		});
	}

	private void Next()
	{
		_index ++;

		if (_index >= _paramRoot.childCount)
		{
			if (_onComplete != null)
			{
				_onComplete();
			}
		}
		else
		{
			ExecuteInternal();
		}
	}

	//スキップ
	public void Skip()
	{
		int index = _index;
		// With the index past the child count, a later Next takes the completion branch instead of
		// opening another child; the old index is kept to close the popup that is showing.
		_index = _paramRoot.childCount + 1;
		//コールバック通知
		if (_onSkip != null)
		{
			_onSkip();
		}
		_paramRoot.GetChild(index).GetComponent<TutorialParam>().Close();
	}

	//手動で次へ
	public void ManualNext() {
		_paramRoot.GetChild(_index).GetComponent<TutorialParam>().Close();
	}
}
