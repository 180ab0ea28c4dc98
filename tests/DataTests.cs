/*
 * Checks how Data keeps saved progress in PlayerPrefs and how OneLevelMode sends each call to the
 * progress, scene and giant config of the current mode. Some asserts read back the raw stored
 * strings as well as the parsed values, so a change to the storage format fails here.
 * OneLevelMode.mode is static and shared, so each test sets it before the calls that depend on it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The rules of saved progress that the jobs rest on: Data and OneLevelMode.</summary>
public class DataTests : GameTest
{
	[Fact]
	public void UnlockedCharactersAlwaysHoldTheDefaultAndNoRepeats()
	{
		// With nothing saved the list already holds character 0. Unlocking 3 a second time adds
		// nothing, and ids are stored joined by dots in unlock order.
		Assert.Equal(new List<int> { 0 }, Data.getUnlockedCharacters());
		Data.unlockCharacter(3);
		Data.unlockCharacter(5);
		Data.unlockCharacter(3);
		Assert.Equal(new List<int> { 0, 3, 5 }, Data.getUnlockedCharacters());
		Assert.Equal("0.3.5", PlayerPrefs.GetString("character_unlocked", null));
	}

	[Fact]
	public void StarsKeepTheBestResultPerLevelInTheirStoredForm()
	{
		// Level 1 is saved as 2, then 3, then 1, and only the best, 3, is kept. The stored form is
		// level:stars pairs joined by dots, here "1:3.2:1".
		Data.saveStarNormal(1, 2);
		Data.saveStarNormal(2, 1);
		Data.saveStarNormal(1, 3);
		Data.saveStarNormal(1, 1);
		Assert.Equal("1:3.2:1", PlayerPrefs.GetString("star_normal", null));
		Assert.Equal(new Dictionary<int, int> { { 1, 3 }, { 2, 1 } }, Data.getStarNormal());
		Assert.Empty(Data.getStarAIGaint());
	}

	[Fact]
	public void EachModeRoutesToItsOwnProgress()
	{
		// Each mode passes its own constant as the level number, so the asserts show where each
		// write went: normal progress reads 3, the AI giant 1 and the player giant 2.
		foreach (int mode in new[] { OneLevelMode.NORMAL, OneLevelMode.GAINT_MODE_AI, OneLevelMode.GAINT_MODE_PLAYER })
		{
			OneLevelMode.mode = mode;
			OneLevelMode.saveLevelCurrent(mode);
			OneLevelMode.unlockLevel(mode);
			OneLevelMode.saveLevelStar(mode, 2);
		}
		Assert.Equal(3, Data.getLevelCurrent());
		Assert.Equal(1, Data.getLevelCurrentAIGaint());
		Assert.Equal(2, Data.getLevelCurrentPlayerGaint());
		Assert.Equal(new List<int> { 0, 3 }, Data.getUnlockedLevels());
		Assert.Equal(new List<int> { 0, 1 }, Data.getUnlockedLevelsAIGaint());
		Assert.Equal(new List<int> { 0, 2 }, Data.getUnlockedLevelsPlayerGaint());
		OneLevelMode.mode = OneLevelMode.GAINT_MODE_AI;
		// getLevelStar reads the star store of whichever mode is set.
		Assert.Equal(new Dictionary<int, int> { { 1, 2 } }, OneLevelMode.getLevelStar());
		Assert.Equal("OneLevel_gaint", OneLevelMode.getSceneName());
		OneLevelMode.mode = OneLevelMode.NORMAL;
		Assert.Equal("OneLevel", OneLevelMode.getSceneName());
	}

	[Fact]
	public void UnlockingPastTheLastLevelChangesTheGiantModes()
	{
		// Level 6 leaves both giant modes closed. Level 8 opens the AI giant mode and moves the
		// player giant mode from disabled to locked.
		OneLevelMode.unlockLevel(6);
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getAIGaintModeStatus());
		Assert.Equal(Data.GAINT_MODE_STATUS_DISABLE, Data.getPlayerGaintModeStatus());

		OneLevelMode.unlockLevel(8);
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getAIGaintModeStatus());
		Assert.Equal(Data.GAINT_MODE_STATUS_LOCK, Data.getPlayerGaintModeStatus());

		// A player giant mode that is already open is not set back to locked by a later unlock of
		// level 8.
		Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_OPEN);
		OneLevelMode.unlockLevel(8);
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getPlayerGaintModeStatus());

		Data.savePlayerGaintModeStatus(Data.GAINT_MODE_STATUS_LOCK);
		// While the AI giant mode is set, unlocking level 8 opens the player giant mode.
		OneLevelMode.mode = OneLevelMode.GAINT_MODE_AI;
		OneLevelMode.unlockLevel(8);
		Assert.Equal(Data.GAINT_MODE_STATUS_OPEN, Data.getPlayerGaintModeStatus());
	}

	[Fact]
	public void GiantConfigsSplitThePlayerFromTheAIsAndEndAfterEightLevels()
	{
		// Level 7 is the last AI giant level with a config. Level 8 returns null configs and an AI
		// count of 0.
		OneLevelMode.mode = OneLevelMode.GAINT_MODE_AI;
		Assert.Equal(169f, OneLevelMode.GaintModeConfig.getPlayerConfig(7).HPBase);
		Assert.Equal(3, OneLevelMode.GaintModeConfig.getAICount(7));
		Assert.Equal(2f, OneLevelMode.GaintModeConfig.getAiConfig(7)[0].bodyScale);
		Assert.Null(OneLevelMode.GaintModeConfig.getAiConfig(8));
		Assert.Null(OneLevelMode.GaintModeConfig.getPlayerConfig(8));
		Assert.Equal(0, OneLevelMode.GaintModeConfig.getAICount(8));

		OneLevelMode.mode = OneLevelMode.GAINT_MODE_PLAYER;
		Assert.Equal(1.5f, OneLevelMode.GaintModeConfig.getPlayerConfig(0).bodyScale);
		Assert.Equal(2, OneLevelMode.GaintModeConfig.getAiConfig(0).Count);
		// StarConfig reads the saved player giant level, so after saving level 2 its HP entry is
		// 65.
		Data.saveLevelCurrentPlayerGaint(2);
		Assert.Equal(65, OneLevelMode.StarConfig.getStarConfig()[OneLevelMode.StarConfig.KEY_HP]);
	}
}
