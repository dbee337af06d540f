/*
 * Groups boolean tutorial flags for several scenes into one serializable object, each defaulting
 * to false.
 */
using UnityEngine;


/// <summary>
/// シーンごとのチュートリアル遷移フラグ
/// </summary>
[System.Serializable]
public class SceneTutorialState
{
    public bool select_scene;
    public bool partyselect2_scene;
    public bool cardlist_scene;
    public bool character_compose;
    public bool skill_compose;
}
