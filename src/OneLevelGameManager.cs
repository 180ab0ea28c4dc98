/*
 * Runs the UI side of a one-versus-one level. It picks the control layout, starts the music and
 * keeps the coin label in step with coin events. A death event schedules a win or a fail two
 * seconds later. That routine fills the result panel, publishes game-finish, logs analytics and
 * shows an ad; a win also unlocks the next level and saves a one-to-three star score. The button
 * handlers share the saved time scale and reset it before loading scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class OneLevelGameManager : MonoBehaviour
{

    public GameObject resultPanel;
    public GameObject successBtns;
    public GameObject failBtns;
    public GameObject pausePanel;
    public GameObject videoWatch;

    /// <summary>
    /// Time scale saved by pause and put back by resume, so the two are expected to alternate.
    /// </summary>
    private float lastScaleTime;
    public GameObject controller_left;
    public GameObject controller_right;
    public Toggle resultImg;

    public Text music_info;

    public Text coins;//金币数目

    //成绩评估
    public Image star1;
    public Image star2;
    public Image star3;
    public Text starTxt1;
    public Text starTxt2;
    public Text starTxt3;
    public Color starTxtColorFail;
    public Sprite starFail;

    //计时器
    public TimeCount timeCount;

    void Awake()
    {
        // Exactly one of the two control layouts is active, chosen by the stored left-hand
        // setting.
        controller_left.SetActive(Data.getControllLeft());
        controller_right.SetActive(!Data.getControllLeft());
        SoundManager.instance.playBgMusic(true);
        music_info.text = SoundManager.instance.musicInfo;
        // Removes only the Text component after 0.1 seconds, not its GameObject.
        Destroy(music_info, 0.1f);

        // Subscriptions made here are removed in OnDestroy, so the shared event service is left
        // holding no handler of a destroyed manager.
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Subscribe(onCoinUpdate);
    }

    void OnDestroy()
    {
        // Cancels a win or fail still queued by Invoke, so it cannot run after the manager is
        // gone.
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Unsubscribe(onCoinUpdate);
    }

    // Use this for initialization
    void Start()
    {
        onCoinUpdate();
    }

    // Update is called once per frame
    void Update()
    {

    }

    //监听coin的数目变化
    private void onCoinUpdate()
    {
        coins.text = Data.getCoins() + "";
    }

    //监听角色的死亡
    private void onManEntityDie(Man man)
    {
        // Once a win or fail is queued, later deaths change nothing.
        if (IsInvoking("win") || IsInvoking("fail"))
            return;
        // A dead fighter tagged AI means the player won, and any other death counts as a loss.
        // Invoke finds win and fail by name, so renaming them breaks this without a compile error.
        if (man.gameObject.CompareTag("AI"))
        {
            Invoke("win", 2);
        }
        else
        {
            Invoke("fail", 2);
        }
    }

    private void fail()
    {
        resultPanel.SetActive(true);
        videoWatch.SetActive(VideoWatch.IsReady());
        resultImg.isOn = false;
        successBtns.SetActive(false);
        failBtns.SetActive(true);

        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();

        if (VideoWatch.IsReady())
        {
            Umeng.Analytics.Event("35");
        }
        Ads.instance.showInterstitial();

        var dict = new Dictionary<string, string>();
        dict.Add("level", OneLevelMode.getLevelCurrent() + "");
        dict.Add("mode", OneLevelMode.mode + "");
        Umeng.Analytics.Event("53", dict);

        // The star targets are still shown on a loss, but all three stars get the fail sprite and
        // colour.
        Dictionary<string, int> config = OneLevelMode.StarConfig.getStarConfig();
        int time = config["time"];
        int hp = config["hp"];
        starTxt2.text = "WIN IN " + time + " SEC";
        starTxt3.text = hp + "％ HEALTH LEFT";

        star1.overrideSprite = starFail;
        starTxt1.color = starTxtColorFail;
        star2.overrideSprite = starFail;
        starTxt2.color = starTxtColorFail;
        star3.overrideSprite = starFail;
        starTxt3.color = starTxtColorFail;
    }

    private void win()
    {
        resultPanel.SetActive(true);
        resultImg.isOn = true;

        int count = CharacterManager.getLevelCount();
        int levelCurrent = OneLevelMode.getLevelCurrent();

        // Success buttons appear only when a later level exists. With 10 levels and levelCurrent
        // 9, 9 < 9 is false, so the fail buttons are shown instead.
        successBtns.SetActive(levelCurrent < count - 1 ? true : false);
        failBtns.SetActive(levelCurrent < count - 1 ? false : true);
        videoWatch.SetActive(VideoWatch.IsReady());

        OneLevelMode.unlockLevel(levelCurrent + 1);

        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();

        if (VideoWatch.IsReady())
        {
            Umeng.Analytics.Event("35");
        }
        Ads.instance.showInterstitial();

        var dict = new Dictionary<string, string>();
        dict.Add("level", OneLevelMode.getLevelCurrent() + "");
        dict.Add("mode", OneLevelMode.mode + "");
        Umeng.Analytics.Event("54", dict);

        Dictionary<string, int> config = OneLevelMode.StarConfig.getStarConfig();
        int time = config["time"];
        int hp = config["hp"];
        starTxt2.text = "WIN IN " + time + " SEC";
        starTxt3.text = hp + "％ HEALTH LEFT";

        // One star is earned for winning, and the time and health checks below can add one each.
        int starCount = 1;

        int timeCurrent = timeCount.getTimeCount();
        // A finish time equal to the target still earns the second star.
        if (timeCurrent > time)
        {
            star2.overrideSprite = starFail;
            starTxt2.color = starTxtColorFail;
        }
        else
        {
            starCount++;
        }
        // The player is found by the Player1 tag in the camera's list, which OneLevelManGenManager
        // fills at spawn. If none is found, the third star is lost.
        List<GameObject> manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        Man player1_Entity = null;
        foreach (GameObject go in manEntity)
        {
            if (go.CompareTag("Player1"))
            {
                player1_Entity = go.GetComponent<ManPlayer>();
            }
        }
        // The health fraction must strictly exceed the target: HP 60 of 100 against hp 50 gives
        // 0.6 > 0.5 and earns the star, while exactly 0.5 does not.
        if (player1_Entity != null && player1_Entity.HP / player1_Entity.HP_BASE > hp / 100f)
        {
            starCount++;
        }
        else
        {
            star3.overrideSprite = starFail;
            starTxt3.color = starTxtColorFail;
        }
        OneLevelMode.saveLevelStar(levelCurrent, starCount);
    }

    public void replay(bool fromPause)
    {
        SoundManager.instance.playClick();
        // LoadScene takes effect on the next frame, so the logging, ad and time-scale reset below
        // still run.
        SceneManager.LoadScene("OneLevel");

        var dict = new Dictionary<string, string>();
        dict.Add("fromPause", fromPause + "");
        Umeng.Analytics.Event("32", dict);

        // Shown only for a replay from the pause menu, and only when loaded ad settings exist and
        // set restart to 1.
        if (fromPause && AdsHelper.infos != null && AdsHelper.infos.restart == 1)
        {
            Ads.instance.showInterstitial();
        }

        Time.timeScale = 1;
    }

    public void pause()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(true);

        // Saved so resume can restore the earlier scale rather than forcing 1.
        lastScaleTime = Time.timeScale;
        Time.timeScale = 0;

        Umeng.Analytics.Event("30");
    }

    public void resume()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(false);

        Time.timeScale = lastScaleTime;

        Umeng.Analytics.Event("31");
    }

    public void selectLevel(bool fromPause)
    {
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        // Reset before leaving, since pause may have set it to 0.
        Time.timeScale = 1;
        SceneManager.LoadScene("PrepareOne");

        var dict = new Dictionary<string, string>();
        dict.Add("fromPause", fromPause + "");
        Umeng.Analytics.Event("33", dict);
    }

    public void nextLevel()
    {
        SoundManager.instance.playClick();

        Umeng.Analytics.Event("34");

        // Advances the stored level index, which OneLevelManGenManager reads to choose the next
        // opponent.
        Data.saveLevelCurrent(Data.getLevelCurrent() + 1);
        SceneManager.LoadScene("OneLevel");
    }

}
