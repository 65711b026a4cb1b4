/*
 * Each test drives the game through Player: Launch builds the scene, Run feeds text commands, and
 * the asserts read Player.Look, the captured console text, the saved prefs and GameManager's
 * static fields. The constructor gives every test an empty prefs file and its own console capture,
 * and Dispose deletes the file. Parallel runs are turned off because Console, the PLAYERPREFS
 * variable, Engine's lists and the game's statics are shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game in the scene the start builds, with taps, waits and looks, each test with a
/// prefs file of its own.
/// </summary>
public class GameTests : IDisposable {

	/// <summary>
	/// Holds everything printed: Command's "&gt; " echoes, the "music" and "sound" lines
	/// AudioSource prints when not muted, EasySDK's lines and exceptions that Engine logs.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// GetTempFileName creates an empty file, so PlayerPrefs loads no lines from it, every key
	/// starts missing, and GetInt and GetFloat return 0.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public GameTests () {
		// PlayerPrefs reloads only when this path differs from the last one it read, which drops
		// the previous test's values.
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Console.SetOut(output);
		// A static flag: once set by the Escape test, Command's wait loop would run no frames in
		// every later test.
		EasySDK.exited = false;
	}

	public void Dispose () {
		File.Delete(prefs);
	}

	string Said { get { return output.ToString(); } }

	/// <summary>
	/// GameObject.Find sees only active objects; Build activates AllCircles.
	/// </summary>
	static float AllCirclesX { get { return GameObject.Find("AllCircles").transform.position.x; } }

	// A returning player has seen Help already.
	void Launch (bool first = false) {
		if (!first) {
			// SetInt writes the file at once, so the Build below reads the value.
			PlayerPrefs.SetInt("FirstEnter", 1);
		}
		// Build clears Engine first, so a test can call it again to relaunch on the same prefs
		// file.
		Player.Build();
	}

	void Run (params string[] commands) {
		foreach (string command in commands) {
			Player.Command(command);
		}
	}

	// Starts a run of that level and waits out the countdown.
	void Play (string level) {
		Launch();
		Run("tap Title_Start", "tap " + level, "wait 4");
	}

	void HitDownToTheTop () {
		while (GameManager.circles_L1.Count > 1) {
			// Each tap takes the bottom circle, then 0.05 s runs 3 frames.
			Run("tap Main_Hit", "wait 0.05");
		}
	}

	void Win () {
		// Stops when Success opens, with a cap of 100 columns; Hard, the longest level, has 60.
		for (int column = 0; column < 100 && !Player.Screen("Success").activeSelf; column++) {
			HitDownToTheTop();
			// 0.25 s is 15 frames, long enough for the slide checked in
			// NextWithOnlyTheTopLeftSlidesToTheNextColumn.
			Run("tap Main_Next", "wait 0.25");
		}
	}

	[Fact]
	public void LaunchPlaysTitleMusicAndOpensHelpOnTheFirstLaunchOnly () {
		Launch(true);
		Assert.Contains("music BGM_Title", Said);
		Assert.True(Player.Screen("Title").activeSelf);
		Assert.True(Player.Screen("Help").activeSelf);
		// With the same prefs file, the second launch leaves Help closed.
		Player.Build();
		Assert.False(Player.Screen("Help").activeSelf);
	}

	[Fact]
	public void HelpStepsThroughItsPagesAndReopensOnTheFirst () {
		Launch(true);
		Run("tap Help");
		// Look prints a sprite's spriteId in brackets after its name.
		Assert.Contains("HelpID[4]", Player.Look());
		Run("tap Help");
		Assert.Contains("HelpID[3]", Player.Look());
		Run("tap Help");
		Assert.False(Player.Screen("Help").activeSelf);
		Run("tap Title_Help");
		Assert.Contains("HelpID[2]", Player.Look());
	}

	[Fact]
	public void StartOpensTheLevelMenuOverTitleAndBackClosesIt () {
		Launch();
		Run("tap Title_Start");
		Assert.True(Player.Screen("Chose").activeSelf);
		Assert.True(Player.Screen("Title").activeSelf);
		Run("tap Chose_Back");
		Assert.False(Player.Screen("Chose").activeSelf);
	}

	[Fact]
	public void ARunLaysThreeColumnsCountsDownThenTimes () {
		Launch();
		Run("tap Title_Start", "tap Chose_Easy", "wait 0.6");
		Assert.True(Player.Screen("Main").activeSelf);
		Assert.False(Player.Screen("Title").activeSelf);
		Assert.Equal(0f, GameManager.circles_L1[0].transform.position.x, 3);
		// The first circles of the three columns stand 2.8 apart in x: 0, 2.8, 5.6.
		Assert.Equal(2.8f, GameManager.circles_L2[0].transform.position.x, 3);
		Assert.Equal(5.6f, GameManager.circles_L3[0].transform.position.x, 3);
		Run("wait 1");
		Assert.Contains("count[7]", Player.Look());
		Run("wait 0.8");
		Assert.Contains("count[8]", Player.Look());
		Run("wait 0.8");
		Assert.Contains("count[6]", Player.Look());
		Run("wait 1.3");
		string look = Player.Look();
		Assert.DoesNotContain("buffle", look);
		Assert.DoesNotContain("cover", look);
		// The waits total 0.6 + 1 + 0.8 + 0.8 + 1.3 = 4.5 s, so a 0.6 s time means timing began
		// about 3.9 s in.
		Assert.Contains("Time_T\"0.6\" Num_T\"30\"", look);
		// Splitting on a string gives one more piece than it has occurrences, so three pieces
		// minus one means three count sounds.
		Assert.Equal(3, Said.Split("sound M_count").Length - 1);
	}

	[Theory]
	[InlineData("Chose_Easy", 2, 6, 0, "30")]
	[InlineData("Chose_Normal", 7, 18, 2, "10")]
	[InlineData("Chose_Hard", 1, 3, 4, "60")]
	public void EachLevelStacksItsHeightsWithACappedTopAndItsColumnCount (string level, int lowest, int highest, int sprite, string columns) {
		Play(level);
		foreach (List<GameObject> column in new[] { GameManager.circles_L1, GameManager.circles_L2, GameManager.circles_L3 }) {
			Assert.InRange(column.Count, lowest, highest);
			for (int i = 0; i < column.Count; i++) {
				// Every circle carries the level's sprite id except the top, which carries one
				// more; on Normal that is 2s with a 3 on top.
				Assert.Equal(i == column.Count - 1 ? sprite + 1 : sprite, column[i].GetComponent<tk2dSprite>().spriteId);
			}
		}
		Assert.Contains("Num_T\"" + columns + "\"", Player.Look());
	}

	[Fact]
	public void HitKnocksTheBottomCircleAndHittingTheTopLoses () {
		Play("Chose_Normal");
		int circles = GameManager.circles_L1.Count;
		Run("tap Main_Hit", "wait 0.1");
		Assert.Contains("sound M_hit", Said);
		Assert.Equal(circles - 1, GameManager.circles_L1.Count);
		// The remaining circles sit 0.6 apart, the lowest at -1.8.
		Assert.Equal(-1.8f, GameManager.circles_L1[0].transform.position.y, 3);
		Assert.Equal(-1.2f, GameManager.circles_L1[1].transform.position.y, 3);
		HitDownToTheTop();
		Run("tap Main_Hit", "wait 0.6");
		Assert.Contains("sound M_hithead", Said);
		Assert.Contains("sound M_defeat", Said);
		// The circle with sprite id 9 among the Circles objects is the one checked after the lost
		// hit.
		GameObject defeat = Engine.objects.Find(obj => obj.GetComponent<Circles>() != null && obj.GetComponent<tk2dSprite>().spriteId == 9);
		Assert.InRange(defeat.transform.position.x, -5.9f, -0.1f);
		Run("wait 2.5");
		Assert.True(Player.Screen("Ending").activeSelf);
		Assert.False(Player.Screen("Main").activeSelf);
		Assert.False(BackgroundMusicController.Instance.audio.isPlaying);
		Assert.Contains("sound BGM_Ending", Said);
	}

	[Fact]
	public void NextWithOnlyTheTopLeftSlidesToTheNextColumn () {
		Play("Chose_Easy");
		List<GameObject> second = GameManager.circles_L2;
		HitDownToTheTop();
		Run("tap Main_Next", "wait 0.25");
		Assert.Contains("sound M_nextY", Said);
		// The same list object moves into the first column; it is not rebuilt.
		Assert.Same(second, GameManager.circles_L1);
		// AllCircles moves left by one column spacing, 0 to -2.8.
		Assert.Equal(-2.8f, AllCirclesX, 3);
		// Easy starts with 30 columns, so one slide leaves 29.
		Assert.Contains("Num_T\"29\"", Player.Look());
	}

	[Fact]
	public void NextShakesWhileMoreThanTheTopIsLeftAndDropsQuickPresses () {
		Play("Chose_Normal");
		int circles = GameManager.circles_L1.Count;
		Run("tap Main_Next", "wait 0.02");
		Assert.Contains("sound M_nextN", Said);
		Assert.True(AllCirclesX < 0);
		Run("wait 0.2");
		Assert.Equal(0f, AllCirclesX, 3);
		Assert.Equal(circles, GameManager.circles_L1.Count);
		HitDownToTheTop();
		// Both taps arrive before any frame runs, yet there is still only the one M_nextN from the
		// earlier shake, and the column count drops only from 10 to 9.
		Run("tap Main_Next", "tap Main_Next", "wait 0.25");
		Assert.Equal(1, Said.Split("sound M_nextN").Length - 1);
		Assert.Contains("Num_T\"9\"", Player.Look());
	}

	[Fact]
	public void ClearingTheLastColumnShowsTheTimeBadgeAndNewRecordStamp () {
		// Slow seeded times, so the win takes first place on Normal.
		PlayerPrefs.SetFloat("N_record1", 1000);
		PlayerPrefs.SetFloat("N_record2", 2000);
		PlayerPrefs.SetFloat("N_record3", 3000);
		Play("Chose_Normal");
		Win();
		Assert.Contains("sound M_success", Said);
		Assert.True(Player.Screen("Success").activeSelf);
		Assert.True(Player.Screen("Main").activeSelf);
		string look = Player.Look();
		// The shown score has one decimal, matching ToString("0.0").
		Assert.Contains("score_T\"" + GameManager.score.ToString("0.0") + "\" Circles[12]", look);
		Assert.DoesNotContain("NewRecord", look);
		Run("wait 2");
		look = Player.Look();
		Assert.Contains("NewRecord", look);
		Assert.DoesNotContain("fireworks: 0", look);
		Assert.Contains("sound M_Fireworks", Said);
	}

	[Fact]
	public void AWinOnAnEmptyBoardIsTheLevelsFirstRecord () {
		Play("Chose_Hard");
		Win();
		// SetFloat writes with the "R" format, so the stored time reads back exactly equal.
		Assert.Equal(GameManager.score, PlayerPrefs.GetFloat("H_record1"));
		Assert.False(PlayerPrefs.HasKey("H_record2"));
		Assert.False(GameManager.isnew);
	}

	[Theory]
	[InlineData(1000, 2000, 3000, 1)]
	[InlineData(1, 2000, 3000, 2)]
	[InlineData(1, 2, 3000, 3)]
	[InlineData(1, 2, 3, 0)]
	public void AFasterTimeTakesItsPlaceOnAFullBoard (float first, float second, float third, int place) {
		PlayerPrefs.SetFloat("E_record1", first);
		PlayerPrefs.SetFloat("E_record2", second);
		PlayerPrefs.SetFloat("E_record3", third);
		Play("Chose_Easy");
		Win();
		// Expected board: the score goes in at its place and the list is cut to three; with 1,
		// 2000, 3000 and place 2 it becomes 1, score, 2000.
		List<float> board = new List<float> { first, second, third };
		if (place > 0) {
			board.Insert(place - 1, GameManager.score);
		}
		Assert.Equal(board.GetRange(0, 3), new[] { PlayerPrefs.GetFloat("E_record1"), PlayerPrefs.GetFloat("E_record2"), PlayerPrefs.GetFloat("E_record3") });
		Assert.Equal(place > 0, GameManager.isnew);
	}

	[Fact]
	public void RankShowsALevelsTimesWithBlanksWhereNone () {
		PlayerPrefs.SetFloat("E_record1", 12.34f);
		PlayerPrefs.SetFloat("E_record2", 20);
		PlayerPrefs.SetFloat("N_record1", 5);
		Launch();
		// A static field, so the test sets it directly before opening Rank.
		ButtonManager.Rank_Level = 2;
		Run("tap Title_Rank", "wait 0.1");
		// 12.34 shows as 12.3, and a missing record shows as empty text.
		Assert.Contains("First\"12.3\" Second\"20.0\" Third\"\"", Player.Look());
		Run("tap Rank_N", "wait 0.1");
		Assert.Contains("First\"5.0\" Second\"\" Third\"\"", Player.Look());
		Assert.Equal(0.64f, GameObject.Find("Me").transform.localPosition.x, 3);
		Run("tap Rank_Back");
		Assert.False(Player.Screen("Rank").activeSelf);
	}

	[Fact]
	public void PauseHoldsTheTimerUntilBackAndHomeReturnsToTitle () {
		Play("Chose_Easy");
		Run("wait 1", "tap Pause");
		float paused = GameManager.score;
		Run("wait 1");
		// The score stays the same over a second of frames while Pause is open.
		Assert.Equal(paused, GameManager.score);
		Run("tap Pause_Back", "wait 1");
		Assert.True(GameManager.score > paused);
		Run("tap Pause", "tap Pause_Home", "wait 2");
		Assert.True(Player.Screen("Title").activeSelf);
		Assert.False(Player.Screen("Main").activeSelf);
		// Engine.Frame multiplies each frame's step by Time.timeScale, so it must be back at 1
		// after Home.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RetryFromPauseRunsOnIntoAFreshRun () {
		Play("Chose_Easy");
		Run("wait 1", "tap Pause", "tap Pause_Retry", "wait 5");
		Assert.False(Player.Screen("Pause").activeSelf);
		Assert.True(Player.Screen("Main").activeSelf);
		// About 3.9 s of countdown as in the first run, so 5 s leaves roughly 1.1 s of timing.
		Assert.InRange(GameManager.score, 1.0f, 1.2f);
		// No circle of the paused run stays on the new board.
		int listed = GameManager.circles_L1.Count + GameManager.circles_L2.Count + GameManager.circles_L3.Count;
		// Every object with a Circles component must be in one of the three column lists.
		Assert.Equal(listed, Engine.objects.FindAll(obj => obj.GetComponent<Circles>() != null).Count);
	}

	[Fact]
	public void MusicSwitchMutesMusicAndSoundsAndHoldsAfterARestart () {
		Launch();
		Run("tap music", "tap Title_Start", "wait 0.1");
		Assert.Contains("music[1]", Player.Look());
		Assert.Equal(-1, PlayerPrefs.GetInt("musicID"));
		Assert.True(BackgroundMusicController.Instance.audio.mute);
		// AudioSource prints nothing for a one-shot while muted.
		Assert.DoesNotContain("sound button", Said);
		Player.Build();
		Run("wait 0.1");
		Assert.Contains("music[1]", Player.Look());
		Assert.True(EffectMusicController.Instance.audio.mute);
		// Only the first launch prints BGM_Title; after the rebuild the music starts muted and
		// prints nothing.
		Assert.Equal(1, Said.Split("music BGM_Title").Length - 1);
		Run("tap music", "tap Title_Start", "wait 0.1");
		Assert.Contains("music[0]", Player.Look());
		Assert.False(BackgroundMusicController.Instance.audio.mute);
		Assert.Contains("sound button", Said);
	}

	[Fact]
	public void ShareHandsTheFixedTextToEasySDKAndUmengOpensFeedback () {
		Launch();
		Run("tap Title_Share", "tap Title_Umeng");
		Assert.Contains("share: 今天，你打圈圈了么？", Said);
		Assert.Contains("feedback", Said);
	}

	[Fact]
	public void TheBackKeyLeavesTheApp () {
		Launch();
		// Command returns false once EasySDK.CallExit has set exited.
		Assert.False(Player.Command("key Escape"));
		Assert.Contains("exit", Said);
	}
}
