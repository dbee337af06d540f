/*
 * Drives an image's fill amount as the current value divided by the maximum, capped at 1, and
 * recomputes it whenever either value is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gageの制御をしている物
/// </summary>
public class UIGage : MonoBehaviour
{
	[SerializeField] private Image imageGage;

	private float currnetNum;
	private float maxNum = 1.0f;

    public float CurrentNum
    {
        get
        {
            return currnetNum;
        }

        set
        {
            currnetNum = value;
            // Example: 30 of 20 fills fully, because the ratio 1.5 is capped at 1; negative ratios
            // are not raised to 0.
            imageGage.fillAmount = Mathf.Min(1.0f, currnetNum / MaxNum);
        }
    }

    public float MaxNum
    {
        get
        {
            return maxNum;
        }

        set
        {
            maxNum = value;
            imageGage.fillAmount = Mathf.Min(1.0f, currnetNum / maxNum);
        }
    }
}
