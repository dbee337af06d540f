/*
 * Tints its required Image yellow when the hammer is selected and back to white when it is
 * deselected, using the Image cached in Awake.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ItemHammer : MonoBehaviour
{
    private Image m_ButtonImage;

    private void Awake()
    {
        m_ButtonImage = GetComponent<Image>();
    }

    public void OnHammerSelected()
    {
        m_ButtonImage.color = new Color(1.0f, 1.0f, 0f, 1.0f);
    }

    public void OnHammerDeseleted()
    {
        m_ButtonImage.color = Color.white;
    }
}
