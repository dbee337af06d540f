/*
 * Drives the tutorial as a linear state machine over TUTORIAL_STEP. Execute dispatches on the
 * current step, and the handlers load a scene, start a coroutine, report to the server, or advance
 * the step and call Execute again. The step is read lazily from the user data proxy the first time
 * IsTutorialDone is queried, so when resuming, that property must be evaluated before Execute, or
 * Execute starts from NONE. StepUp and StepDown move one enum value and return the handler so
 * calls can be chained.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialHandler {
	private const int	GACHA_TUTORIAL			= 0;
	private const int	PUZZLE_TUTORIAL_1		= 1;
	private const int	PUZZLE_TUTORIAL_2		= 2;
	private const int	OTHER_TUTORIAL_START	= 7;
	private const int	OTHER_TUTORIAL_END		= 11;

	public enum TUTORIAL_STEP {
		NONE = 0,
		PLOT,		// 前説
		PLOT_END,	// 前説終了
		USER_CREATE,// ユーザー生成

		PUZZLE,		// パズル
		PUZZLE_RESULT,// パズル後

		GACHA,		// ガチャ
		GACHA_END,	// ガチャ終了
		MAIN,		// メイン
		MAIN_END,	// メイン終了

		FINISH,		// チュートリアル完了
	}

	TUTORIAL_STEP	m_Step;
	bool gachaRetry;
	/// <summary>
	/// Set only when a nonzero step is loaded from saved data in IsTutorialDone.
	/// </summary>
	private bool resume;
	private bool mainResume;

	// コンストラクタ
	public TutorialHandler() {
	}

	public TutorialHandler StepUp() {
		// Enum arithmetic is unchecked; a value outside the declared members gives a null name
		// from GetName and matches no case in Execute.
		m_Step = m_Step + 1;
		Debug.Log("<color=blue>m_Step:" + System.Enum.GetName(typeof(TUTORIAL_STEP), m_Step) + "</color>");
		return this;
	}

	public TutorialHandler StepDown() {
		m_Step = m_Step - 1;
		Debug.Log("<color=blue>m_Step:" + System.Enum.GetName(typeof(TUTORIAL_STEP), m_Step) + "</color>");
		return this;
	}

	public bool IsTutorialDone {
		get {
			if (m_Step == TUTORIAL_STEP.NONE) {
				// A load happens only while the step is NONE, so once any step is set it is kept
				// in memory; a saved value of 0 keeps NONE and leaves resume false.
				m_Step = (TUTORIAL_STEP)StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSetp;
				if (m_Step > TUTORIAL_STEP.NONE) {
					resume = true;
				}
			}

			// FINISH or any higher value counts as done.
			return m_Step >= TUTORIAL_STEP.FINISH;
		}
	}

	public void Execute() {
		switch (m_Step) {
		// NONE advances to PLOT and dispatches again, so a fresh start goes straight to the plot
		// scene.
		case TUTORIAL_STEP.NONE: StepUp().Execute(); break;
		case TUTORIAL_STEP.PLOT: OnPlotStart(); break;
		case TUTORIAL_STEP.PLOT_END: OnPlotEnd(); break;
		case TUTORIAL_STEP.USER_CREATE:
		{
			var coroutine = UserCreateRoutine();
			CoroutineProcessor.Start(coroutine);
			break;
		}
		case TUTORIAL_STEP.PUZZLE: PuzzleStart(); break;
		case TUTORIAL_STEP.PUZZLE_RESULT: PuzzleEnd(); break;
		case TUTORIAL_STEP.GACHA: OnGachaStart(); break;
		case TUTORIAL_STEP.GACHA_END: OnGachaEnd(); break;
		case TUTORIAL_STEP.MAIN: OnMainStart(); break;
		case TUTORIAL_STEP.MAIN_END: OnMainEnd(); break;
		case TUTORIAL_STEP.FINISH: break;
		}
	}

	// 前説
	void OnPlotStart() {
		// The completion callback is empty, so nothing in this method advances past PLOT.
		SceneDirector.instance.NextScene(Scenes.PLOT, () => { }, UIManager.TransitionType.Default);
	}

	void OnPlotEnd() {
		StepUp();
		Execute();
	}

	void OnGachaStart() {
		SceneDirector.instance.NextScene(Scenes.GACHA_EFFECT, () => { }, UIManager.TransitionType.Default);
	}

	void OnGachaEnd() {
		StepUp();
		Execute();
	}

    IEnumerator UserCreateRoutine() {
        yield return CoroutineProcessor.Start(UserEssentialData());

        // PUZZLE is the step right after USER_CREATE. It is sent to the server first, and the
        // local proxy is updated only once the manager is no longer busy.
        m_Step = TUTORIAL_STEP.PUZZLE;
        StaticMonoBehaviour<UserDataManager>.instance.FetchTutorial((int) m_Step, 0);
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy) {
            yield return new WaitForEndOfFrame();
        }
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSetp = (int) m_Step;
        StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep = 0;

        // Execute now dispatches PUZZLE, which starts OnPuzzleStart.
        Execute();
    }

    IEnumerator UserEssentialData() {
        // ログイン
        StaticMonoBehaviour<UserDataManager>.instance.LoginUser();
        while (StaticMonoBehaviour<UserDataManager>.instance.IsBusy) {
            yield return new WaitForSeconds(1f);
        }

        // 所持キャラ取得
        var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
        // The fetch is retried until it succeeds: the loop waits in one-second steps while the
        // packet is busy, then one frame. A forced packet ends the routine, and a failed one is
        // requested again.
        while (!packet.isSucceeded) {
            while (packet.isBusy) {
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForEndOfFrame();

            if (packet.isForced) {
                yield break;
            }

            if (!packet.isSucceeded) {
                packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
            }
        }
    }

	void OnUserCreate() {
		StepUp();
		m_Step = TUTORIAL_STEP.PUZZLE;
		StaticMonoBehaviour<UserDataManager>.instance.FetchTutorial((int)m_Step, 0);

		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSetp = (int)m_Step;
		StaticMonoBehaviour<UserDataManager>.instance.Proxy.TutorialSubStep = 0;

		Execute();
	}

	IEnumerator OnPuzzleStart() {
		StaticMonoBehaviour<ApiDataManager>.instance.FetchPuzzleLoad();
		while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy) {
			yield return new WaitForEndOfFrame();
		}

		var packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
		// The same retry loop as UserEssentialData; the tutorial puzzle starts only after the
		// characters have been fetched, and a forced packet ends without starting it.
		while (!packet.isSucceeded) {
			while (packet.isBusy) {
				yield return new WaitForSeconds(1f);
			}
			yield return new WaitForEndOfFrame();

			if (packet.isForced) {
				yield break;
			}

			if (!packet.isSucceeded) {
				packet = StaticMonoBehaviour<UserDataManager>.instance.FetchUserCharacters(false);
			}
		}

		PuzzleDataManager.TutorialPuzzleStart();
	}

	// パズル画面開始
	void PuzzleStart() {
		var coroutine = OnPuzzleStart();
		CoroutineProcessor.Start(coroutine);
	}

	// パズル画面終了
	void PuzzleEnd() {
		// Reports MAIN to the server without changing m_Step or calling Execute, so the local step
		// stays PUZZLE_RESULT.
		StaticMonoBehaviour<UserDataManager>.instance.FetchTutorial((int)TUTORIAL_STEP.MAIN, 0);
	}

	// メイン画面開始
	void OnMainStart() {
		SceneDirector.instance.NextScene(Scenes.MAIN, () => { }, UIManager.TransitionType.Default);
	}
	void OnMainEnd() {
		OnTutorialEnd();
	}

	// 通常ゲームへ移行
	void OnTutorialEnd() {
		// From MAIN_END one StepUp lands on FINISH, which makes IsTutorialDone return true.
		StepUp();		// FINISH
		StaticMonoBehaviour<UserDataManager>.instance.FetchTutorial((int)m_Step);		// チュートリアル終了
	}
}
