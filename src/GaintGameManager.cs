/*
 * Runs one giant-mode battle from its start to the result screen. On wake it picks which on-screen
 * controller to show, starts the music, reads the current level and how many enemies it holds, and
 * listens for deaths and coin changes. A death of an object tagged "AI" counts toward a win once
 * every enemy is down, while any other death schedules a loss; either outcome runs two seconds
 * later through Invoke. A win unlocks the next level and scores one to three stars from elapsed
 * time and the remaining health of the object tagged "Player1", and the public methods back the
 * pause, resume, replay, level-select and next-level buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GaintGameManager : MonoBehaviour
{
    public GameObject resultPanel;

    public GameObject successBtns;
    public GameObject failBtns;

    public GameObject pausePanel;

    public GameObject videoWatch;

    public GameObject controller_left;
    public GameObject controller_right;

    public Toggle resultImg;

    public Text music_info;

    public Text coins;

    public Image star1;
    public Image star2;
    public Image star3;

    public Text starTxt1;
    public Text starTxt2;
    public Text starTxt3;

    public Color starTxtColorFail;
    public Sprite starFail;

    public TimeCount timeCount;

    /// <summary>
    /// Time scale that was in effect when pause ran, so resume can put it back.
    /// </summary>
    private float lastScaleTime;

    /// <summary>
    /// Enemies that must die to win: the level's configuration entries minus the first one, which
    /// is the player's; 0 when the level lies past the table.
    /// </summary>
    private int enemyCount;
    /// <summary>
    /// AI deaths counted so far, compared against enemyCount on each death.
    /// </summary>
    private int killCount;

    private int level;

    void Awake()
    {
        // Exactly one of the two controllers is active, chosen by the stored left/right setting.
        controller_left.SetActive(Data.getControllLeft());
        controller_right.SetActive(!Data.getControllLeft());

        SoundManager.instance.playBgMusic(true);
        music_info.text = SoundManager.instance.musicInfo;
        // Destroying a Text component removes only that component, after 0.1 s, and leaves its
        // GameObject in place.
        GameObject.Destroy(music_info, 0.1f);

        // This index drives enemyCount, the saved stars, the unlock and the next-level save below,
        // all under the current OneLevelMode.mode.
        level = OneLevelMode.getLevelCurrent() ;
        enemyCount = OneLevelMode.GaintModeConfig.getAICount(level);

        // Paired with the Unsubscribe calls in OnDestroy.
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Subscribe(onCoinUpdate);
    }


    void OnDestroy()
    {
        // Cancels a queued win or fail so it does not run while this object is being destroyed.
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Unsubscribe(onCoinUpdate);
    }

    void Start()
    {
        // Fills the coin label once at start; later changes arrive through COIN_UPDATED.
        onCoinUpdate();

    }

    void Update()
    {


    }

    void onCoinUpdate()
    {
        coins.text = Data.getCoins() + string.Empty;
    }

    void onManEntityDie(Man man)
    {
        // Once a win or fail is queued, later deaths change nothing.
        if (IsInvoking("win") || IsInvoking("fail"))
            return;
        // GaintManGenManager tags enemies "AI" and the player "Player1", so every non-AI death,
        // the player's included, leads to failure.
        if (man.gameObject.CompareTag("AI"))
        {
            killCount++;
            // With two enemies, the first AI death leaves killCount at 1 and the second makes it
            // 2, which queues win; if enemyCount is 0, the first AI death already wins.
            if (killCount >= enemyCount)
            {
                // While this call is pending, the IsInvoking guard above ignores further deaths,
                // so a player death during the 2-second wait does not also queue fail.
                Invoke("win", 2f);
            }
        }
        else
        {
            Invoke("fail", 2f);
        }
    }

    void fail()
    {
        resultPanel.SetActive(true);
        // The video option is shown only when VideoWatch reports ready and is hidden otherwise.
        if (VideoWatch.IsReady())
        {
            videoWatch.SetActive(true);
        }
        else
        {
            videoWatch.SetActive(false);
        }

        resultImg.isOn = false;
        successBtns.SetActive(false);
        failBtns.SetActive(true);

        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();

        if (VideoWatch.IsReady())
        {
            Umeng.Analytics.Event("35");
        }
        Ads.instance.showInterstitial();
        Dictionary<string, string> eventArgs = new Dictionary<string, string>();
        eventArgs.Add("level", OneLevelMode.getLevelCurrent() + string.Empty);
        eventArgs.Add("mode", OneLevelMode.mode + string.Empty);
        // The analytics event id depends on the mode; NORMAL mode sends no mode event here.
        if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
        {
            Umeng.Analytics.Event("59", eventArgs);
        }
        else if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_PLAYER)
        {
            Umeng.Analytics.Event("61", eventArgs);
        }

        // A loss marks all three stars as failed and saves no star count.
        star1.overrideSprite = starFail;
        starTxt1.color = starTxtColorFail;
        star2.overrideSprite = starFail;
        starTxt2.color = starTxtColorFail;
        star3.overrideSprite = starFail;
        starTxt3.color = starTxtColorFail;
    }

    void win()
    {
        resultPanel.SetActive(true);
        resultImg.isOn = true;

        int levelCharCount = CharacterManager.getLevelCount();
        // Success buttons appear only below the last level, and on the last level the fail button
        // set is shown instead: with getLevelCount() at 8, level 6 gets successBtns and level 7
        // gets failBtns.
        successBtns.SetActive(level >= levelCharCount - 1 ? false : true);
        failBtns.SetActive(level >= levelCharCount - 1 ? true : false);
        if (VideoWatch.IsReady())
        {
            videoWatch.SetActive(true);
        }
        else
        {
            videoWatch.SetActive(false);
        }

        // OneLevelMode.unlockLevel also compares this index with the last level to open other
        // modes.
        OneLevelMode.unlockLevel(level + 1);

        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();

        if (VideoWatch.IsReady())
        {
            Umeng.Analytics.Event("35");
        }
        Ads.instance.showInterstitial();

        Dictionary<string, string> eventArgs = new Dictionary<string, string>();
        eventArgs.Add("level", OneLevelMode.getLevelCurrent() + string.Empty);
        eventArgs.Add("mode", OneLevelMode.mode + string.Empty);
        if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_AI)
        {
            Umeng.Analytics.Event("60", eventArgs);
        }else if (OneLevelMode.mode == OneLevelMode.GAINT_MODE_PLAYER)
        {
            Umeng.Analytics.Event("62", eventArgs);
        }

        // Thresholds for the current mode and level: a time limit and a minimum HP percentage.
        var config = OneLevelMode.StarConfig.getStarConfig();
        var time = config[OneLevelMode.StarConfig.KEY_TIME];
        var hp = config[OneLevelMode.StarConfig.KEY_HP];
        // Winning earns the first star; star1 is never changed here, and only star2 and star3 can
        // be marked failed.
        int starCount = 1;
        var timeCurrent = timeCount.getTimeCount();
        // Time star: a time of 41 against a limit of 40 fails, while exactly 40 passes.
        if (timeCurrent > time)
        {
            star2.overrideSprite = starFail;
            starTxt2.color = starTxtColorFail;
        }
        else
        {
            starCount++;
        }

        Man player = null;

        // Scans the camera's tracked entities for the one tagged "Player1"; if several match, the
        // last one is kept.
        foreach (var man in Camera.main.GetComponent<CameraResize>().manEntity)
        {
            if (man.CompareTag("Player1"))
            {
                player = man.GetComponent<ManPlayer>();
            }
        }


        // HP star: the percentage threshold is divided by 100, so 60 requires the ratio HP /
        // HP_BASE to be above 0.6, and an equal value fails; with no player found the star also
        // fails.
        if (player != null && player.HP / player.HP_BASE > hp / 100f)
        {
            starCount++;
        }
        else
        {
            star3.overrideSprite = starFail;
            starTxt3.color = starTxtColorFail;
        }
        // Saves 1 to 3 stars for this level under the current mode.
        OneLevelMode.saveLevelStar(level, starCount);
    }

    public void replay(bool fromPause)
    {
        SoundManager.instance.playClick();
        // Unity completes LoadScene only after this method returns, so the ad check and the
        // time-scale reset below still run.
        SceneManager.LoadScene("OneLevel_gaint");
        if (fromPause)
        {
            // The restart interstitial shows only when replay comes from the pause panel and
            // AdsHelper.infos is present with restart equal to 1.
            if (AdsHelper.infos != null && AdsHelper.infos.restart == 1)
            {
                Ads.instance.showInterstitial();
            }
        }
        // Undoes a pause so the reloaded scene does not start frozen.
        Time.timeScale = 1;
    }

    public void pause()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(true);
        // Saved before zeroing so resume restores the previous scale rather than assuming 1.
        lastScaleTime = Time.timeScale;
        Time.timeScale = 0;
    }

    public void resume()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(false);
        Time.timeScale = lastScaleTime;
    }

    public void selectLevel(bool fromPause)
    {
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        // Time.timeScale is global, so it is reset here to keep a pause from carrying into the
        // next scene.
        Time.timeScale = 1;

        SceneManager.LoadScene("PrepareOne");
    }

    public void nextLevel()
    {
        SoundManager.instance.playClick();
        // The reloaded scene's Awake reads this value back through getLevelCurrent.
        OneLevelMode.saveLevelCurrent(level + 1);
        SceneManager.LoadScene("OneLevel_gaint");
    }
}
