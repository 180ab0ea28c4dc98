/*
 * Runs whole fights on the engine GameTest drives, then checks hits, deaths, controls, the AI, the
 * countdown, the clock, the camera, sound and small widgets through what the scene shows
 * afterwards. Most tests begin with Duel, which builds a PVP battle, runs past the countdown and
 * clears the recorded sounds. Hits are made by Contact or Strike between named parts. Results are
 * read from HP, coins, sounds and spawned objects, so the order of contacts within a test sets the
 * expected numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs B1 to B6, B12 and B13: hits, deaths, control, the AI, the clock, camera and sound.</summary>
public class FightTests : GameTest
{
	/// <summary>
	/// The fighters Duel picks, one from each side, and the PVP gen whose HP slider and combo tip
	/// the asserts read.
	/// </summary>
	GameObject p1, p2;
	PVPManGenManager gen;

	void Duel()
	{
		AddFighters();
		gen = Battle<PVPGameManager, PVPManGenManager>().gen;
		// 4.1 seconds passes the countdown: B5 shows GO about 3 seconds after it starts and the
		// finish event one second later.
		Engine.Run(4.1f);
		p1 = Fighters("Player1")[0];
		p2 = Fighters("Player2")[0];
		// Clearing here means the sound asserts count only what the test itself triggers.
		Sounds.Clear();
	}

	static Man ManOf(GameObject fighter) { return fighter.GetComponent<ManPlayer>(); }

	/// <summary>
	/// The sign of this horizontal velocity shows which way a hit pushed the part.
	/// </summary>
	static float Speed(GameObject fighter, string part) { return fighter.transform.Find(part).GetComponent<Rigidbody2D>().velocity.x; }

	[Fact]
	public void B1_AHitPushesSoundsFlashesDamagesAndPays()
	{
		Duel();
		// Together these rates scale the first weapon hit to 15, taking HP from 100 to 85, so the
		// slider reads 85 of 100, which is 0.85.
		PartOf(p2, "head").damageRate = 1.5f;
		ManOf(p2).damageRate = 0.5f;
		Material skin = PartOf(p2, "head").GetComponent<SpriteRenderer>().material;
		Contact(PartOf(p1, "weaponAttack"), PartOf(p2, "head"));
		Assert.True(Speed(p1, "weaponAttack") < 0 && Speed(p2, "head") > 0);
		Assert.Equal(new List<AudioClip> { Clip("weaponAttack") }, Sounds);
		Assert.Equal("Material/ColorRed", PartOf(p2, "head").GetComponent<SpriteRenderer>().material.name);
		Assert.Equal(85, ManOf(p2).HP);
		Assert.Equal(0.85f, gen.HPSlider2.fillAmount);
		Assert.Equal(0.4f, Time.timeScale);
		Assert.Equal(2, Data.getCoins());
		Assert.NotNull(GameObject.Find("headKick(Clone)"));
		Assert.NotNull(GameObject.Find("Prefabs/blood(Clone)"));

		// The same weapon on the same head again takes no HP. A different part, weaponBody, still
		// lands: HP goes from 85 to 81.25, the combo reaches 2 and coins go from 2 to 4.
		Contact(PartOf(p1, "weaponAttack"), PartOf(p2, "head"));
		Assert.Equal(85, ManOf(p2).HP);
		Contact(PartOf(p1, "weaponBody"), PartOf(p2, "head"));
		Assert.Equal("2 COMBO", gen.comboTip1.text);
		Assert.True(gen.comboTip1.gameObject.activeSelf);
		Assert.Equal(4, Data.getCoins());
		Assert.Equal(81.25f, ManOf(p2).HP);
		// A body strike makes it a 3 combo and adds 3 plus 1 coins, for a total of 8.
		Strike(p1, p2, "body");
		Assert.Equal("3 COMBO", gen.comboTip1.text);
		Assert.Equal(4 + 3 + 1, Data.getCoins());
		Assert.NotNull(GameObject.Find("bodyKick(Clone)"));

		// After 3 seconds the 0.4 slow motion, the red tint, the combo tip and the hit effects are
		// all gone, and the head has its own material back.
		Engine.Run(3f);
		Assert.Equal(1, Time.timeScale);
		Assert.Same(skin, PartOf(p2, "head").GetComponent<SpriteRenderer>().material);
		Assert.False(gen.comboTip1.gameObject.activeSelf);
		Assert.Null(GameObject.Find("headKick(Clone)"));
		Assert.Null(GameObject.Find("Prefabs/blood(Clone)"));

		float hp = ManOf(p2).HP;
		// Body on body spawns blood_no but costs no HP.
		Contact(PartOf(p1, "body"), PartOf(p2, "body"));
		Assert.NotNull(GameObject.Find("Prefabs/blood_no(Clone)"));
		Assert.Equal(hp, ManOf(p2).HP);

		// With Player2 in the attacker's attackAvoid list, a strike does nothing: no HP loss and
		// no sound.
		ManOf(p1).attackAvoid.Add("Player2");
		int sounds = Sounds.Count;
		Strike(p1, p2);
		Assert.Equal(hp, ManOf(p2).HP);
		Assert.Equal(sounds, Sounds.Count);
	}

	[Fact]
	public void B1_TheCollisionSoundDependsOnTheTagPairInEitherOrder()
	{
		Duel();
		// The hit part comes first here and the weapon second, yet weaponAttack still plays, so
		// the clip depends on the tag pair and not on the order.
		Contact(PartOf(p2, "head"), PartOf(p1, "weaponAttack"));
		Contact(PartOf(p1, "weaponBody"), PartOf(p2, "weaponAttack"));
		Contact(PartOf(p1, "bodyAttack"), PartOf(p2, "body"));
		Assert.Equal(new List<AudioClip> { Clip("weaponAttack"), Clip("weaponCollision"), Clip("bodyAttack") }, Sounds);
		Assert.Equal(2, AttackCoin.getCoinsByTag("head"));
		Assert.Equal(1, AttackCoin.getCoinsByTag("bodyAttack"));
		Assert.Equal(0, AttackCoin.getCoinsByTag("weaponBody"));
	}

	[Fact]
	public void B2_DeathPublishesFallsApartAndIsDestroyed()
	{
		Duel();
		List<Man> dead = new List<Man>();
		System.Action<Man> died = m => dead.Add(m);
		EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(died);
		// At 10 HP the first strike kills. The second strike must not announce the death again, so
		// the listener holds p2 exactly once.
		ManOf(p2).HP = 10;
		Strike(p1, p2);
		Strike(p1, p2, "loose");
		EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(died);
		Assert.Equal(new List<Man> { ManOf(p2) }, dead);
		Assert.False(PartOf(p2, "head").GetComponent<HingeJoint2D>().enabled);
		Assert.False(PartOf(p2, "body").GetComponent<FixedJoint2D>().enabled);
		Assert.False(PartOf(p2, "head").active);
		// The body stays for 2.5 seconds and is gone by 3.5. Unity's bool conversion turns false
		// once an object is destroyed.
		Engine.Run(2.5f);
		Assert.True(p2);
		Engine.Run(1f);
		Assert.False(p2);
	}

	[Fact]
	public void B3_TheJoystickDrivesBodyAndNearestWeaponUntilReleased()
	{
		Duel();
		// The stick is wired while inactive, so the component runs with its knob and size already
		// set.
		GameObject stick = Obj("Joystick", null, false);
		ScrollCircle circle = stick.AddComponent<ScrollCircle>();
		((RectTransform)stick.transform).sizeDelta = new Vector2(100, 100);
		circle.content = (RectTransform)Ui<Image>("knob", stick).transform;
		stick.SetActive(true);
		Engine.Run(0.02f);
		// An upward drag of 80 on a 100 by 100 stick stops the knob at 50, half the size.
		circle.OnDrag(new PointerEventData { delta = new Vector2(0, 80) });
		Assert.Equal(new Vector2(0, 50), circle.content.anchoredPosition);

		// The head is added as a weapon of p1. After the drag it moves up at 12 while weaponAttack
		// gets no push.
		ManOf(p1).GetComponent<ManPlayer>().weapons.Add(new WeaponProp { weapon = PartOf(p1, "head").GetComponent<Rigidbody2D>(), anchor = PartOf(p1, "head").transform });
		gen.drag1(circle.content);
		Engine.Run(1f);
		Assert.Equal(13f, p1.GetComponent<Rigidbody2D>().velocity.y, 3);
		Assert.Equal(12f, PartOf(p1, "head").GetComponent<Rigidbody2D>().velocity.y, 3);
		Assert.Equal(0f, PartOf(p1, "weaponAttack").GetComponent<Rigidbody2D>().velocity.y, 3);
		// After the drag ends, the body's upward velocity still reads 13 half a second later.
		gen.dragEnd1();
		Engine.Run(0.5f);
		Assert.Equal(13f, p1.GetComponent<Rigidbody2D>().velocity.y, 3);
	}

	[Fact]
	public void B4_TheAIChoosesFromItsHPCirclesWhenStalledAndRetargets()
	{
		AddFighters();
		TwoEndlessManGenManager two = Battle<TwoEndlessGameManager, TwoEndlessManGenManager>().gen;
		Engine.Run(4.1f);
		ManAI ai = Fighters("AI")[0].GetComponent<ManAI>();
		// checkAction and action are private, so reflection runs the choice step directly, 40
		// times for each HP value.
		var check = typeof(ManAI).GetMethod("checkAction", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		List<string> Choices(float hp)
		{
			ai.HP = hp;
			List<string> choices = new List<string>();
			for (int i = 0; i < 40; i++)
			{
				check.Invoke(ai, null);
				choices.Add(Field(ai, "action").ToString());
			}
			return choices;
		}
		// At full HP at least 35 of 40 choices attack, and both kinds of attack appear. At HP 1 at
		// least 20 defend, yet never three in a row.
		List<string> strong = Choices(100);
		Assert.True(strong.FindAll(a => a.StartsWith("ATTACK")).Count >= 35);
		Assert.Contains("ATTACK_WEAPON", strong);
		Assert.Contains("ATTACK_BODY", strong);
		List<string> weak = Choices(1);
		Assert.True(weak.FindAll(a => a.StartsWith("DEFEND")).Count >= 20);
		// Only the part before the underscore is compared, so all DEFEND variants count as the
		// same action in the run check.
		Assert.DoesNotContain("DEFEND,DEFEND,DEFEND", string.Join(",", weak.ConvertAll(a => a.Split('_')[0])));
		var action = typeof(ManAI).GetField("action", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		// A body attack with zero velocity counts as stalled. After 0.6 seconds the AI circles,
		// and taking damage ends the circling.
		action.SetValue(ai, System.Enum.Parse(action.FieldType, "ATTACK_BODY"));
		ai.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Engine.Run(0.6f);
		Assert.Equal("CIRCLE", Field(ai, "action").ToString());
		ai.onDamage(ManOf(Fighters("Player1")[0]), 1);
		Assert.NotEqual("CIRCLE", Field(ai, "action").ToString());

		GameObject first = Fighters("Player1")[0];
		// Once DIE_MAN names the first player, only the Player2 fighter stays in the AI's targets.
		EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Publish(ManOf(first));
		Assert.Equal(new List<GameObject> { Fighters("Player2")[0] }, ai.players);
	}

	[Fact]
	public void B5_TheCountdownFreezesTheGameThenTheClockCountsGameSeconds()
	{
		bool finished = false;
		System.Action done = () => finished = true;
		EventService.Instance.GetEvent<MessageImp.COUNT_DOWN_FINISH>().Subscribe(done);
		// While isAdmobShowing is set the countdown waits: after 2 seconds time is still frozen,
		// no number is shown and no sound has played.
		Ads.isAdmobShowing = true;
		BattleCamera();
		Text count = GameObject.Find("CountDown").GetComponent<Text>();
		TimeCount clock = Clock();
		Engine.Run(2f);
		Assert.Equal(0, Time.timeScale);
		Assert.Null(count.text);
		Assert.Empty(Sounds);
		Ads.isAdmobShowing = false;
		// Once ads close, the count starts at 3 with one sound and drops each second to GO. A
		// second after GO it publishes COUNT_DOWN_FINISH, restores time scale 1 and removes
		// CountDown.
		Engine.Run(0.02f);
		Assert.Equal("3", count.text);
		Assert.Equal(new List<AudioClip> { Clip("countdown") }, Sounds);
		Engine.Run(1f);
		Assert.Equal("2", count.text);
		Engine.Run(2f);
		Assert.Equal("GO", count.text);
		Assert.False(finished);
		Assert.Equal("0", clock.GetComponent<Text>().text);
		Engine.Run(1f);
		EventService.Instance.GetEvent<MessageImp.COUNT_DOWN_FINISH>().Unsubscribe(done);
		Assert.True(finished);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("CountDown"));

		// The clock counts seconds of play and stops counting after GAME_FINISH.
		Engine.Run(3f);
		Assert.Equal(3, clock.getTimeCount());
		Assert.Equal("3", clock.GetComponent<Text>().text);
		EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();
		Engine.Run(2f);
		Assert.Equal(3, clock.getTimeCount());
	}

	[Fact]
	public void B6_TheCameraWandersThenHoldsThePlayersWithinItsBounds()
	{
		AddFighters();
		Battle<PVPGameManager, PVPManGenManager>();
		Camera camera = Camera.main;
		// In its first 2 seconds the camera drifts off the origin but stays within 3 units, at
		// depth -10.
		Engine.Run(2f);
		Assert.NotEqual(Vector3.zero, new Vector3(camera.transform.position.x, camera.transform.position.y, 0));
		Assert.True(new Vector2(camera.transform.position.x, camera.transform.position.y).magnitude < 3);
		Assert.Equal(-10, camera.transform.position.z);
		Engine.Run(2.1f);
		Engine.Run(4f);
		// 7 * 5.4 / 9.6 * 2.5 is about 9.84.
		Assert.Equal(7 * 5.4f / 9.6f * 2.5f, camera.orthographicSize, 1);

		// The midpoint, (-35, 10), lies outside the bounds, so the camera is clamped to (-13, 7).
		Fighters("Player1")[0].transform.position = new Vector3(-40, 0, 0);
		Fighters("Player2")[0].transform.position = new Vector3(-30, 20, 0);
		Engine.Run(4f);
		Assert.Equal(new Vector3(-13, 7, -10), camera.transform.position);
		Assert.Equal(12, camera.orthographicSize, 2);

		// After GAME_FINISH the camera holds still. GAME_RELIVE resumes following, but not while
		// an ad shows. It then clamps to (13, -7), so the bounds are ±13 by ±7.
		EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();
		Fighters("Player1")[0].transform.position = new Vector3(20, -40, 0);
		Fighters("Player2")[0].transform.position = new Vector3(20, -40, 0);
		Engine.Run(1f);
		Assert.Equal(new Vector3(-13, 7, -10), camera.transform.position);
		EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Publish();
		Ads.isAdmobShowing = true;
		Engine.Run(1f);
		Assert.Equal(new Vector3(-13, 7, -10), camera.transform.position);
		Ads.isAdmobShowing = false;
		Engine.Run(4f);
		Assert.Equal(new Vector3(13, -7, -10), camera.transform.position);
	}

	[Fact]
	public void B6_FollowTargetEasesAndTheScreenSizesFit()
	{
		FollowTarget follow = Build<FollowTarget>(f => { f.target = Obj("target"); f.target.transform.position = new Vector3(10, -10, 0); });
		Engine.Run(0.02f);
		// In one 0.02 second step the follower covers a tenth of the way from the origin to (10,
		// -10).
		Assert.Equal(new Vector3(1, -1, 0), follow.transform.position);

		// Fit builds a fresh CameraSizeControl for the given screen and returns the orthographic
		// size it chooses after one step.
		float Fit(int width, int height, bool portrait)
		{
			Screen.width = width;
			Screen.height = height;
			CameraSizeControl control = Build<CameraSizeControl>(c => { c.portrait = portrait; c.gameObject.AddComponent<Camera>(); });
			Engine.Run(0.02f);
			return control.GetComponent<Camera>().orthographicSize;
		}
		Assert.Equal(12, Fit(1080, 2400, true), 3);
		Assert.Equal(5, Fit(1080, 1600, true));
		Assert.Equal(5, Fit(2400, 1080, false));
		// 19.2 / (2 * 1600 / 1080) is about 6.48.
		Assert.Equal(19.2f / (2 * 1600 / 1080f), Fit(1600, 1080, false), 3);

		Screen.width = 1920;
		Screen.height = 1080;
		GameObject view = Obj("view");
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		// A main camera of size 5 on a 16:9 screen sees about 17.78 by 10 world units.
		Assert.Equal(new Vector2(5 * 2 * 16 / 9f, 10), Util.getScreenSizeInWorld());
	}

	[Fact]
	public void B12_MusicAndSoundsFollowTheirSettings()
	{
		SoundManager sound = SoundManager.instance;
		sound.playBgMusic(true);
		Assert.True(Music.isPlaying);
		// The track is picked at random, so the test only requires that the info text and the
		// playing clip name the same track.
		Assert.Contains(sound.musicInfo, new[] { "Background Music:Heist - ArtistA", "Background Music:Mad Night - ArtistB", "Background Music:China Change - ArtistC", "Background Music:Oxygen - ArtistD" });
		string[] tracks = { "Back_Heist_ArtistA", "Back_Mad_Night_ArtistB", "China_Change_ArtistC", "Oxygen_ArtistD" };
		Assert.Contains(tracks, t => sound.musicInfo.Contains(t.Split('_')[^2]) && Music.clip == Clip(t));
		sound.playClick();
		sound.playCountDown();
		sound.playCoinCollection();
		sound.playCollision(44);
		Assert.Equal(new List<AudioClip> { Clip("click"), Clip("countdown"), Clip("coin"), Clip("weaponCollision") }, Sounds);
		// noSlowdown returns the music pitch from the slow-motion 0.4 to 1.
		Music.pitch = 0.4f;
		sound.noSlowdown();
		Assert.Equal(1, Music.pitch);

		// With both settings off and applied, the music stops and later sounds are silent, so the
		// count stays at four.
		Data.saveSoundOn(false);
		Data.saveMusicOn(false);
		sound.updateSound();
		sound.updateMusic();
		Assert.False(Music.isPlaying);
		sound.playClick();
		sound.playCollision(11);
		Assert.Equal(4, Sounds.Count);
		sound.playBgMusic(false);
		Assert.False(Music.isPlaying);
	}

	[Fact]
	public void B13_PopUpsAndWidgetsShowTheirValues()
	{
		CoinAdd coin = Build<CoinAdd>();
		coin.setCoin(3);
		Assert.Equal("＋3 coins", coin.txt.text);
		Star star = Build<Star>(s => { for (int i = 0; i < 3; i++) s.values.Add(Ui<Image>("s" + i)); });
		// setValue marks one image per point: 2 of 3 images get the value sprite. A value over the
		// count fills every image, and a negative value leaves all of them on the background
		// sprite.
		star.setValue(2);
		Assert.Equal(new[] { "valueSp", "valueSp", "bgSp" }, star.values.ConvertAll(i => i.overrideSprite.name));
		PropertyValue value = Build<PropertyValue>(s => { for (int i = 0; i < 2; i++) s.values.Add(Ui<Image>("v" + i)); });
		value.setValue(7);
		Assert.Equal(new[] { "valueSp", "valueSp" }, value.values.ConvertAll(i => i.overrideSprite.name));
		value.setValue(-1);
		Assert.Equal(new[] { "bgSp", "bgSp" }, value.values.ConvertAll(i => i.overrideSprite.name));

		Recolor recolor = Build<Recolor>(r => { r.gameObject.AddComponent<SpriteRenderer>().material = new Material(); r.color = new Color(1, 0, 0); });
		Toggle toggle = Build<Toggle>(t => t.gameObject.AddComponent<Image>());
		Engine.Run(0.02f);
		// After one step Recolor has copied its color into _TargetColor01, and the Toggle starts
		// on.
		Assert.Equal(new Color(1, 0, 0), recolor.GetComponent<SpriteRenderer>().material.colors["_TargetColor01"]);
		Assert.Equal("on", toggle.GetComponent<Image>().overrideSprite.name);
		bool changed = false;
		// A click turns the toggle off, raises onValueChanged with false and swaps the sprite.
		// Setting isOn in code swaps the sprite too.
		toggle.onValueChanged += on => changed = !on;
		Click(toggle);
		Assert.True(changed);
		Assert.Equal("off", toggle.GetComponent<Image>().overrideSprite.name);
		toggle.isOn = true;
		Assert.Equal("on", toggle.GetComponent<Image>().overrideSprite.name);

		Engine.Run(2.1f);
		Assert.False(coin);
	}

	[Fact]
	public void TimerRepeatsDestroysOrStopsAndCanIgnoreTheTimeScale()
	{
		int done = 0;
		List<float> progress = new List<float>();
		Timer repeat = Timer.createTimer("repeat");
		repeat.startTiming(0.1f, () => done++, p => progress.Add(p), false, true, true);
		Timer once = Timer.createTimer("once");
		once.startTiming(0.1f, () => done += 100, null, false, false, true);
		Timer kept = Timer.createTimer("kept");
		kept.startTiming(0.1f, () => done += 10000, null, true, false, false);
		// At time scale 0.5 the 0.52 seconds run give about 0.26 seconds of scaled time. The
		// repeating timer fires twice, not five times; once fires and is destroyed; kept fires
		// once and stays.
		Time.timeScale = 0.5f;
		Engine.Run(0.02f);
		Engine.Run(0.5f);
		Assert.Equal(2 + 100 + 10000, done);
		Assert.Equal(0.1f, progress[0], 3);
		Assert.True(repeat);
		Assert.False(once);
		Assert.True(kept);
	}
}
