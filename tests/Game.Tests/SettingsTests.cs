/*
 * Checks settings, profile, account transfer, the new-user flow and a tween sample by driving the
 * running game. Each test builds its own GameRun, may override API replies with game.Serve before
 * the screen that needs them, and acts through the static GameRun helpers. Some tests check values
 * stored in PlayerPrefs or Clipboard as well as the labels on screen. The transfer tests rely on
 * PlayerPrefs keys named by PopupTransferCode constants.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameRun;

/// <summary>The home and header buttons (job 3), settings (7), profile (8), account transfer (9), the tutorial's plot and
/// user creation (14) and the DOTween sample (27).</summary>
public class SettingsTests
{
    /// <summary>
    /// Hides the popup through a handler named after its type, so T's class name must match the
    /// name Click expects. Asserting Gone keeps a closed popup from being found by a later Find.
    /// </summary>
    static void Close<T>() where T : UIPopup
    {
        Click(typeof(T).Name + ".Hide");
        Assert.True(Gone<T>());
    }

    /// <summary>Home, then settings, then the data transfer menu, then one of its two pages.</summary>
    static T OpenTransfer<T>(GameRun game, string page) where T : UIPopup
    {
        game.Home();
        Click("Main.OnClickButton 8");
        Assert.True(Shown<PopupSetting>());
        Click("PopupSetting.OnTransfer");
        Assert.True(Shown<PopupTransfer>());
        Click("PopupTransfer." + page);
        Assert.True(Shown<T>());
        // The transfer menu must be gone once a page shows, so the returned page is the only
        // transfer popup on screen.
        Assert.True(Gone<PopupTransfer>());
        return Find<T>();
    }

    /// <summary>
    /// Opens and closes each home and header popup in turn, then goes to the present box scene and
    /// back home.
    /// </summary>
    [Fact]
    public void HomeAndHeaderButtonsOpenTheirScreens()
    {
        using (var game = new GameRun())
        {
            game.Home();
            Click("Main.OnClickButton 7");
            Assert.True(Shown<PopupWebview>());
            Assert.Equal("お知らせ", Text(Find<PopupWebview>(), "m_lblTitle"));
            Close<PopupWebview>();
            Click("Main.OnClickButton 8");
            Assert.True(Shown<PopupSetting>());
            Close<PopupSetting>();

            Click("HeaderMenu.OnClickButton 0");
            Assert.True(Shown<PopupProfile>());
            Close<PopupProfile>();
            Click("HeaderMenu.OnClickButton 1");
            Assert.True(Shown<PopupHeartsExchange>());
            Close<PopupHeartsExchange>();

            // The present box is opened only after pending user data work finishes. The return
            // home is clicked only after the scene transition ends.
            Assert.True(Engine.RunUntil(() => !UserDataManager.instance.IsBusy, 10f));
            Click("Main.OnClickButton 6");
            Assert.True(Shown<PresentBoxListScene>(20f));
            Assert.True(Engine.RunUntil(() => !UIManager.IsTransition(), 20f));
            Click("HeaderMenu.OnHome");
            Assert.True(Shown<Main>(20f));
        }
    }

    [Fact]
    public void SettingsOpensEachPageAndKeepsTheSoundVolumesAfterARestart()
    {
        using (var game = new GameRun())
        {
            game.Home();
            Click("Main.OnClickButton 8");
            Assert.True(Shown<PopupSetting>());
            // The version label reads "Ver.1.0.0 (1)" with the default data.
            Assert.Equal("Ver.1.0.0 (1)", Text(Find<PopupSetting>(), "m_Version"));

            Click("PopupSetting.OnHelp");
            Assert.True(Shown<PopupWebview>());
            Assert.Equal("ヘルプ", Text(Find<PopupWebview>(), "m_lblTitle"));
            // The help page's URL is checked through the log. It must name help and carry the
            // player id A1B2C3D4.
            Assert.Contains(game.Log, l => l.Contains("WebViewObject.LoadURL") && l.Contains("help") && l.Contains("A1B2C3D4"));
            Close<PopupWebview>();

            Click("PopupSetting.OnTransaction");
            Assert.True(Shown<PopupTransaction>());
            // The free and paid diamond counts are shown separately, at 50 and 100.
            Assert.Equal("50個", Text(Find<PopupTransaction>(), "m_FreeDia"));
            Assert.Equal("100個", Text(Find<PopupTransaction>(), "m_Dia"));
            Close<PopupTransaction>();

            Click("PopupSetting.OnOther");
            Assert.True(Shown<PopupSettingOther>());
            // Each pair links a handler on the other-settings popup to the title its webview must
            // show. Every page is closed before the next is opened.
            foreach (var page in new[] { ("OnAgreement", "利用規約"), ("OnSikinKessaiho", "資金決済法に基づく表示"), ("OnTokuteiShotorihiki", "特定商取引法の表記"), ("OnLicense", "権利表記") })
            {
                Click("PopupSettingOther." + page.Item1);
                Assert.True(Shown<PopupWebview>());
                Assert.Equal(page.Item2, Text(Find<PopupWebview>(), "m_lblTitle"));
                Close<PopupWebview>();
            }
            Close<PopupSettingOther>();

            Click("PopupSetting.OnSound");
            Assert.True(Shown<SoundSettingWidget>());
            // Input moves the slider, and Click then calls the change handler with the same value.
            // Both are done so that the widget and the stored setting agree.
            Input("SoundSettingWidget.m_BGM 0.3");
            Click("SoundSettingWidget.OnBGMChange 0.3");
            Input("SoundSettingWidget.m_SFX 0.2");
            Click("SoundSettingWidget.OnSFXChange 0.2");
            Input("SoundSettingWidget.m_VFX 0.5");
            Click("SoundSettingWidget.OnVFXChange 0.5");
            // Setting the BGM to 0.3 is applied to AudioManager at once, before any restart.
            Assert.Equal(0.3f, AudioManager.globalStreamVolume);

            // Returning to the title ends this run's screens. The volumes checked afterwards can
            // then only come from what was stored.
            Click("PopupSetting.OnTitle");
            Assert.True(Shown<StartScreen>(20f));

            // a new run reads the kept settings again
            Application.persistentDataPath = Application.persistentDataPath;
            game.Home();
            Click("Main.OnClickButton 8");
            Assert.True(Shown<PopupSetting>());
            Click("PopupSetting.OnSound");
            Assert.True(Shown<SoundSettingWidget>());
            var widget = Find<SoundSettingWidget>();
            // The exact float comparisons expect 0.3, 0.2 and 0.5 to come back unchanged from
            // storage.
            Assert.Equal(0.3f, ((Slider)Field(widget, "m_BGM")).value);
            Assert.Equal(0.2f, ((Slider)Field(widget, "m_SFX")).value);
            Assert.Equal(0.5f, ((Slider)Field(widget, "m_VFX")).value);
        }
    }

    /// <summary>
    /// Checks the profile labels, copying the id and the transfer code, and the name change with
    /// its client-side checks.
    /// </summary>
    [Fact]
    public void ProfileShowsTheUserCopiesTheIdAndChangesTheNameOnlyWhenItIsValid()
    {
        using (var game = new GameRun())
        {
            // The Replace works only if the file holds "transfer_code": "" exactly. The copied
            // code then reads TC12345.
            game.Serve("user_info", File.ReadAllText(Path.Combine(game.ServerData, "user_info.json")).Replace("\"transfer_code\": \"\"", "\"transfer_code\": \"TC12345\""));
            game.Home();
            Click("Main.OnClickButton 8");
            Assert.True(Shown<PopupSetting>());
            Click("PopupSetting.OnProfile");
            Assert.True(Shown<PopupProfile>());
            var profile = Find<PopupProfile>();
            Assert.Equal("プレイヤー", Text(profile, "m_NameLabel"));
            Assert.Equal("A1B2C3D4", Text(profile, "m_IdLabel"));
            Assert.Equal("3", Text(profile, "_textTotalLogin"));

            Click("PopupProfile.OnCopy");
            // Copy puts the id on the clipboard and confirms it with a dialog. That dialog must be
            // closed before the code can be copied.
            Assert.Equal("A1B2C3D4", Clipboard.Text);
            Assert.True(Shown<PopupCommon>());
            Assert.Equal("IDをコピーしました", Text(Find<PopupCommon>(), "m_MessageLabel"));
            Click("PopupCommon.OnOK");
            Assert.True(Gone<PopupCommon>());
            Click("PopupProfile.OnCopyCode");
            Assert.Equal("TC12345", Clipboard.Text);

            // the server keeps whatever name it is sent; an empty or emoji-only name must not reach it
            game.Serve("user_info", File.ReadAllText(Path.Combine(game.ServerData, "user_info.json")).Replace("プレイヤー", "新しい名前"));
            Click("PopupProfile.OnNameChange");
            Assert.True(Shown<PopupNameEdit>());
            // OnYes is pressed once with the field empty and once with an emoji-only name. After
            // three seconds the popup must still be open and the header unchanged.
            Click("PopupNameEdit.OnYes");
            Input("PopupNameEdit.m_NameField 😀");
            Click("PopupNameEdit.OnYes");
            game.Wait(3f);
            Assert.NotNull(Find<PopupNameEdit>());
            Assert.Equal("プレイヤー", Text(UIManager.GetHeaderMenuWithoutCreate(), "m_TextUserName"));

            Input("PopupNameEdit.m_NameField 新しい名前");
            Click("PopupNameEdit.OnYes");
            Assert.True(Gone<PopupNameEdit>(10f));
            // A valid name closes the popup and updates the header. The profile popup that is
            // still open updates too.
            Assert.Equal("新しい名前", Text(UIManager.GetHeaderMenuWithoutCreate(), "m_TextUserName"));
            Assert.Equal("新しい名前", Text(profile, "m_NameLabel"));
        }
    }

    /// <summary>
    /// Registers a transfer mail and password, then changes each. Every step first shows its
    /// cautions and only then succeeds.
    /// </summary>
    [Fact]
    public void TransferMailAndPasswordAreRegisteredAndChangedAfterTheirChecks()
    {
        using (var game = new GameRun())
        {
            var code = OpenTransfer<PopupTransferCode>(game, "OnClick_ChangePhoneType");
            Input("PopupTransferCode.m_InputMail player@example.com");
            Input("PopupTransferCode.m_InputPass1 abc");
            Input("PopupTransferCode.m_InputPass2 abd");
            Click("PopupTransferCode.OnClick_Ok");
            // "abc" fails the length check that the caution text gives as 6 to 12 characters, and
            // "abd" fails the match with the first entry. Both cautions appear from one press.
            Assert.Equal("パスワードは6～12文字で設定してください", Text(code, "m_TxtInputPass1Caution"));
            Assert.Equal("1回目の入力内容と一致しません", Text(code, "m_TxtInputPass2Caution"));

            Input("PopupTransferCode.m_InputPass1 secret123");
            Input("PopupTransferCode.m_InputPass2 secret123");
            Click("PopupTransferCode.OnClick_Ok");
            Assert.True(Engine.RunUntil(() => Text(code, "m_TxtInfoMail") == "player@example.com", 10f));
            // The password is masked to its first four characters plus five asterisks: secret123
            // shows as secr*****, and newpass99 later shows as newp*****.
            Assert.Equal("secr*****", Text(code, "m_TxtInfoPass"));
            // the device keeps the masked password and a hash to check it against, never the password
            Assert.Equal("secr*****", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_PASS));
            Assert.DoesNotContain("secret123", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_PASS_HASH));

            Click("PopupTransferCode.OnChange 2");
            Input("PopupTransferCode.m_ChangeMailOld other@example.com");
            Input("PopupTransferCode.m_ChangeMailNew player@example.com");
            Click("PopupTransferCode.OnClick_Ok");
            // The old mail must equal the registered one, and the new mail must differ from it.
            // Giving the registered mail as the new one sets the second caution.
            Assert.Equal("登録済のメールアドレスと一致しません", Text(code, "m_TxtInputMailOldCaution"));
            Assert.Equal("新しいメールアドレスを入力してください", Text(code, "m_TxtInputMailNewCaution"));
            Input("PopupTransferCode.m_ChangeMailOld player@example.com");
            Input("PopupTransferCode.m_ChangeMailNew new@example.com");
            Click("PopupTransferCode.OnClick_Ok");
            Assert.True(Engine.RunUntil(() => Text(code, "m_TxtInfoMail") == "new@example.com", 10f));

            Click("PopupTransferCode.OnChange 3");
            Input("PopupTransferCode.m_ChangePassOld secret12");
            Input("PopupTransferCode.m_ChangePass1 secret123");
            Input("PopupTransferCode.m_ChangePass2 secret123");
            Click("PopupTransferCode.OnClick_Ok");
            // Both checks fail here: secret12 does not match the stored password, and the new
            // password secret123 is the current one.
            Assert.Equal("登録済のパスワードと一致しません", Text(code, "m_TxtChangePassOldCaution"));
            Assert.Equal("新しいパスワードを入力してください", Text(code, "m_TxtChangePass1Caution"));
            Input("PopupTransferCode.m_ChangePassOld secret123");
            Input("PopupTransferCode.m_ChangePass1 newpass99");
            Input("PopupTransferCode.m_ChangePass2 newpass99");
            Click("PopupTransferCode.OnClick_Ok");
            Assert.True(Engine.RunUntil(() => Text(code, "m_TxtInfoPass") == "newp*****", 10f));
            // After both changes, PlayerPrefs holds the new mail and the new masked password.
            Assert.Equal("new@example.com", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_MAIL));
            Assert.Equal("newp*****", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_PASS));
        }
    }

    /// <summary>
    /// A result of false with a result_message must show that message in an alert dialog titled as
    /// a registration error. Nothing may be saved.
    /// </summary>
    [Fact]
    public void ARegistrationTheServerRefusesShowsItsMessageAndKeepsNothing()
    {
        using (var game = new GameRun())
        {
            game.Serve("transfer_account_create", "{\"api_return\":{\"result\":false,\"result_message\":\"このメールアドレスは使用されています\"}}");
            var code = OpenTransfer<PopupTransferCode>(game, "OnClick_ChangePhoneType");
            Input("PopupTransferCode.m_InputMail player@example.com");
            Input("PopupTransferCode.m_InputPass1 secret123");
            Input("PopupTransferCode.m_InputPass2 secret123");
            Click("PopupTransferCode.OnClick_Ok");
            Assert.True(Shown<PopupCommon>());
            var dialog = Find<PopupCommon>();
            Assert.Equal("引継コード登録エラー", Text(dialog, "m_TitleLable"));
            Assert.Equal("このメールアドレスは使用されています", Text(dialog, "m_MessageLabel"));
            Assert.True(((GameObject)Field(dialog, "m_Alert")).activeSelf);
            // Reading with a default of "" means an absent key and an empty stored mail both pass.
            // Any stored mail fails.
            Assert.Equal("", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_MAIL, ""));
            // The input form stays active, so the user can try again.
            Assert.True(((GameObject)Field(code, "m_ObjInput")).activeSelf);
        }
    }

    /// <summary>
    /// Taking over with mail and password switches the stored user_id from 1 to 2 and saves the
    /// mail and masked password.
    /// </summary>
    [Fact]
    public void TakingOverAnAccountMakesItTheUserOfThisDevice()
    {
        using (var game = new GameRun())
        {
            OpenTransfer<PopupTransferCodeInput>(game, "OnClick_Transfer");
            Input("PopupTransferCodeInput.InputMail player@example.com");
            Click("PopupTransferCodeInput.OnClick_OK");
            // Pressing OK without a password shows a caution and sends nothing.
            Assert.Equal("パスワードを入力してください", Text(Find<PopupTransferCodeInput>(), "InputPassCaution"));

            Input("PopupTransferCodeInput.InputPass secret123");
            Click("PopupTransferCodeInput.OnClick_OK");
            Assert.True(Shown<PopupCommon>(20f));
            Assert.Equal("データ引き継ぎ", Text(Find<PopupCommon>(), "m_TitleLable"));
            Assert.Equal("2", PlayerPrefs.GetString("user_id"));
            Assert.Equal("player@example.com", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_MAIL));
            Assert.Equal("secr*****", PlayerPrefs.GetString(PopupTransferCode.SAVE_TOKEN_PASS));
            Click("PopupCommon.OnOK");
            Assert.True(Gone<PopupTransferCodeInput>());
        }
    }

    /// <summary>
    /// Each refused takeover code shows its own message in txtError, and user_id stays 1.
    /// </summary>
    [Theory]
    [InlineData(27001, "コードが一致しません")]
    [InlineData(27010, "現在利用中のユーザーです")]
    public void ARefusedTakeOverSaysWhyAndKeepsTheUser(int errorCode, string message)
    {
        using (var game = new GameRun())
        {
            game.Serve("transfer_do", "{\"error_code\":" + errorCode + ",\"api_return\":{}}");
            var input = OpenTransfer<PopupTransferCodeInput>(game, "OnClick_Transfer");
            Input("PopupTransferCodeInput.InputMail player@example.com");
            Input("PopupTransferCodeInput.InputPass secret123");
            Click("PopupTransferCodeInput.OnClick_OK");
            var error = (Text)Field(input, "txtError");
            Assert.True(Engine.RunUntil(() => error.gameObject.activeSelf, 10f));
            Assert.Equal(message, error.text);
            Assert.Equal("1", PlayerPrefs.GetString("user_id"));
        }
    }

    /// <summary>
    /// Starts from the scene list as a user not yet created, plays the plot, survives one failed
    /// user_init and ends in the tutorial puzzle.
    /// </summary>
    [Fact]
    public void ANewUserWatchesThePlotIsCreatedAndIsSentToTheTutorialQuest()
    {
        using (var game = new GameRun())
        {
            game.Start(SceneList);
            Assert.True(Shown<PlotScene>(30f));
            Assert.False(CryptographicProtection.IsUserCreated());
            // the plot's animation reaches its end; the first user_init fails and NO asks the login to try again
            var userInit = File.ReadAllText(Path.Combine(game.ServerData, "user_init.json"));
            // The failing reply has error_code 50001 and retry 1. It is served before the plot
            // ends, because the end of the plot sends user_init.
            game.Serve("user_init", "{\"api_return\":{},\"error_code\":50001,\"retry\":1}");
            ((Animator)Field(Find<PlotScene>(), "_animator")).Play("Plot");
            Assert.True(Shown<PopupCommon>(30f));
            // The working reply must be served before NO is pressed, because NO sends user_init
            // again.
            game.Serve("user_init", userInit);
            Click("PopupCommon.OnNO");

            Assert.True(Shown<PuzzleManager>(60f));
            Assert.True(CryptographicProtection.IsUserCreated());
            // The tutorial step stored after creation is PUZZLE, which matches the puzzle scene
            // that opens.
            Assert.Equal((int)TutorialHandler.TUTORIAL_STEP.PUZZLE, UserDataManager.instance.Proxy.TutorialSetp);
        }
    }

    /// <summary>
    /// Samples the two cubes every half second. At 0.5 and 1.5 seconds each is part way, at 1
    /// second both are at (-2, 2, 0), and at 2 seconds both are back near the origin.
    /// </summary>
    [Fact]
    public void TheDotweenSampleMovesItsCubesThereAndBack()
    {
        using (var game = new GameRun())
        {
            game.Start("Basics Basics");
            var sample = Find<Basics>();
            game.Wait(0.5f);
            // The ranges leave 0.1 at each end, so a cube that has not moved or has already
            // arrived fails.
            Assert.InRange(sample.cubeA.position.x, -1.9f, -0.1f);
            Assert.InRange(sample.cubeB.position.y, 0.1f, 1.9f);
            game.Wait(0.5f);
            Assert.True(Vector3.Distance(new Vector3(-2, 2, 0), sample.cubeA.position) < 0.1f);
            Assert.True(Vector3.Distance(new Vector3(-2, 2, 0), sample.cubeB.position) < 0.1f);
            game.Wait(0.5f);
            Assert.InRange(sample.cubeA.position.x, -1.9f, -0.1f);
            Assert.InRange(sample.cubeB.position.y, 0.1f, 1.9f);
            game.Wait(0.5f);
            // The return is checked with a looser 0.3 tolerance than the 0.1 used at the far
            // point.
            Assert.True(Vector3.Distance(Vector3.zero, sample.cubeA.position) < 0.3f);
            Assert.True(Vector3.Distance(Vector3.zero, sample.cubeB.position) < 0.3f);
        }
    }
}
