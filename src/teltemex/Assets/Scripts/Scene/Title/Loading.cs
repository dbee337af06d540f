/*
 * This loads tip records from a streaming assets file, shuffles them, then shows them one by one
 * in the Title and Description texts. Each tip stays up for _tipsTime seconds and the list loops
 * forever. The cycling coroutine starts only after loading finishes, so SetItem always has a list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using UnityEngine.Networking;
using System.IO;
using System.Linq;
using System.Collections.Generic;

public class Loading : MonoBehaviour
{
    [SerializeField]
    private Transform _itemTips;

    private int _mstTipsIndex;
    private List<MasterData.MstTips> _tips;
    [SerializeField]
    private float _tipsTime = 6.0f;

    private IEnumerator Start()
    {
        // マスタデータ読み込み
        {
            string path = Path.Combine(Application.streamingAssetsPath, "Data/mst_tips.bytes");

            string json = null;

            // A path containing "://" is fetched through UnityWebRequest; otherwise the file is
            // read straight from disk.
            if (path.Contains("://"))
            {
                UnityWebRequest request = UnityWebRequest.Get(path);
                yield return request.Send();

                // On a network error, the message is logged and json stays null.
                if (request.isNetworkError)
                {
                    Debug.Log(request.error);
                }
                else
                {
                    json = request.downloadHandler.text;
                }
            }
            else
            {
                json = File.ReadAllText(path);
            }

            var tips = MasterDataManager.ToMasterData(json, typeof(List<MasterData.MstTips>)) as List<MasterData.MstTips>;
            // Sorting by a new Guid per element gives a different random order on each load.
            _tips = tips.OrderBy(i => System.Guid.NewGuid()).ToList();
        }

        StartCoroutine(OpUpdate());
        yield break;
    }

    private IEnumerator OpUpdate()
    {
        while (true)
        {
            SetItem();
            yield return new WaitForSeconds(_tipsTime);
        }
    }

    private void SetItem()
    {
        var tip = _tips[_mstTipsIndex];
        // The index wraps around, so with three tips it runs 0, 1, 2, 0 and so on.
        _mstTipsIndex = (_mstTipsIndex + 1) % _tips.Count;

        // The children are looked up by name on every call, so renaming them breaks this lookup.
        var title = _itemTips.Find("Title").GetComponent<Text>();
        var desc = _itemTips.Find("Description").GetComponent<Text>();

        title.text = tip.title;
        desc.text = tip.description;
    }
}
