// Stand-in for Unity's UnityEngine.SocialPlatforms namespace: the game only writes `using UnityEngine.SocialPlatforms;` and calls nothing from it.
namespace UnityEngine.SocialPlatforms
{
    /// <summary>Placeholder only, so that the namespace exists; no Game Center / Play Games API is stood in for, since none is called.</summary>
    public static class SocialPlatformsPlaceholder { }
}
