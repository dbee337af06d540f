/*
 * Plays the character-acquisition animation. Set character_master_id, then run Init as a
 * coroutine: it loads the stand and fragment sprites and waits for the fragment load. It then
 * fires a rarity trigger and, 2.5 seconds later, plays a sound chosen by rarity. Update watches
 * the animator's base layer and calls CbEnd once the current state has played through. Delete
 * destroys the object.
 */
using DG.Tweening;
using MasterData;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GetCharacterEffect : MonoBehaviour
{
    [SerializeField]
    Animator _animator;
    [SerializeField]
    Image imageChara;
    [SerializeField]
    Image[] imageFragments;

    public System.Action CbEnd;

    bool isFinish;

    public Animator animator
    {
        get { return _animator; }
    }

    public int character_master_id;

    /// <summary>
    /// Only the fragment-sprite callback clears this flag, so Init's wait ends when the fragments
    /// arrive, not when the stand image arrives.
    /// </summary>
    bool isResourceLoad = true;

    public IEnumerator Init()
    {
        isFinish = false;
        isResourceLoad = true;
        MasterCharcter mst = MasterDataManager.instance.GetCharaById(character_master_id);
        ResourceManager.instance.SetupCharacterStandById(character_master_id, (Sprite e) =>
        {
            imageChara.sprite = e;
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

        // The trigger name is built from rarity; for example, rarity 3 fires "reality3".
        _animator.SetTrigger("reality" + mst.rarity);

        yield return new WaitForSeconds(2.5f);

        // レアリティに応じてサウンドを再生
        MasterCharcter target = MasterDataManager.instance.GetCharaById(character_master_id);
        // Rarity 0 and 1 share one sound, 2 and 3 each have their own, and every value above 3
        // falls through to the last sound.
        if (target.rarity <= 1)
        {
            AudioManager.PlayEffect(AudioConstants.SE(SE.SE31_CHARA_N_R_GET), 1f, 128);
        }
        else if (target.rarity == 2)
        {
            AudioManager.PlayEffect(AudioConstants.SE(SE.SE32_CHARA_SR_GET), 1f, 128);
        }
        else if (target.rarity == 3)
        {
            AudioManager.PlayEffect(AudioConstants.SE(SE.SE33_CHARA_SSR_GET), 1f, 128);
        }
        else
        {
            AudioManager.PlayEffect(AudioConstants.SE(SE.SE34_CHARA_UR_GET), 1f, 128);
        }

        yield return null;
    }

    public void Update()
    {
        // A normalizedTime of 1 or more means the current state has completed a full pass.
        // isFinish keeps CbEnd to a single call until Init resets it.
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            if (!isFinish)
            {
                isFinish = true;

                if (CbEnd != null) CbEnd();
            }
        }
    }

    public void Delete()
    {
        Destroy(gameObject);
    }
}
