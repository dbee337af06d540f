using UnityEngine;

/// <summary>	
/// ヒーローズ　ナビの表示
/// </summary>
public class OpenTutorial : MonoBehaviour {
	
	public int TutorialID;

	/// <summary>
	/// クリック
	/// </summary>	
	public void OnClick(){
	}
}
