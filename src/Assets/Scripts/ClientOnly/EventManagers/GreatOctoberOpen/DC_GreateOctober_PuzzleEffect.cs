/*
 * Shows one of four milestone counts. Play stores the index and fires the trigger "count_" plus
 * the value, so index 1 gives "count_50". PlayCountAnimation sets that number to 50, and OnFinish
 * sets it to 45, resets the animator and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCountEffect : MonoBehaviour
{
    const string PREFIX = "count_";
    const string RESET = "reset";
    const int UP_AMOUNT = 5;
    [SerializeField]
    Animator m_Animator;
    [SerializeField]
    private NumberManager[] m_Numbers;

    int m_Index;
    int[] m_Values = { 25, 50, 75, 100 };

    public void Play(int index)
    {
        m_Index = index;
        gameObject.SetActive(true);
        // The index must be 0 to 3 or the m_Values lookup throws.
        m_Animator.SetTrigger(PREFIX + m_Values[index]);
    }

    public void PlayCountAnimation()
    {
        m_Numbers[m_Index].Value = m_Values[m_Index];
    }

    public void OnFinish()
    {
        if (m_Index < m_Numbers.Length)
        {
            m_Numbers[m_Index].Value = m_Values[m_Index] - UP_AMOUNT;
        }
        else
        {
            m_Numbers[m_Index].Value = UP_AMOUNT;
        }

        m_Animator.SetTrigger(RESET);
        gameObject.SetActive(false);
    }
}
