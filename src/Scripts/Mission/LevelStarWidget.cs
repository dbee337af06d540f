/*
 * Shows a level number. Both methods return the widget so calls can chain, as in
 * Active(true).Setup(5).
 */
using UnityEngine;

public class LevelStarWidget : UIWidget
{

    [SerializeField]
    private NumberManager m_LevelLabel;


    public LevelStarWidget Active(bool flag) {
        this.gameObject.SetActive(flag);
        return this;
    }

    public LevelStarWidget Setup(int lv)
    {
        m_LevelLabel.Value = lv;

        return this;
    }

}
