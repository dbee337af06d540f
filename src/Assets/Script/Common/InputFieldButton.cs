using UnityEngine;

/// <summary>
/// 入力欄を開くボタン
/// </summary>
public class InputFieldButton : MonoBehaviour
{
}
