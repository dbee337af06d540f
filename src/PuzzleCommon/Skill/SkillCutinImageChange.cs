using UnityEngine;

/// <summary>
/// Holds a skill cut-in's sprites. The character sprite goes to both the front and back image, and
/// the skill sprite to its own image. IsLoadComplete turns true only after both setters run;
/// SetReality shows the quality-up object when CardUtility.IsOverSSR is true.
/// </summary>
public class SkillCutinImageChange : MonoBehaviour {

	public CardUtility.CardAttribute attribute;
	bool isLoadCharaComplete;
	bool isLoadSkillNameComplete;
	[SerializeField]Animator anime;

	[SerializeField] GameObject qualityUpObj;
	[SerializeField] UnityEngine.UI.Image charImage;
	[SerializeField] UnityEngine.UI.Image charBackImage;
	[SerializeField] UnityEngine.UI.Image skillImage;
	
	public void SetReality (int reality) {
		qualityUpObj.SetActive(CardUtility.IsOverSSR(reality));
	}

	public void SetCharcterImage(Sprite _sprite)
	{
		isLoadCharaComplete = true;
		charImage.sprite = _sprite;
		charBackImage.sprite = _sprite;
	}
	
	public void SetSkillImage(Sprite _sprite)
	{
		isLoadSkillNameComplete = true;
		skillImage.sprite = _sprite;
	}

	public bool IsLoadComplete()
	{
		return isLoadCharaComplete && isLoadSkillNameComplete;
	}
}
