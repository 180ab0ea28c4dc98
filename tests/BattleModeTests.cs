using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs B7 to B11: whole rounds of each battle mode.</summary>
public class BattleModeTests : GameTest
{
	/// <summary>
	/// The default tag picks player one; PVP and two-player endless pass "Player2" for the second
	/// player.
	/// </summary>
	static GameObject Player(string tag = "Player1") { return Fighters(tag)[0]; }

	static GameObject AI(int index = 0) { return Fighters("AI")[index]; }

	/// <summary>
	/// Reads ManAI.HP when the fighter's ManAI is enabled, otherwise ManPlayer.HP, so one helper
	/// serves AIs and humans; every fighter passed in must carry a ManAI or this throws.
	/// </summary>
	static float HP(GameObject fighter) { return fighter.GetComponent<ManAI>().enabled ? fighter.GetComponent<ManAI>().HP : fighter.GetComponent<ManPlayer>().HP; }

	/// <summary>
	/// Looks up public or non-public instance methods by name, so handlers such as pause and resume
	/// can be driven; a missing name ends in a NullReferenceException.
	/// </summary>
	static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
	}

	static GameObject Panel(object game, string name) { return (GameObject)Field(game, name); }

	/// <summary>Pause keeps the time scale for resume; then each button loads its scene.</summary>
	static void PauseResumeAndButtons(MonoBehaviour game, params (string method, object[] args, string scene)[] buttons)
	{
		// 0.4 differs from 1, so the later check proves that resume restores the scale saved at
		// pause rather than setting 1.
		Time.timeScale = 0.4f;
		Call(game, "pause");
		Assert.True(Panel(game, "pausePanel").activeSelf);
		Assert.Equal(0, Time.timeScale);
		Call(game, "resume");
		Assert.False(Panel(game, "pausePanel").activeSelf);
		Assert.Equal(0.4f, Time.timeScale);
		foreach (var (method, args, scene) in buttons)
		{
			// Each button starts from scale 0, as if pressed while paused; one 0.02 s frame
			// reaches the end of Frame, where a requested scene is loaded.
			Time.timeScale = 0;
			Call(game, method, args);
			Engine.Run(0.02f);
			Assert.Equal(scene, ActiveScene);
			Assert.True(Time.timeScale == 1 || method == "nextLevel");
		}
	}

	/// <summary>Moves every fighter far from the spawn points, as if they had fought their way off.</summary>
	static void Park()
	{
		int i = 0;
		// The i-th live fighter goes to (40 + 4i, 40, 0), e.g. 0 to (40, 40) and 1 to (44, 40), so
		// none overlap; Where(m => m) skips destroyed or null entries through Object's bool
		// conversion.
		foreach (GameObject fighter in Camera.main.GetComponent<CameraResize>().manEntity.Where(m => m)) fighter.transform.position = new Vector3(40 + 4 * i++, 40, 0);
	}

	[Fact]
	public void B7_ClassicLevelSpawnsTheLevelsAIAndScoresAWin()
	{
		AddFighters(200);
		Data.saveLevelCurrent(2);
		Data.saveStarNormal(2, 3);
		var (game, gen) = Battle<OneLevelGameManager, OneLevelManGenManager>();
		Assert.Equal(132.25f, AI().GetComponent<ManAI>().HP, 2);
		Assert.Equal(132.25f, AI().GetComponent<ManAI>().HP_BASE, 2);
		Assert.Equal(new Vector3(7, 0, 0), AI().transform.position);
		Assert.Equal(new Vector3(-7, 0, 0), Player().transform.position);
		Assert.Equal("Hazaki", gen.nameAI.text);
		Assert.Equal("Declan", gen.namePlayer.text);
		Assert.Equal("Image/Mans/Japan/head", gen.headAI.overrideSprite.name);
		Assert.Equal("skin", PartOf(AI(), "head").GetComponent<SpriteRenderer>().material.name);
		Assert.True(game.controller_left.activeSelf);
		Assert.False(game.controller_right.activeSelf);
		Assert.StartsWith("Background Music:", game.music_info.text);
		// 4.1 s is 205 frames of 0.02 s.
		Engine.Run(4.1f);
		// music_info converts to false only once destroyed, so the info label must be gone by now.
		Assert.False(game.music_info);

		// The round is already over 40 s old when the strike lands, which is why the 40-second
		// star fails below.
		Engine.Run(41f);
		Player().GetComponent<ManPlayer>().HP = 50;
		Strike(Player(), AI());
		Engine.Run(1f);
		Assert.False(game.resultPanel.activeSelf);
		// The result panel is still hidden 1 s after the deciding strike and shown by 3 s.
		Engine.Run(2f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.True(game.resultImg.isOn);
		Assert.True(game.successBtns.activeSelf);
		Assert.False(game.failBtns.activeSelf);
		Assert.True(game.videoWatch.activeSelf);
		Assert.Equal("WIN IN 40 SEC", game.starTxt2.text);
		Assert.Equal("60％ HEALTH LEFT", game.starTxt3.text);
		Assert.Same(game.starFail, game.star2.overrideSprite);
		Assert.Same(game.starFail, game.star3.overrideSprite);
		Assert.NotSame(game.starFail, game.star1.overrideSprite);
		// Level 2 had 3 stars saved before; this one-star win leaves them at 3, so a worse result
		// does not lower them.
		Assert.Equal(3, Data.getStarNormal()[2]);
		Assert.Contains(3, Data.getUnlockedLevels());
		Assert.Contains("54 level=2 mode=3", Events);
		Assert.Equal(1, Umeng.Analytics.events.Count(e => e == "35"));

		PauseResumeAndButtons(game, ("nextLevel", new object[0], "OneLevel"), ("replay", new object[] { true }, "OneLevel"), ("selectLevel", new object[] { false }, "PrepareOne"));
		Assert.Equal(3, Data.getLevelCurrent());
	}

	[Fact]
	public void B7_TheLastLevelOpensTheAIGiantModeAndALossGreysEveryStar()
	{
		AddFighters(300);
		Data.saveLevelCurrent(7);
		Data.saveCharacterPlayer1(6);
		var (game, gen) = Battle<OneLevelGameManager, OneLevelManGenManager>();
		// With player one's character saved as 6, the AI head uses this material instead of the
		// skin seen at level 2.
		Assert.Equal("Material/ColorChange1", PartOf(AI(), "head").GetComponent<SpriteRenderer>().material.name);
		Engine.Run(4.1f);
		Strike(Player(), AI());
		Engine.Run(3f);
		// On level 7, a win still shows failBtns and hides successBtns.
		Assert.False(game.successBtns.activeSelf);
		Assert.True(game.failBtns.activeSelf);
		Assert.Equal(3, Data.getStarNormal()[7]);
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getAIGaintModeStatus());
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getPlayerGaintModeStatus());

		Engine.Reset();
		// Setting videoShowed before the second round is what hides videoWatch in its loss.
		Global.videoShowed = true;
		(game, gen) = Battle<OneLevelGameManager, OneLevelManGenManager>();
		Engine.Run(4.1f);
		Strike(AI(), Player());
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.False(game.resultImg.isOn);
		Assert.True(game.failBtns.activeSelf);
		Assert.False(game.videoWatch.activeSelf);
		Assert.All(new[] { game.star1, game.star2, game.star3 }, s => Assert.Same(game.starFail, s.overrideSprite));
		Assert.Equal(game.starTxtColorFail, game.starTxt1.color);
		Assert.Contains("53 level=7 mode=3", Events);
	}

	[Fact]
	public void B8_GiantModesSpawnFromTheConfigAndWinWhenEveryAIIsDown()
	{
		AddFighters(200);
		OneLevelMode.mode = OneLevelMode.GAINT_MODE_AI;
		Data.saveLevelCurrentAIGaint(7);
		var (game, gen) = Battle<GaintGameManager, GaintManGenManager>();
		ManPlayer player = Player().GetComponent<ManPlayer>();
		Assert.Equal(169f, player.HP);
		Assert.Equal(Vector3.one, player.transform.localScale);
		Assert.Equal(3, Fighters("AI").Count);
		Assert.Equal(new Vector3(5, 5, 0), AI(0).transform.position);
		Assert.Equal(Vector3.one * 2, AI(0).transform.localScale);
		Assert.Equal(200f, HP(AI(0)));
		Assert.Equal(115f, HP(AI(2)));
		Engine.Run(4.1f);

		// An AI weapon touching another AI leaves its HP at 115, so AIs do not hurt each other.
		Contact(PartOf(AI(1), "weaponAttack"), PartOf(AI(2), "head"));
		Assert.Equal(115f, HP(AI(2)));
		Contact(PartOf(Player(), "weaponBody"), PartOf(AI(0), "head"));
		Assert.True(gen.HPSliderAIObj.activeSelf);
		// The body weapon took 5 of 200 HP, so the bar fills 195 / 200 = 0.975 and hides again
		// within 4 s without hits.
		Assert.Equal(195f / 200, gen.HPSliderAI.fillAmount, 3);
		Engine.Run(4f);
		Assert.False(gen.HPSliderAIObj.activeSelf);

		// Held in a local so that both strikes reach the same fighter even if AI(2) stops naming
		// it after the first.
		GameObject third = AI(2);
		Strike(Player(), third);
		Strike(Player(), third, "loose");
		Strike(Player(), AI(1));
		Engine.Run(3f);
		// Two of three AIs down is not yet a win; only the last one opens the result.
		Assert.False(game.resultPanel.activeSelf);
		Strike(Player(), AI(0));
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.True(game.resultImg.isOn);
		Assert.True(game.failBtns.activeSelf);
		Assert.Contains(7, Data.getStarAIGaint().Keys);
		Assert.Contains(8, Data.getUnlockedLevelsAIGaint());
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getPlayerGaintModeStatus());
		Assert.Contains("60 level=7 mode=1", Events);
		PauseResumeAndButtons(game, ("nextLevel", new object[0], "OneLevel_gaint"), ("selectLevel", new object[] { true }, "PrepareOne"));
		// nextLevel moves the AI giant level from 7 to 8.
		Assert.Equal(8, Data.getLevelCurrentAIGaint());
	}

	[Fact]
	public void B8_ThePlayerGiantModeScalesThePlayerAndALossFails()
	{
		AddFighters(200);
		OneLevelMode.mode = OneLevelMode.GAINT_MODE_PLAYER;
		Data.saveLevelCurrentPlayerGaint(1);
		var (game, gen) = Battle<GaintGameManager, GaintManGenManager>();
		Assert.Equal(Vector3.one * 1.5f, Player().transform.localScale);
		Assert.Equal(158f, Player().GetComponent<ManPlayer>().HP_BASE);
		Assert.Equal(Vector3.one * 1.05f, AI(1).transform.localScale);
		Engine.Run(4.1f);
		Strike(Player(), AI(1));
		GameObject player = Player();
		Strike(AI(0), player);
		// A loose part of the fallen player touching an AI head must not change the loss.
		Contact(PartOf(player, "loose"), PartOf(AI(0), "head"));
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.False(game.resultImg.isOn);
		Assert.False(game.successBtns.activeSelf);
		// A loss saves no stars for this mode.
		Assert.Empty(Data.getStarPlayerGaint());
		Assert.Same(game.starFail, game.star3.overrideSprite);
		Assert.Contains("61 level=1 mode=2", Events);
		PauseResumeAndButtons(game, ("replay", new object[] { false }, "OneLevel_gaint"));
	}

	[Fact]
	public void B9_PVPShowsTheResultOfTheFirstDeath()
	{
		AddFighters(200);
		PVPGameManager game = Battle<PVPGameManager, PVPManGenManager>().game;
		Engine.Run(4.1f);
		Strike(Player("Player2"), Player());
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.Contains("57", Events);
		// Player 2 killing player 1 logs 57 and never 56; the reverse round below logs 56.
		Assert.DoesNotContain("56", Events);

		Engine.Reset();
		game = Battle<PVPGameManager, PVPManGenManager>().game;
		Engine.Run(4.1f);
		Strike(Player(), Player("Player2"));
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.Contains("56", Events);
		PauseResumeAndButtons(game, ("replay", new object[] { true }, "PVP"), ("home", new object[0], "Start"), ("back", new object[0], "PrepareTwo"));
		// From the first "43" on, exactly these five events must follow in order across pause,
		// resume and the three buttons, so nothing else may be logged in between.
		Assert.Equal(new[] { "43", "44", "45 fromPause=True", "46", "47" }, Events.Skip(Events.IndexOf("43")));
	}

	[Fact]
	public void B10_OneEndlessSpawnsStrongerAIsUntilThePlayerFallsThenRevives()
	{
		AddFighters(200);
		var (game, gen) = Battle<OneEndlessGameManager, OneEndlessManGenManager>();
		Assert.Equal(10f, HP(AI()));
		Engine.Run(4.1f);
		List<float> spawned = new List<float>();
		for (int kill = 1; kill <= 20; kill++)
		{
			Contact(PartOf(Player(), "weaponAttack"), PartOf(AI(), "head"));
			Park();
			// The kill count updates at once, before any spawn.
			Assert.Equal(kill + "", game.killCountTxt.text);
			Engine.Run(0.8f);
			int alive = Fighters("AI").Count;
			Engine.Run(1.2f);
			// Between 0.8 s and 2 s after each kill one AI appears, two after kills 7 and 20;
			// Last() is the newest, whose HP is recorded.
			Assert.Equal(kill == 7 || kill == 20 ? alive + 2 : alive + 1, Fighters("AI").Count);
			spawned.Add(HP(Fighters("AI").Last()));
		}
		// Spawned HP climbs by 5 from 15 to 40 over six kills, then 50 at kill 7 and 100 at kill
		// 20.
		Assert.Equal(new float[] { 15, 20, 25, 30, 35, 40, 50 }, spawned.Take(7));
		Assert.Equal(100f, spawned.Last());
		Assert.Equal(3, Fighters("AI").Count);

		Strike(AI(), Player());
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.Equal("SCORE:20", game.score.text);
		Assert.Contains("55 killCount=20", Events);
		// updateCoins(99 - coins) leaves exactly 99, which is not enough; one more coin makes 100,
		// and reviving then leaves 0, so revival costs 100.
		Data.updateCoins(99 - Data.getCoins());
		game.resurrection();
		Assert.True(game.resultPanel.activeSelf);
		Data.updateCoins(1);
		game.resurrection();
		Assert.Equal(0, Data.getCoins());
		Assert.False(game.resultPanel.activeSelf);
		Assert.Contains("68", Events);
		GameObject revived = Player();
		// Every AI must target the new player object after revival.
		Assert.All(Fighters("AI"), ai => Assert.Contains(revived, ai.GetComponent<ManAI>().players));
		PauseResumeAndButtons(game, ("replay", new object[] { false }, "OneEndless"), ("home", new object[0], "Start"), ("back", new object[0], "PrepareOne"));
	}

	[Fact]
	public void B11_TwoEndlessEndsOnlyWhenBothPlayersAreDown()
	{
		AddFighters(200);
		var (game, gen) = Battle<TwoEndlessGameManager, TwoEndlessManGenManager>();
		Engine.Run(4.1f);
		Strike(Player(), Player("Player2"));
		// Player 1 striking player 2 leaves 100 HP, so there is no friendly fire.
		Assert.Equal(100f, HP(Player("Player2")));

		Strike(AI(), Player());
		Engine.Run(3f);
		// One fallen player does not end the round.
		Assert.False(game.resultPanel.activeSelf);
		Contact(PartOf(Player("Player2"), "weaponAttack"), PartOf(AI(), "head"));
		Park();
		Engine.Run(2f);
		Assert.Equal("1", game.killCountTxt.text);
		// Once player 1 falls, the AI targets player 2 alone.
		Assert.Equal(new List<GameObject> { Player("Player2") }, AI().GetComponent<ManAI>().players);

		Strike(AI(), Player("Player2"));
		Engine.Run(3f);
		Assert.True(game.resultPanel.activeSelf);
		Assert.Equal("SCORE:1", game.score.text);
		Assert.Contains("58 killCount=1", Events);
		Data.updateCoins(100);
		game.resurrection();
		Assert.False(game.resultPanel.activeSelf);
		// After revival both players count again; Count(p => p) skips destroyed entries.
		Assert.Equal(2, AI().GetComponent<ManAI>().players.Count(p => p));
		Engine.Run(0.1f);
		Contact(PartOf(Player(), "weaponAttack"), PartOf(AI(), "head"));
		Park();
		Engine.Run(2f);
		Assert.Equal("2", game.killCountTxt.text);
		Assert.Equal(new List<GameObject> { Player(), Player("Player2") }, AI().GetComponent<ManAI>().players);
		for (int kill = 3; kill < 20; kill++)
		{
			Contact(PartOf(Player(), "weaponAttack"), PartOf(AI(), "head"));
			Park();
			Engine.Run(2f);
		}
		// Kill 20 brings two AIs while the players and the other AI stand on three of the four
		// spawn spots; the hit's slow motion puts the spawn 1.6 s after it.
		Contact(PartOf(Player(), "weaponAttack"), PartOf(AI(), "head"));
		// 1.58 s stops just short of the 1.6 s spawn, so the fighters are placed on three of the
		// spots before it.
		Engine.Run(1.58f);
		Player().transform.position = Vector3.zero;
		Player("Player2").transform.position = new Vector3(-10, 0, 0);
		AI(0).transform.position = new Vector3(0, -5, 0);
		Engine.Run(1f);
		Assert.Equal("20", game.killCountTxt.text);
		Assert.Equal(3, Fighters("AI").Count);
		PauseResumeAndButtons(game, ("replay", new object[] { true }, "TwoEndless"), ("home", new object[0], "Start"), ("back", new object[0], "PrepareTwo"));
	}
}
