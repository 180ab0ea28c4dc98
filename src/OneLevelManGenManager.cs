/*
 * Spawns the player's stored character on the left and the level's AI opponent on the right. In
 * each one it turns off whichever of the two controllers is not needed. It then wires each fighter
 * to its health bar, name and portrait, registers both with the camera, and forwards UI drags to
 * the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OneLevelManGenManager : MonoBehaviour
{

    public Image HPSliderPlayer;
    public Image HPSliderAI;

    public CircleImage headPlayer;
    public CircleImage headAI;

    public Text comboTip;

    public Text namePlayer;
    public Text nameAI;

    public GameObject addCoinPrefab;

    private ManPlayer manPlayer;
    private Material material1;

    void Awake()
    {
        material1 = Resources.Load<Material>("Material/ColorChange1");

        Character player1 = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        GameObject player1Prefab = Resources.Load<GameObject>(player1.prefab);
        GameObject player1Clone = Instantiate(player1Prefab, new Vector3(-7, 0, 0), Quaternion.identity);
        // The game manager looks for this tag when scoring remaining health.
        player1Clone.tag = "Player1";
        player1Clone.GetComponent<ManAI>().enabled = false;
        manPlayer = player1Clone.GetComponent<ManPlayer>();
        manPlayer.character = player1;
        manPlayer.HPSlider = HPSliderPlayer;
        manPlayer.comboTip = comboTip;
        namePlayer.text = player1.name;
        headPlayer.overrideSprite = Resources.Load<Sprite>(player1.head);

        int levelCurrent = Data.getLevelCurrent();

        Character playerAI = CharacterManager.findCharacterAIByLevel(levelCurrent);
        GameObject playerAIPrefab = Resources.Load<GameObject>(playerAI.prefab);
        GameObject playerAIClone = Instantiate(playerAIPrefab, new Vector3(7, 0, 0), Quaternion.identity);
        // The game manager treats this fighter's death as a win.
        playerAIClone.tag = "AI";
        playerAIClone.GetComponent<ManPlayer>().enabled = false;
        ManAI manAI = playerAIClone.GetComponent<ManAI>();
        manAI.character = playerAI;
        manAI.HPSlider = HPSliderAI;
        manAI.players = new List<GameObject>();
        manAI.players.Add(player1Clone);
        // Health grows 15% per level: level 0 gives 100 and level 2 gives 132.25. Equal HP and
        // HP_BASE start the bar full.
        manAI.HP = 100f * Mathf.Pow(1.15f, levelCurrent);
        manAI.HP_BASE = 100f * Mathf.Pow(1.15f, levelCurrent);
        nameAI.text = playerAI.name;
        headAI.overrideSprite = Resources.Load<Sprite>(playerAI.head);

        // When both pick the same character, the opponent gets another material so the two can be
        // told apart.
        if (playerAI.id == manPlayer.character.id)
        {
            Man.changeMaterial(playerAIClone, material1);
        }

        List<GameObject> manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        manEntity.Add(player1Clone);
        manEntity.Add(playerAIClone);
    }

    public void dragBegin()
    {
        manPlayer.dragBegin();
    }
    public void dragEnd()
    {
        manPlayer.dragEnd();
    }
    public void drag(Transform pos)
    {
        manPlayer.drag(pos);
    }
}
