/*
 * Runs the endless single-player scene's UI and match flow. On Awake it turns on one control pad,
 * starts the music and subscribes to man deaths and coin updates. A death tagged Player1 schedules
 * `fail` two seconds later, which shows the result panel, publishes GAME_FINISH, sends analytics
 * and requests an interstitial ad. Any other death counts as a kill. `pause` saves
 * `Time.timeScale` and sets it to zero, and `resume` puts the saved value back. Every scene change
 * sets the scale back to 1, and resurrection asks the sibling OneEndlessManGenManager to spawn a
 * new player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Umeng;

using System.Collections.Generic;

using System;

public class OneEndlessGameManager : MonoBehaviour
{
    [SerializeField]
    public GameObject resultPanel, pausePanel, videoWatch;
    [SerializeField]
    public GameObject controller_left, controller_right;
    [SerializeField]
    public GameObject fb, rate;

    [SerializeField]
    public Text killCountTxt;
    [SerializeField]
    public Text music_info;
    [SerializeField]
    public Text coins;
    [SerializeField]
    public Text score;

    /// <summary>
    /// The time scale in effect when `pause` ran, so that `resume` restores that value and not a
    /// fixed 1.
    /// </summary>
    private float lastScaleTime;

    /// <summary>
    /// Non-player deaths since the scene loaded. It is shown live and as the final score, and it is
    /// not reset by `resurrection`.
    /// </summary>
    private int killCount;

    // Use this for initialization
    void Awake()
    {
        // The stored setting turns on exactly one of the two controllers.
        controller_left.SetActive(Data.getControllLeft());
        controller_right.SetActive(!Data.getControllLeft());

        SoundManager.instance.playBgMusic(true);
        music_info.text = SoundManager.instance.musicInfo;
        // Passing a component to Destroy removes only the Text component, after 0.1 seconds, and
        // leaves its GameObject.
        Destroy(music_info, 0.1f);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Vector3 offset = new Vector3(-1.1f, 0, 0);
            Vector3 point = this.fb.transform.position;
            this.fb.transform.position = point + offset;
            point = this.rate.transform.position;
            this.rate.transform.position = point + offset;
        }

        // Each subscription is matched in OnDestroy, so a reloaded scene does not leave handlers
        // bound to the destroyed manager.
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Subscribe(onCoinUpdate);
    }

    void OnDestroy()
    {
        // Drops a `fail` still pending from the 2-second delay if the scene is left first.
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Unsubscribe(onCoinUpdate);
    }

    // Use this for initialization
    void Start()
    {
        // Fills the coin text once at start, because no COIN_UPDATED event may arrive before the
        // player sees it.
        onCoinUpdate();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void onCoinUpdate()
    {
        coins.text = Data.getCoins() + "";
    }

    private void onManEntityDie(Man man)
    {
        if (man.gameObject.CompareTag("Player1"))
        {
            Invoke("fail", 2);
        }
        else
        {
            killCount++;
            killCountTxt.text = killCount + "";
        }
    }

    private void fail()
    {
        resultPanel.SetActive(true);

        score.text = "SCORE:" + killCount;

        // The video option appears only when VideoWatch reports that it is ready.
        videoWatch.SetActive(VideoWatch.IsReady());

        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();

        if (VideoWatch.IsReady())
        {
            Umeng.Analytics.Event("35");
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("killCount", killCount + "");
        Umeng.Analytics.Event("55", dict);

        Ads.instance.showInterstitial();
    }

    public void resurrection()
    {
        // With fewer than 100 coins nothing happens and the result panel stays open.
        if (Data.getCoins() < 100)
        {
            return;
        }

        Umeng.Analytics.Event("68");

        Data.updateCoins(-100);
        onCoinUpdate();

        // This relies on OneEndlessManGenManager being on the same GameObject. It spawns a fresh
        // Player1 and adds it to every living AI's target list, while killCount carries over.
        GetComponent<OneEndlessManGenManager>().genPlayer();
        resultPanel.SetActive(false);
        EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Publish();
    }

    public void replay(bool fromPause)
    {
        SoundManager.instance.playClick();

        // LoadScene finishes on the next frame, so the analytics, the ad and the time-scale reset
        // below still run.
        SceneManager.LoadScene("OneEndless");

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("fromPause", fromPause + "");
        Umeng.Analytics.Event("40", dict);
        if (fromPause)
        {
            // An interstitial is shown on replay only when coming from the pause menu and the
            // remote ad settings have restart set to 1.
            if (AdsHelper.infos != null && AdsHelper.infos.restart == 1)
            {
                Ads.instance.showInterstitial();
            }
        }

        // Time.timeScale is global and survives scene loads, so a replay from pause would
        // otherwise start frozen.
        Time.timeScale = 1;
    }

    public void pause()
    {
        SoundManager.instance.playClick();

        pausePanel.SetActive(true);
        // For example, pausing while the scale is 0.5 stores 0.5, and `resume` returns to 0.5.
        lastScaleTime = Time.timeScale;
        Time.timeScale = 0;

        Umeng.Analytics.Event("38");
    }

    public void resume()
    {
        SoundManager.instance.playClick();

        pausePanel.SetActive(false);
        Time.timeScale = lastScaleTime;

        Umeng.Analytics.Event("39");
    }

    public void home()
    {
        SoundManager.instance.playBgMusic(false);

        SoundManager.instance.playClick();
        // The scale is reset before loading so that the next scene is not left frozen by a pause.
        Time.timeScale = 1;
        SceneManager.LoadScene("Start");

        Umeng.Analytics.Event("41");
    }

    public void back()
    {
        SoundManager.instance.playBgMusic(false);

        SoundManager.instance.playClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("PrepareOne");

        Umeng.Analytics.Event("42");
    }
}
