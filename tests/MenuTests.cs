/*
 * Drives the menu scenes as a player would. Small builders stand up the home screen with its daily
 * reward panel, the character select, level grid entries and the one-player menu, each wired
 * before it wakes. Go clicks and then runs one frame, so a requested load shows up as the active
 * scene name. Progress lives in Data and PlayerPrefs, which the GameTest constructor wipes, so
 * each fact starts with no coins, unlocks or claims. Where a fact returns to a scene, OnScene
 * rebuilds its objects on load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs M1 to M10: the menus and the progress they keep.</summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// DailyReward's tint for the days after the current one; entry colours are compared against
	/// it.
	/// </summary>
	static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

	/// <summary>Clicks, then runs the frame in which the requested scene loads.</summary>
	static string Go(Action click)
	{
		click();
		// A scene load only shows after a frame, and any OnScene builder for that scene runs then.
		Engine.Run(0.02f);
		return ActiveScene;
	}

	static StartController Home()
	{
		Obj("Canvas");
		// Built inactive and passed in through wire, so StartController finds the panel and its
		// five day entries (Image, Text, Text1) when it wakes.
		GameObject reward = Obj("reward", null, false);
		DailyReward daily = reward.AddComponent<DailyReward>();
		daily.color = Grey;
		for (int i = 0; i < 5; i++)
		{
			GameObject day = Entry("day" + i, "Image", "Text", "Text1");
			day.transform.SetParent(reward.transform, false);
			daily.daily.Add(day);
		}
		return Build<StartController>(c => c.reward = reward);
	}

	static CharacterSelectManager CharacterSelect()
	{
		// Add gave unlockBtn a bare GameObject; the Text child holds the price label M6 reads.
		return Build<CharacterSelectManager>(c => Ui<Text>("Text", c.unlockBtn));
	}

	static GameObject LevelEntry(int index)
	{
		// btn and unlock get an Image and a Button from Entry, lock only an Image; lock starts
		// hidden so the controller's choice is what shows.
		GameObject entry = Entry("level" + index, "btn", "lock", "unlock");
		Level level = entry.AddComponent<Level>();
		level.btn = entry.transform.Find("btn").GetComponent<Image>();
		level.lockImg = entry.transform.Find("lock").GetComponent<Image>();
		level.lockImg.gameObject.SetActive(false);
		level.lockSp = new Sprite { name = "lockSp" };
		GameObject stars = Obj("stars", entry);
		PropertyValue value = stars.AddComponent<PropertyValue>();
		// Filled and empty stars are told apart by sprite name.
		value.valueSp = new Sprite { name = "star" };
		value.bgSp = new Sprite { name = "grey" };
		for (int k = 0; k < 3; k++) value.values.Add(Ui<Image>("star" + k, stars));
		level.starObj = stars;
		return entry;
	}

	static PrepareOneController PrepareOne()
	{
		return Build<PrepareOneController>(c =>
		{
			// Both panels start hidden so selectLevel and selectMode are what open them.
			c.modeSelect.SetActive(false);
			c.levelObj.SetActive(false);
			c.modeAIGaint = Entry("modeAIGaint", "lock", "image");
			c.modePlayerGaint = Entry("modePlayerGaint", "lock", "image");
			// Gives M7 a material to see cleared once the AI giant is bought.
			c.modeAIGaint.transform.Find("image").GetComponent<Image>().material = new Material();
			for (int i = 0; i < 8; i++) c.levels.Add(LevelEntry(i));
		});
	}

	static bool Locked(GameObject mode) { return mode.transform.Find("lock").gameObject.activeSelf; }

	static bool Interactable(GameObject mode) { return mode.transform.Find("image").GetComponent<Button>().interactable; }

	[Fact]
	public void M1_WelcomeLoadsTheHomeSceneAfterThreeSeconds()
	{
		Build<Welcome>();
		// At 2.9 s nothing is loaded yet; by 3.1 s Welcome has loaded Start.
		Engine.Run(2.9f);
		Assert.Equal(string.Empty, ActiveScene);
		Engine.Run(0.2f);
		Assert.Equal("Start", ActiveScene);
	}

	[Fact]
	public void M2_HomeStartsChannelMusicPurchasesAndTheDueReward()
	{
		// home is 1, so reloading Start further down shows one interstitial.
		Web.Serve("http://ads-config.example/api/adcontrol.json", "{\"home\":1}");
		StartController home = Home();
		Assert.Equal("YOUR_UMENG_ANDROID_APP_KEY", Umeng.Analytics.appKey);
		Assert.Equal("official", Umeng.Analytics.channelId);
		Assert.Contains("currentActivity.initIAP(YOUR_GOOGLE_PLAY_LICENSE_KEY_2, IAPManager)", AndroidJavaObject.calls);
		Assert.True(Music.isPlaying);
		Assert.Same(Clip("bg_normal"), Music.clip);
		// No claim stored yet, so the panel is open; day 0 is white and day 1 takes the grey tint.
		Assert.True(home.reward.activeSelf);
		DailyReward daily = home.reward.GetComponent<DailyReward>();
		Assert.Equal(Color.white, daily.daily[0].transform.Find("Text").GetComponent<Text>().color);
		Assert.Equal(Grey, daily.daily[1].transform.Find("Text1").GetComponent<Text>().color);

		Engine.Run(0.1f);
		Assert.Contains("http://api.melneza.com/ads/data/adconfig.json", Web.requests);
		Assert.Contains("http://api.melneza.com/ads/data/crossads.json", Web.requests);
		int shown = admob.Admob.Instance().shownInterstitials;
		// Rebuilds the home on load so the reload has a StartController to show the interstitial.
		OnScene("Start", () => Home());
		Assert.Equal("Start", Go(() => UnityEngine.SceneManagement.SceneManager.LoadScene("Start")));
		Assert.Equal(shown + 1, admob.Admob.Instance().shownInterstitials);
	}

	[Fact]
	public void M3_EachClaimPaysByCountOncePerDayUpToFive()
	{
		// Running totals, so the single payouts are 100, 200, 500, 1000 and 1200.
		int[] totals = { 100, 300, 800, 1800, 3000 };
		// Matches the stored form: year, month and day joined by dashes with no zero padding.
		string today = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
		for (int claim = 0; claim < 5; claim++)
		{
			StartController home = Home();
			Assert.True(home.reward.activeSelf);
			home.collectReward();
			Assert.Equal(today, PlayerPrefs.GetString("collect_date", null));
			Assert.Equal(totals[claim], Data.getCoins());
			Assert.False(home.reward.activeSelf);
			Assert.Contains("67 dayCount=" + (claim + 1), Events);
			// A second home on the same day keeps the panel shut; backdating collect_date then
			// makes the next home see a new day.
			Engine.Reset();
			Assert.False(Home().reward.activeSelf);
			Engine.Reset();
			PlayerPrefs.SetString("collect_date", "2000-1-1");
		}
		// The coin clip played once per claim, and after the fifth the panel stays shut even on a
		// new day.
		Assert.Equal(5, Sounds.FindAll(s => s == Clip("coin")).Count);
		Assert.False(Home().reward.activeSelf);
	}

	[Fact]
	public void M3_DailyRewardTintsTheDaysAfterTheCurrentOne()
	{
		// Two claims and an old date make index 2 current and white; later days are grey.
		PlayerPrefs.SetInt("collect_count", 2);
		PlayerPrefs.SetString("collect_date", "2000-1-1");
		DailyReward daily = Home().reward.GetComponent<DailyReward>();
		Assert.Equal(Color.white, daily.daily[2].transform.Find("Image").GetComponent<Image>().color);
		Assert.Equal(Grey, daily.daily[3].transform.Find("Image").GetComponent<Image>().color);
		Assert.Equal(Grey, daily.daily[4].transform.Find("Text").GetComponent<Text>().color);
	}

	[Fact]
	public void M4_HomeButtonsLoadTheirScenesAndTheStorePage()
	{
		Assert.Equal("PrepareOne", Go(() => Home().onePlayer()));
		Assert.Equal("PrepareTwo", Go(() => Home().twoPlayer()));
		Assert.Equal("Options", Go(() => Home().options()));
		Assert.Equal(new List<string> { "1", "2", "3" }, Events);
		StartController home = Home();
		home.closeUpdate();
		Assert.False(home.upgrade.activeSelf);
		// On Android the store page comes from Application.identifier; on iPhone nothing more
		// opens, leaving one URL.
		home.gpUpdate();
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.game", Application.openedURLs[0]);
		Application.platform = RuntimePlatform.IPhonePlayer;
		home.gpUpdate();
		Assert.Single(Application.openedURLs);
	}

	[Fact]
	public void M5_OptionsShowSaveAndApplyEachSetting()
	{
		Data.saveControllLeft(false);
		OptionsController options = Build<OptionsController>();
		Engine.Run(0.02f);
		// After one frame each toggle mirrors the stored settings.
		Assert.True(options.music.isOn);
		Assert.True(options.sound.isOn);
		Assert.False(options.controllerLeft.isOn);

		// Music is started by hand so the toggle has something to stop.
		Music.Play();
		Click(options.music);
		Assert.False(Data.getMusicOn());
		Assert.False(Music.isPlaying);
		Click(options.music);
		Assert.True(Music.isPlaying);

		Click(options.controllerLeft);
		Assert.True(Data.getControllLeft());

		Click(options.sound);
		Assert.False(Data.getSoundOn());
		Assert.Equal(new List<string> { "9 on=False", "9 on=True", "11 on=True", "10 on=False" }, Events);
		// Sound is now off, so going back adds no one-shot.
		int clicks = Sounds.Count;
		Assert.Equal("Start", Go(options.back));
		Assert.Equal(clicks, Sounds.Count);
	}

	[Fact]
	public void M6_CharacterSelectBrowsesUnlocksAndSelectsForEitherPlayer()
	{
		Data.saveCharacterPlayer1(1);
		Data.saveCharacterSelectPath("PrepareOne");
		CharacterSelectManager select = CharacterSelect();
		Engine.Run(0.02f);
		// Character 1 is locked, so the unlock button shows its price and select is hidden.
		Assert.Equal("Bastian", select.manName.text);
		Assert.Equal("Image/Mans/France/image", select.man.overrideSprite.name);
		Assert.Equal("Image/Mans/France/country", select.country.overrideSprite.name);
		Assert.Equal(6.18f / 9, select.attackValue.fillAmount, 4);
		Assert.True(select.unlockBtn.activeSelf);
		Assert.False(select.selectBtn.activeSelf);
		Assert.Equal("UNLOCK\n200 COINS", select.unlockBtn.transform.Find("Text").GetComponent<Text>().text);

		// Left reaches the unlocked Declan, then Cornelia; right returns and the last left leaves
		// Cornelia, id 6 by the asserts below, on screen.
		select.leftCharacter();
		Assert.Equal("Declan", select.manName.text);
		Assert.True(select.selectBtn.activeSelf);
		select.leftCharacter();
		Assert.Equal("Cornelia", select.manName.text);
		select.rightCharacter();
		Assert.Equal("Declan", select.manName.text);
		select.leftCharacter();

		// With no coins the unlock fails; with 2500 it costs 2000, leaves 500 and swaps the unlock
		// button for select.
		select.unlockCharacter();
		Assert.True(select.unlockBtn.activeSelf);
		Assert.DoesNotContain(6, Data.getUnlockedCharacters());
		Data.updateCoins(2500);
		select.unlockCharacter();
		Assert.Equal(500, Data.getCoins());
		Assert.Equal("500", select.coins.text);
		Assert.Contains(6, Data.getUnlockedCharacters());
		Assert.True(select.selectBtn.activeSelf);
		Assert.Contains("27 manId=6", Events);

		Assert.Equal("PrepareOne", Go(select.select));
		Assert.Equal(6, Data.getCharacterPlayer1());

		// Now choosing for player two: the page opens on player two's Declan and right moves to
		// character 1.
		Data.saveCharacterSelectOne(false);
		Data.saveCharacterSelectPath("PrepareTwo");
		select = CharacterSelect();
		Engine.Run(0.02f);
		Assert.Equal("Declan", select.manName.text);
		select.rightCharacter();
		// Unlocking all shows select at once; picking stores player two's choice and leaves player
		// one at 6.
		EventService.Instance.GetEvent<MessageImp.UNLOCK_ALL_CHARACTER>().Publish();
		Assert.True(select.selectBtn.activeSelf);
		Assert.False(select.unlockBtn.activeSelf);
		Assert.Equal("PrepareTwo", Go(select.select));
		Assert.Equal(1, Data.getCharacterPlayer2());
		Assert.Equal(6, Data.getCharacterPlayer1());

		select = CharacterSelect();
		Assert.Equal("PrepareTwo", Go(select.back));
	}

	[Fact]
	public void M7_GiantModesAreBoughtWithCoinsInTurn()
	{
		PrepareOneController menu = PrepareOne();
		// The AI giant is locked; the player giant shows no lock but cannot be pressed until the
		// AI giant is bought.
		menu.selectLevel();
		Assert.True(menu.modeSelect.activeSelf);
		Assert.True(Locked(menu.modeAIGaint));
		Assert.False(Locked(menu.modePlayerGaint));
		Assert.False(Interactable(menu.modePlayerGaint));

		// Without coins neither mode opens and the grid stays hidden.
		menu.selectMode(1);
		menu.selectMode(2);
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getAIGaintModeStatus());
		Assert.False(menu.levelObj.activeSelf);

		Data.updateCoins(1000);
		// 1000 coins buy the AI giant exactly, clearing its lock and material and making the
		// player giant the next locked, pressable purchase.
		menu.selectMode(1);
		Assert.Equal(0, Data.getCoins());
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getAIGaintModeStatus());
		Assert.False(Locked(menu.modeAIGaint));
		Assert.Null(menu.modeAIGaint.transform.Find("image").GetComponent<Image>().material);
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getPlayerGaintModeStatus());
		Assert.True(Locked(menu.modePlayerGaint));
		Assert.True(Interactable(menu.modePlayerGaint));
		Assert.False(menu.levelObj.activeSelf);

		// 1999 coins fall short; one more makes 2000 and the player giant opens, and a further
		// selectMode(2) opens the grid titled GAINT.
		Data.updateCoins(1999);
		menu.selectMode(2);
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getPlayerGaintModeStatus());
		Data.updateCoins(1);
		menu.selectMode(2);
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getPlayerGaintModeStatus());
		Assert.False(Locked(menu.modePlayerGaint));
		menu.selectMode(2);
		Assert.Equal("GAINT", menu.levelTitle.text);
		Assert.True(menu.levelObj.activeSelf);
	}

	[Fact]
	public void M7_LevelGridPlaysLevelsAndComesBackAfterOne()
	{
		// Level 0 holds two stars and level 1 is unlocked, so level 2 is the first locked one.
		Data.saveCharacterPlayer1(5);
		Data.saveStarNormal(0, 2);
		Data.unlockLevel(1);
		PrepareOneController menu = null;
		// Reassigns menu on each load, so asserts after a return read the rebuilt controller.
		OnScene("PrepareOne", () => menu = PrepareOne());
		menu = PrepareOne();
		Assert.Equal("Hazaki", menu.name.text);
		Assert.Equal("Image/Mans/Japan/image", menu.man.overrideSprite.name);

		menu.selectMode(3);
		Assert.Equal("CLASSIC", menu.levelTitle.text);
		Assert.True(menu.levelObj.activeSelf);
		Assert.False(menu.modeSelect.activeSelf);
		List<Image> stars = menu.levels[0].GetComponent<Level>().starObj.GetComponent<PropertyValue>().values;
		Assert.Equal(new[] { "star", "star", "grey" }, stars.ConvertAll(s => s.overrideSprite.name));
		Level locked = menu.levels[2].GetComponent<Level>();
		Assert.True(locked.lockImg.gameObject.activeSelf);
		Assert.False(locked.starObj.activeSelf);
		Assert.Equal("lockSp", locked.btn.overrideSprite.name);

		// A locked level does nothing; level 1 stores index 1 and logs it one-based as level=2.
		menu.levels[2].transform.Find("btn").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(0, Data.getLevelCurrent());
		Assert.Equal("OneLevel", Go(() => menu.levels[1].transform.Find("btn").GetComponent<Button>().onClick.Invoke()));
		Assert.Equal(1, Data.getLevelCurrent());
		Assert.Contains("29 level=2", Events);

		// Coming back from a level reopens the grid without a mode choice.
		Assert.Equal("PrepareOne", Go(() => UnityEngine.SceneManagement.SceneManager.LoadScene("PrepareOne")));
		Assert.True(menu.levelObj.activeSelf);

		Data.saveAIGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
		// Giant progress is kept apart: level 1 is locked under PATH OF WARRIOR, yet CLASSIC shows
		// it open with stars and no lock sprite.
		menu.selectMode(1);
		Assert.Equal("PATH OF WARRIOR", menu.levelTitle.text);
		Level second = menu.levels[1].GetComponent<Level>();
		Assert.True(second.lockImg.gameObject.activeSelf);
		menu.dismissLevelSelect();
		menu.selectMode(3);
		Assert.False(second.lockImg.gameObject.activeSelf);
		Assert.True(second.starObj.activeSelf);
		Assert.Null(second.btn.overrideSprite);
		Level third = menu.levels[2].GetComponent<Level>();
		Assert.True(third.lockImg.gameObject.activeSelf);
		Assert.Equal("lockSp", third.btn.overrideSprite.name);
		menu.selectMode(1);
		Assert.Equal("OneLevel_gaint", Go(() => menu.levels[0].transform.Find("btn").GetComponent<Button>().onClick.Invoke()));
		// continueGame returns to the giant scene and sets GAINT_MODE_AI even after the mode was
		// reset to NORMAL.
		OneLevelMode.mode = OneLevelMode.NORMAL;
		Assert.Equal("OneLevel_gaint", Go(() => PrepareOne().continueGame()));
		Assert.Equal(OneLevelMode.GAINT_MODE_AI, OneLevelMode.mode);

		Assert.Equal("OneEndless", Go(() => PrepareOne().endlessGame()));
		// Records PrepareOne as the way back and player one as the chooser; returning shows the
		// menu with its grid closed.
		Assert.Equal("CharacterSelect", Go(() => PrepareOne().changeCharacter()));
		Assert.Equal("PrepareOne", Data.getCharacterSelectPath());
		Assert.True(Data.getCharacterSelectOne());
		Assert.Equal("PrepareOne", Go(() => CharacterSelect().back()));
		Assert.False(menu.levelObj.activeSelf);
		Assert.Equal("Start", Go(menu.back));
	}

	[Fact]
	public void M8_LevelSelectOpensUnlockedLevelsOnly()
	{
		// Only level 1 is unlocked, so it shows the unlock button and level 2 the lock.
		Data.unlockLevel(1);
		LevelSelectController select = Build<LevelSelectController>(c => { for (int i = 0; i < 8; i++) c.levels.Add(LevelEntry(i)); });
		Assert.Equal("Declan", select.name.text);
		Assert.True(select.levels[1].transform.Find("unlock").gameObject.activeSelf);
		Assert.False(select.levels[1].transform.Find("lock").gameObject.activeSelf);
		Assert.False(select.levels[2].transform.Find("unlock").gameObject.activeSelf);
		Assert.True(select.levels[2].transform.Find("lock").gameObject.activeSelf);
		Assert.Equal("OneLevel", Go(() => select.levels[1].transform.Find("unlock").GetComponent<Button>().onClick.Invoke()));
		Assert.Equal(1, Data.getLevelCurrent());

		// From here the recorded return path is LevelSelect.
		Assert.Equal("CharacterSelect", Go(Build<LevelSelectController>().changeCharacter));
		Assert.Equal("LevelSelect", Data.getCharacterSelectPath());
		Assert.Equal("PrepareOne", Go(Build<LevelSelectController>().back));
	}

	[Fact]
	public void M9_TwoPlayerMenuShowsBothHeadsAndChangesEitherCharacter()
	{
		// Player one keeps the default and player two is 7; the page opened for player two shows
		// that character.
		Data.saveCharacterPlayer2(7);
		PrepareTwoController menu = Build<PrepareTwoController>();
		Assert.Equal("Image/Mans/US/head", menu.man1.overrideSprite.name);
		Assert.Equal("Image/Mans/China/head", menu.man2.overrideSprite.name);
		Assert.Equal("PVP", Go(menu.pvp));
		Assert.Equal("TwoEndless", Go(Build<PrepareTwoController>().twoEndless));
		Assert.Equal("CharacterSelect", Go(Build<PrepareTwoController>().changeCharacter1));
		Assert.True(Data.getCharacterSelectOne());
		Assert.Equal("CharacterSelect", Go(Build<PrepareTwoController>().changeCharacter2));
		Assert.False(Data.getCharacterSelectOne());
		CharacterSelectManager select = CharacterSelect();
		Engine.Run(0.02f);
		Assert.Equal("ShengLong", select.manName.text);
		Assert.Equal("PrepareTwo", Go(select.back));
		Assert.Equal("Start", Go(Build<PrepareTwoController>().back));
		// One event per button, in click order.
		Assert.Equal(new List<string> { "20", "21", "17", "18", "22", "19" }, Events);
	}

	[Fact]
	public void M10_TestSceneButtonsLoadTheBattles()
	{
		Assert.Equal("OneLevel", Go(Build<Test>().oneLevel));
		Assert.Equal("OneEndless", Go(Build<Test>().oneEndless));
		Assert.Equal("PVP", Go(Build<Test>().pvp));
		Assert.Equal("TwoEndless", Go(Build<Test>().twoEndless));
	}
}
