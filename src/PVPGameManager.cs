/*
 * Runs a two-player versus match from start to result. Awake starts the background music, shows
 * the track name briefly, subscribes to fighter-death and coin-change events, and moves the two
 * sharing buttons left on iPhone. A fighter's death queues win1 or win2 two seconds later; that
 * method opens the result panel, publishes GAME_FINISH and asks for an interstitial ad. pause and
 * resume save and restore Time.timeScale, while replay, home and back reset it to 1 before leaving
 * the scene. OnDestroy cancels pending invokes and unsubscribes from both events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class PVPGameManager : MonoBehaviour {

    public GameObject resultPanel;
    public GameObject pausePanel;
    public GameObject videoWatch;
    public GameObject fb;
    public GameObject rate;
    public Text music_info;
    public Text coins;
    /// <summary>
    /// Holds the time scale in effect when pause was pressed, and resume puts it back, so the game
    /// returns to whatever speed it had before pausing.
    /// </summary>
    private float lastScaleTime;

    void Awake () {
        SoundManager.instance.playBgMusic(true);
        music_info.text = SoundManager.instance.musicInfo;
        // Destroy is given the Text component, not its GameObject, so only the label goes away,
        // 0.1 seconds after it is filled.
        Destroy(music_info, 0.1f);

        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Subscribe(onCoinUpdate);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            // On iPhone, both buttons are shifted 1.1 world units to the left.
            Vector3 offset = new Vector3(-1.1f, 0, 0);
            fb.transform.position = fb.transform.position + offset;
            rate.transform.position = rate.transform.position + offset;
        }

    }

    void OnDestroy()
    {
        // Stops a queued win1 or win2 from firing once this object is gone.
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Unsubscribe(onCoinUpdate);
    }
    // Use this for initialization
    void Start () {
        // Fills the coin label once at start; later changes arrive through COIN_UPDATED.
        onCoinUpdate();
    }
	
	// Update is called once per frame
    void Update () {
	
	}

    void onCoinUpdate()
    {
        coins.text = Data.getCoins() + "";
    }

    void onManEntityDie(Man man){
        // Whoever dies loses: a death tagged Player1 makes player 2 the winner, and any other
        // death counts as player 1 winning. The two-second delay lets the death play out before
        // the result panel opens. Once a result is queued, a second death changes nothing.
        if (IsInvoking("win1") || IsInvoking("win2"))
            return;
        if (man.gameObject.CompareTag("Player1"))
        {
            Invoke("win2", 2f);
        }
        else
            Invoke("win1", 2f);
    }

    void win1()
    {
        resultPanel.SetActive(true);
        // The video button appears only when a video is ready, and event 35 is logged in exactly
        // that case.
        videoWatch.SetActive(VideoWatch.IsReady());
        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();
        if (VideoWatch.IsReady())
            Umeng.Analytics.Event("35");
        Ads.instance.showInterstitial();
        // win1 and win2 differ only in this analytics id (56 or 57), which records the winner.
        Umeng.Analytics.Event("56");
    }

    void win2()
    {
        resultPanel.SetActive(true);
        videoWatch.SetActive(VideoWatch.IsReady());
        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();
        if (VideoWatch.IsReady())
            Umeng.Analytics.Event("35");
        Ads.instance.showInterstitial();
        Umeng.Analytics.Event("57");
    }

    public void replay(bool fromPause)
    {
        SoundManager.instance.playClick();
        // SceneManager.LoadScene completes on a later frame, so the analytics, the ad and the
        // time-scale reset below still run.
        SceneManager.LoadScene("PVP");
        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("fromPause", fromPause+ "");
        Umeng.Analytics.Event("45", attributes);
        // The ad is shown only for a restart from the pause menu, and only when remote ad settings
        // are loaded and restart equals 1.
        if(fromPause && AdsHelper.infos!=null&&AdsHelper.infos.restart == 1)
        Ads.instance.showInterstitial();
        // Time.timeScale carries over to the next scene, so the 0 set by pause has to be undone
        // here.
        Time.timeScale = 1;
    }

    public void pause()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(true);
        lastScaleTime = Time.timeScale;
        // A time scale of 0 also holds back Invoke timers, so a queued result waits until resume.
        Time.timeScale = 0;
        Umeng.Analytics.Event("43");
    }

    public void resume()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(false);
        Time.timeScale = lastScaleTime;
        Umeng.Analytics.Event("44");
    }

    public void home()
    {
        // home and back both stop the music and reset the time scale; they differ in the target
        // scene and the analytics id.
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("Start");
        Umeng.Analytics.Event("46");
    }

    public void back()
    {
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("PrepareTwo");
        Umeng.Analytics.Event("47");
    }
}
