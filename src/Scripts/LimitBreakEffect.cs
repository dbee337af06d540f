/*
 * Plays the limit-break animation for character_master_id. Init hides the share menu, puts the
 * stand sprite on every character image and the parts sprite on every fragment, and waits for the
 * fragments. It then passes the user's evolve count to the animator and plays a sound. Update
 * brings the share menu back and calls CbEnd once the animator's current state finishes, so the
 * menu stays hidden for the whole effect.
 */
using DG.Tweening;
using MasterData;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LimitBreakEffect : MonoBehaviour
{
    [SerializeField]
    Animator _animator;
    [SerializeField]
    Image[] imageChara;
    [SerializeField]
    Image[] imageFragments;

    bool isFinish = false;

    public System.Action CbEnd;

    public int character_master_id;

    bool isResourceLoad = true;

    public IEnumerator Init()
    {
        UIManager.DrawShareMenu(flag: false);

        isFinish = false;

        // The user's record is read up front because its evolve value sets the animator's "evo"
        // parameter after loading.
        ApiData.UserCharacter userData = UserDataManager.instance.GetUserCharacterByMasterId(character_master_id);

        ResourceManager.instance.SetupCharacterStandById(character_master_id, (Sprite e) =>
        {
            for (int i = 0; i < imageChara.Length; i++)
			{
			    imageChara[i].sprite = e;
			}
        });
        ResourceManager.instance.SetupCharacterPartsNoframeById(character_master_id, (Sprite e) =>
        {
            for (int i = 0; i < imageFragments.Length; i++)
			{
			    imageFragments[i].sprite = e;
			}
            isResourceLoad = false;
        });

        while(isResourceLoad)
        {
            yield return new WaitForEndOfFrame();
        }

        _animator.SetInteger("evo", userData.evolve);

        // サウンドを再生
        AudioManager.PlayEffect(AudioConstants.SE(SE.SE37_EVOLUTION), 1f, 128);

        yield return null;
    }

    public void Update()
    {
        // Restores the share menu in the same one-time step as CbEnd, which is guarded by
        // isFinish.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            if (!isFinish)
            {
                isFinish = true;

                UIManager.DrawShareMenu(flag: true);

                if (CbEnd != null) CbEnd();
            }
        }
    }
}
