/*
 * Shows a character's name with its attack and recovery values, and raises onClick with this
 * component when its button is pressed. SetUp fills the texts and registers the button, while
 * SetStatus only refreshes the texts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ComposeCharStatus : MonoBehaviour
{
    #region Prefab

    [SerializeField]
    private Button button;

    [SerializeField]
    private Text textName;

    [SerializeField]
    private Text textAttack;

    [SerializeField]
    private Text textRecovery;

    #endregion

    #region Events

    public UnityAction<ComposeCharStatus> onClick;

    #endregion

    public void SetUp(ParamCharacter _paramChar)
    {
        SetStatus(_paramChar);

        // Each SetUp call adds another listener, so repeated calls raise onClick more than once
        // per press.
        button.onClick.AddListener(() => OnButtonClick(button));
    }

    public void SetStatus(ParamCharacter _paramChar)
    {
        paramChar = _paramChar;

        textName.text = paramChar.name;
        // The two labels mean attack and recovery.
        textAttack.text = "攻撃: " + paramChar.attack;
        textRecovery.text = "回復: " + paramChar.recovery;
    }

    private void OnButtonClick(Button button)
    {
        if (button == this.button)
        {
            if (onClick != null)
            {
                onClick(this);
            }
        }
    }

    public ParamCharacter paramChar { get; private set; }
}
