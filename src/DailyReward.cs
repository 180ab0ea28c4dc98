/*
 * Tints the daily reward entries that lie beyond the current day's position, leaving earlier
 * entries and the current one in their normal colours.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DailyReward : MonoBehaviour {

    public List<GameObject> daily;
    public Color color;

    public void setDailyCount(int dailyCount) {
        for (int i = 0; i < daily.Count; i++) {
            // With dailyCount 2, entries 3 and 4 get the tint, and entries 0 to 2 keep their
            // colours.
            if (i > dailyCount) {
                daily[i].transform.Find("Image").GetComponent<Image>().color = color;
                daily[i].transform.Find("Text").GetComponent<Text>().color = color;
                daily[i].transform.Find("Text1").GetComponent<Text>().color = color;
            }
        }
    }
}
