/*
 * Static helpers for parenting UI GameObjects and for changing sibling order, which sets draw
 * order in a Canvas. Each AddChild variant calls SetParent and then resets local transform values.
 * All but AddChildNoDeltaReset also zero the RectTransform sizeDelta through ResetDelta, so a
 * child with stretch anchors ends up matching its parent's rect. One static scratch vector is
 * shared by the positioned AddChild overload.
 */
using UnityEngine;

public class UIUtil : MonoBehaviour
{
	/// <summary>
	/// Scratch value filled component by component in the positioned AddChild overload before it is
	/// assigned to localPosition.
	/// </summary>
	private static Vector3 vec3;

	public static GameObject AddChildToFirst(GameObject Parent, GameObject Child)
	{
		UIUtil.AddChildNoDeltaReset(Parent, Child, true);
		Child.transform.SetAsFirstSibling();
		UIUtil.ResetDelta(Child);
		return Child;
	}

	public static GameObject AddChild(GameObject Parent, GameObject Child)
	{
		UIUtil.AddChildNoDeltaReset(Parent, Child, true);
		UIUtil.ResetDelta(Child);
		return Child;
	}

	public static GameObject AddChildNoDeltaReset(GameObject Parent, GameObject Child, bool normalize = true)
	{
		// SetParent keeps the world pose by default, so the local values change; Normalize then
		// overwrites them when normalize is true.
		Child.transform.SetParent(Parent.transform);

        if (normalize)
        {
            Normalize(Child);
        }

		return Child;
	}

	public static GameObject AddChild(GameObject Parent, GameObject Child, float x, float y, float z)
	{
		// Sets scale, position and rotation directly instead of calling Normalize, so
		// anchoredPosition3D is not zeroed here.
		Child.transform.SetParent(Parent.transform);
		Child.transform.localScale = Vector3.one;
		UIUtil.vec3.x = x;
		UIUtil.vec3.y = y;
		UIUtil.vec3.z = z;
		Child.transform.localPosition = UIUtil.vec3;
		Child.transform.localRotation = Quaternion.identity;
		UIUtil.ResetDelta(Child);
		return Child;
	}

	public static void Normalize(GameObject target)
	{
        target.transform.localScale = Vector3.one;             // localScale = 1
        target.transform.localPosition = Vector3.zero;       // localPosition = 0
        target.transform.localRotation = Quaternion.identity;  // localRotation = identity

        var rect = target.GetComponent<RectTransform>();
        if (rect != null)
        {
            // Applied after localPosition, this wins for a RectTransform: the pivot lands on the
            // anchor reference point instead of on the parent's pivot.
            rect.anchoredPosition3D = Vector3.zero; // anchoredPosition3D = 0
        }
	}

	public static GameObject AddChildByInstantiate(GameObject Parent, GameObject Child)
	{
		return ResourceManager.ClonePrefabAsChild(Child, Parent.transform);
	}

	public static void ResetDelta(GameObject TargetObj)
	{
		RectTransform component = TargetObj.GetComponent<RectTransform>();
		if (component != null)
		{
			component.sizeDelta = Vector2.zero;
		}
	}

	public static void Foremost(GameObject Target)
	{
		Target.transform.SetAsLastSibling();
	}

	public static void Backmost(GameObject Target)
	{
		Target.transform.SetAsFirstSibling();
	}

	public static void SwitchOrder(GameObject Src, GameObject Dest)
	{
		// Both indices are read before either move. For order A,S,B,D, S goes to 3 (giving
		// A,B,D,S), then D goes to 1 (giving A,D,B,S), so S and D swap places.
		int siblingIndex = Src.transform.GetSiblingIndex();
		int siblingIndex2 = Dest.transform.GetSiblingIndex();
		Src.transform.SetSiblingIndex(siblingIndex2);
		Dest.transform.SetSiblingIndex(siblingIndex);
	}

	public static void DestoryChild(Transform trans)
	{
		if (trans == null)
		{
			return;
		}
		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// runs.
		for (int i = 0; i < trans.childCount; i++)
		{
			Object.Destroy(trans.GetChild(i).gameObject);
		}
		// Detaching empties the hierarchy right away instead of waiting for the deferred destroys.
		trans.DetachChildren();
	}
}
