/*
 * Unity component that holds a serialized reference to a count label.
 */
using ApiData;

using UnityEngine;
using UnityEngine.UI;

public class ItemGachaButton : MonoBehaviour {

	[SerializeField] Text _textNum;

}
