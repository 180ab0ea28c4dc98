/*
 * Freezes game time on wake, then counts 3, 2, 1 on the attached Text in real seconds, waiting
 * while an ad is showing. It then shows GO, restores time, publishes COUNT_DOWN_FINISH and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CountDown : MonoBehaviour {
    private Text txt;

    private int count = 3;

    private bool playSound;

    void Awake() {
        Time.timeScale = 0;
    }

    // Use this for initialization
    void Start () {
        txt = GetComponent<Text>();

        StartCoroutine(countDown());
    }

    IEnumerator countDown() {
        while (true) {
            if (Ads.isAdmobShowing) {
                yield return 0;
                continue;
            }

            if (!playSound) {
                playSound = true;
                SoundManager.instance.playCountDown();
            }
            txt.text = count + string.Empty;
            // A realtime wait is needed because timeScale is 0 here, and a scaled wait would never
            // end.
            yield return new WaitForSecondsRealtime(1);
            count--;
            if (count == 0) break;
        }

        txt.text = "GO";
        yield return new WaitForSecondsRealtime(1);

        Time.timeScale = 1;

        EventService.Instance.GetEvent<MessageImp.COUNT_DOWN_FINISH>().Publish();

        Destroy(gameObject);
    }
}
