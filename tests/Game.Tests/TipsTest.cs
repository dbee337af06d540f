/*
 * Writes a two-entry tips table, starts the title and loading scenes, and checks that the loading
 * ticker's title changes to the other tip within six seconds.
 */
using System.Collections.Generic;
using Xunit;
using static GameRun;

public class TipsTest
{
    [Fact]
    public void TheTitleTickerShowsEachTipInTurn()
    {
        using (var game = new GameRun())
        {
            game.Write("StreamingAssets/Data/mst_tips.bytes",
                "[{\"id\":1,\"title\":\"Bombs\",\"description\":\"Line up four\"},{\"id\":2,\"title\":\"Stamina\",\"description\":\"It comes back\"}]");
            game.Start("Title Loading");
            game.Wait(0.1f);
            var first = Text(Find<Loading>(), "_itemTips/Title");
            var firstDescription = Text(Find<Loading>(), "_itemTips/Description");
            game.Wait(6f);
            var second = Text(Find<Loading>(), "_itemTips/Title");

            // Compared as sets because either tip may come first, but the description must belong
            // to whichever title showed first.
            Assert.Equal(new HashSet<string> { "Bombs", "Stamina" }, new HashSet<string> { first, second });
            Assert.Equal(first == "Bombs" ? "Line up four" : "It comes back", firstDescription);
        }
    }
}
