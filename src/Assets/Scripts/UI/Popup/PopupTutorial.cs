/*
 * A popup whose only behavior is an OK handler calling inherited Hide.
 */
using UnityEngine;

public class PopupTutorial : UIPopup {

    public void OnClick_OK()
    {
        Hide();
    }
}
