/*
 * Runs the game from its scene list with queued server replies, and checks login, the home counts,
 * master data, audio and the popup framework. Tests that need an existing account create it with
 * CreateUser before Start. A reply to be changed is queued with Serve before the request that
 * reads it. Where a popup interrupts, the normal reply is put back before the player answers, so
 * the next attempt succeeds. Shown and Engine.RunUntil advance frames until a condition holds or
 * the given time runs out.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>The start (job 1), the home fetches (2), master data (4), server replies (5), sound (6) and the popup framework,
/// from the player's scene list with the server stand-in.</summary>
public class StartTests
{
    [Fact]
    public void AKnownUserLogsInAndTheHomeShowsTheServersCounts()
    {
        using (var game = new GameRun())
        {
            CryptographicProtection.CreateUser("1", "A1B2C3D4", "M1");
            // Three presents are served, so the home badge is expected to read 3.
            game.Serve("present_list", "{\"api_return\":[" + string.Join(",", Enumerable.Range(1, 3).Select(i =>
                "{\"id\":" + i + ",\"kind\":1,\"title\":\"p\",\"comment\":\"c\",\"status\":0,\"obj\":{\"obj_kind\":100,\"obj_id\":0,\"obj_value\":1},\"from_date\":\"2026-01-01 00:00:00\",\"to_date\":\"2027-12-31 23:59:59\"}")) + "]}");
            game.Start(SceneList);

            Assert.True(Shown<StartScreen>(10f));
            // The loading screen shows a tip title while login proceeds.
            Assert.NotEqual("", Text(Find<Loading>(), "_itemTips/Title"));
            Assert.True(Shown<Main>(30f));
            game.Wait(5f);
            Assert.Equal("3", Text(Find<Main>(), "_textPresentCount"));
        }
    }

    [Fact]
    public void AnOutdatedVersionIsToldAndSentBackToTheTitleWhichLogsInAgain()
    {
        using (var game = new GameRun())
        {
            CryptographicProtection.CreateUser("1", "A1B2C3D4", "M1");
            var userInfo = File.ReadAllText(Path.Combine(game.ServerData, "user_info.json"));
            // A reply with is_enable_version false brings up the update popup. The real reply is
            // restored before OK, so the login after returning to the title succeeds.
            game.Serve("user_info", "{\"api_return\":{},\"is_enable_version\":false}");
            game.Start(SceneList);
            Assert.True(Shown<PopupCommon>(30f));
            Assert.Equal("アップデート", Text(Find<PopupCommon>(), "m_TitleLable"));
            game.Serve("user_info", userInfo);
            Find<PopupCommon>().OnOK();
            Assert.True(Shown<Main>(30f));
        }
    }

    [Theory]
    [InlineData("OnYES")]
    [InlineData("OnNO")]
    public void ARetryableErrorAsksAndAYesSendsTheRequestAgainAsANoLogsInAgain(string answer)
    {
        using (var game = new GameRun())
        {
            CryptographicProtection.CreateUser("1", "A1B2C3D4", "M1");
            var userInfo = File.ReadAllText(Path.Combine(game.ServerData, "user_info.json"));
            // Error 50001 with retry 1 asks whether to retry. Both answers end on the home screen
            // with the stored player name: YES by resending, NO by logging in again.
            game.Serve("user_info", "{\"api_return\":{},\"error_code\":50001,\"retry\":1}");
            game.Start(SceneList);
            Assert.True(Shown<PopupCommon>(30f));
            Assert.Equal("通信に失敗しました\n再試行しますか？", Text(Find<PopupCommon>(), "m_MessageLabel"));

            game.Serve("user_info", userInfo);
            Click("PopupCommon." + answer);
            Assert.True(Shown<Main>(30f));
            Assert.Equal("プレイヤー", UserDataManager.instance.Proxy.UserInfoData.name);
        }
    }

    [Fact]
    public void AnErrorReplyWithNoRetryIsNotTakenAsSuccess()
    {
        using (var game = new GameRun())
        {
            game.Serve("present_list", "{\"error_code\":50004,\"api_return\":[]}");
            game.Home();
            // the failed fetch leaves the count unset (taken as success, its empty list would show "0")
            Assert.Equal("", Text(Find<Main>(), "_textPresentCount"));
        }
    }

    [Fact]
    public void MasterTablesLoadAndAnswerTheLookups()
    {
        using (var game = new GameRun())
        {
            game.Start(SceneList);
            // Polls for at most 30 seconds until the manager exists and reports ready.
            Assert.True(Engine.RunUntil(() => MasterDataManager.isInstantiated && MasterDataManager.instance.IsReady, 30f));
            Assert.Equal("アオイ", MasterDataManager.instance.GetCharaById(2).name);
            Assert.Equal(200, MasterDataManager.instance.GetSkillById(2, 2).effect_value);
            Assert.Equal(100, MasterDataManager.instance.GetExpPlayerByLevel(2).exp);
        }
    }

    [Fact]
    public void MusicAndVoicesPlayOnTheirChannels()
    {
        using (var game = new GameRun())
        {
            game.Home();
            // Music plays on stream channel 0 once the home screen starts it.
            Assert.True(Engine.RunUntil(() => AudioManager.GetStreamChannel(0).clip != null, 10f));
            Assert.Equal("BGM_01", AudioManager.GetStreamChannel(0).clip.name);

            var voice = AudioManager.PlayVoice(AudioConstants.VOICE(VOICE.GACHA_BUTTON));
            // One frame is enough for the voice channel to reach PLAYING.
            Engine.Frame();
            Assert.Equal(AUDIOCHANNELSTATE.PLAYING, voice.state);
        }
    }

    [Fact]
    public void APopupOpensByNameOnceAndClosingCallsBack()
    {
        using (var game = new GameRun())
        {
            game.Start(SceneList);
            game.Wait(8f);
            object closed = null;
            var param = new Dictionary<string, object> { { "title", "t" }, { "message", "m" } };
            // The first open returns the popup, and a second open of the same name while it is
            // shown returns null.
            Assert.NotNull(UIManager.ShowPopup("PopupCommon", param, data => closed = data));
            Assert.Null(UIManager.ShowPopup("PopupCommon", param, null));
            Find<PopupCommon>().OnOK();
            game.Wait(1f);
            // OK sets the confirm entry to true and passes the same parameter dictionary to the
            // close callback, after which the popup is gone.
            Assert.Same(param, closed);
            Assert.True((bool)param["confirm"]);
            Assert.Null(Find<PopupCommon>());
        }
    }
}
