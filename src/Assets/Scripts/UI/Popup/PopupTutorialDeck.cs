using UnityEngine;

/// <summary>
/// 編成画面の初回説明
/// </summary>
public class PopupTutorialDeck : UIPopup {

    public void OnClick_OK()
    {
        Hide();
    }
}
