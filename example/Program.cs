// The host for the start: it plays the engine's part, building the "Start" scene's objects as the
// scene file would, creating the first scene's Welcome object and running the frames. The game's
// own code does the rest.
using System;
using System.Net;
using System.Net.Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The device's network: the game's fixed addresses go to a proxy on this machine only.
HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");

StartController home = null;
SceneManager.sceneLoaded += (scene, mode) =>
{
    if (scene.name != "Start") return;
    new GameObject("Canvas");

    GameObject upgrade = new GameObject("upgrade");
    GameObject reward = new GameObject("reward");
    reward.SetActive(false);
    DailyReward daily = reward.AddComponent<DailyReward>();
    for (int i = 0; i < 5; i++)
    {
        GameObject day = new GameObject("day" + (i + 1));
        day.transform.SetParent(reward.transform);
        new GameObject("Image").AddComponent<Image>().transform.SetParent(day.transform);
        new GameObject("Text").AddComponent<Text>().transform.SetParent(day.transform);
        new GameObject("Text1").AddComponent<Text>().transform.SetParent(day.transform);
        daily.daily.Add(day);
    }

    GameObject controller = new GameObject("StartController");
    controller.SetActive(false);
    home = controller.AddComponent<StartController>();
    home.upgrade = upgrade;
    home.reward = reward;
    controller.SetActive(true);
};

new GameObject("Welcome").AddComponent<Welcome>();
Engine.Run(4);

Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
Console.WriteLine("Daily reward open: " + (home != null && home.reward.activeSelf));
Console.WriteLine("Coins: " + Data.getCoins());
