/*
 * Shows elapsed seconds on the Text attached to the same object. Start creates a Timer over 36000
 * seconds and passes in onProgress, which turns the progress fraction into seconds and writes them
 * out rounded. GAME_FINISH destroys the timer's GameObject, which leaves the last value in place.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void CompleteEvent();
public delegate void UpdateEvent(float t);

public class TimeCount : MonoBehaviour {

    private Timer timer;
    private Text time;
    private float value;

    private float seconds = 36000;
    // Use this for initialization
    void Awake()
    {
        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Subscribe(finish);
    }

    void OnDestroy()
    {
        EventService.Instance.GetEvent<MessageImp.GAME_FINISH>().Unsubscribe(finish);
    }

    void Start () {
        timer = Timer.createTimer("Timer");
        time = GetComponent<Text>();
        setTime(0);
        timer.startTiming(seconds, complete, onProgress, false, false, true);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public int getTimeCount()
    {
        // Rounds to the nearest whole second, for example 12.6 gives 13.
        return (int)(value + 0.5f);
    }

    void finish()
    {
        Destroy(timer.gameObject);
    }

    void complete()
    {

    }

    void onProgress(float p)
    {
        value = seconds * p;
        setTime(value);
    }

    void setTime(float seconds)
    {
        time.text = (int)(seconds+0.5f) + "";
    }
}
