// Stand-in for the lower-case `miniJSON` namespace: the game only writes `using miniJSON;` (no member of it is called), so an empty type keeps that namespace in existence.
namespace miniJSON
{
    /// <summary>
    /// Placeholder only. The scripts that say <c>using miniJSON;</c> call nothing from it; JSON work goes through <see cref="MiniJSON.Json"/>.
    /// No <c>Json</c> class here on purpose: a second <c>Json</c> would make <c>Json.Deserialize</c> ambiguous in any file that imports both namespaces.
    /// </summary>
    public static class MiniJsonLowerCasePlaceholder { }
}
