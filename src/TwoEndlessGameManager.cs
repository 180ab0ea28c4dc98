/*
 * Runs the two-player co-op endless mode. Music, the iPhone button offset, pausing and scene
 * navigation work as in the versus mode but log different analytics ids. Deaths of AI fighters are
 * counted as kills and shown live. When both players are down, fail runs two seconds later: it
 * shows the result panel with the kill score and publishes GAME_FINISH. resurrection spends 100
 * coins to respawn both players through TwoEndlessManGenManager and publishes GAME_RELIVE, and the
 * kill count carries over.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TwoEndlessGameManager : MonoBehaviour {

    public GameObject resultPanel;
    public GameObject pausePanel;
    public GameObject videoWatch;
    public GameObject fb;
    public GameObject rate;
    public Text score;
    public Text killCountTxt;
    public Text music_info;
    public Text coins;
    private float lastScaleTime;
    /// <summary>
    /// Counts deaths of both players over the whole run, including after resurrections; it is never
    /// reset.
    /// </summary>
    private int playerDieCount;
    /// <summary>
    /// Counts every death not tagged Player1 or Player2. It doubles as the final score.
    /// </summary>
    private int killCount;

    void Awake ()
    {
        SoundManager.instance.playBgMusic(true);
        music_info.text = SoundManager.instance.musicInfo;
        Destroy(music_info, 0.1f);

        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Subscribe(onCoinUpdate);

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {

            Vector3 offset = new Vector3(-1.1f, 0, 0);
            fb.transform.position = fb.transform.position + offset;
            rate.transform.position = rate.transform.position + offset;
        }

    }

    void OnDestroy()
    {
        // Cancels a queued fail so it cannot run after the scene unloads.
        CancelInvoke();
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
        EventService.Instance.GetEvent<MessageImp.COIN_UPDATED>().Unsubscribe(onCoinUpdate);
    }

    // Use this for initialization
    void Start () {
        onCoinUpdate();
    }
	
	// Update is called once per frame
    void Update () {

    }

    void onCoinUpdate()
    {
        coins.text = Data.getCoins() + "";
    }

    void onManEntityDie(Man man)
    {
        if (man.gameObject.CompareTag("Player1") || man.gameObject.CompareTag("Player2"))
        {
            playerDieCount++;
            // fail is queued each time the count becomes even. Deaths 1 and 2 trigger it at 2;
            // after a resurrection respawns both players, deaths 3 and 4 trigger it again at 4.
            if (playerDieCount % 2 == 0)
                Invoke("fail", 2f);
        }
        else
        {
            killCount++;
            killCountTxt.text = killCount + "";
        }
    }

    void fail()
    {
        resultPanel.SetActive(true);
        // The score is the kill count, and it is not cleared by resurrection.
        score.text = "SCORE:" + killCount;
        videoWatch.SetActive(VideoWatch.IsReady());
        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Publish();
        if (VideoWatch.IsReady())
            Umeng.Analytics.Event("35");

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("killCount", killCount + "");
        Umeng.Analytics.Event("58", attributes);
        Ads.instance.showInterstitial();
    }

    public void resurrection()
    {
        // With fewer than 100 coins, the call does nothing at all.
        if (Data.getCoins() < 100)
            return;
        Umeng.Analytics.Event("69");
        Data.updateCoins(-100);
        onCoinUpdate();
        // The component must sit on the same GameObject for GetComponent to find it; genPlayers
        // spawns fresh fighters for both players.
        GetComponent<TwoEndlessManGenManager>().genPlayers();
        resultPanel.SetActive(false);
        EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>().Publish();
    }

    public void replay(bool fromPause)
    {
        SoundManager.instance.playClick();
        SceneManager.LoadScene("TwoEndless");

        Dictionary<string, string> attributes = new Dictionary<string, string>();
        attributes.Add("fromPause", fromPause + "");
        Umeng.Analytics.Event("50", attributes);
        // The ad is shown only for a restart from the pause menu, and only when remote ad settings
        // are loaded with restart equal to 1.
        if (fromPause && AdsHelper.infos!=null && AdsHelper.infos.restart == 1)
        Ads.instance.showInterstitial();
        // Undoes the 0 set by pause, because Time.timeScale survives the scene change.
        Time.timeScale = 1;
    }

    public void pause()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(true);
        lastScaleTime = Time.timeScale;
        Time.timeScale = 0;
        Umeng.Analytics.Event("48");
    }

    public void resume()
    {
        SoundManager.instance.playClick();
        pausePanel.SetActive(false);
        Time.timeScale = lastScaleTime;
        Umeng.Analytics.Event("49");
    }

    public void home()
    {
        // home and back differ only in the target scene and the analytics id.
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("Start");
        Umeng.Analytics.Event("51");
    }

    public void back()
    {
        SoundManager.instance.playBgMusic(false);
        SoundManager.instance.playClick();
        Time.timeScale = 1;
        SceneManager.LoadScene("PrepareTwo");
        Umeng.Analytics.Event("52");
    }
}
