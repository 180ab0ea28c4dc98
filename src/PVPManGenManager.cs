/*
 * Spawns the two human-controlled fighters of a versus match and routes touch-drag input to them.
 * Awake builds each player from the character id stored in Data, placing player 1 at x = -7 and
 * player 2 at x = 7. Each fighter is tagged Player1 or Player2, which PVPGameManager reads to pick
 * the winner. Its ManAI is switched off so only ManPlayer drives it, and it is wired to its own HP
 * bar, combo label, name label and head image. The six drag methods are UI entry points that
 * forward to the matching ManPlayer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PVPManGenManager : MonoBehaviour {

    public Image HPSlider1;
    public Image HPSlider2;
    public CircleImage headPlayer1;
    public CircleImage headPlayer2;
    public Text comboTip1;
    public Text comboTip2;
    public Text name1;
    public Text name2;
    private ManPlayer manPlayer1;
    private ManPlayer manPlayer2;

    /// <summary>
    /// Tint material applied to player 2 when both players picked the same character.
    /// </summary>
    private Material material1;

    // Use this for initialization
    void Awake () {

        material1 = Resources.Load<Material>("Material/ColorChange1");

        Character player1 = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        GameObject player1Prefab = Resources.Load<GameObject>(player1.prefab);
        GameObject player1Clone = Instantiate(player1Prefab, new Vector3(-7f, 0, 0), Quaternion.identity);
        player1Clone.tag = "Player1";
        player1Clone.GetComponent<ManAI>().enabled = false;
        manPlayer1 = player1Clone.GetComponent<ManPlayer>();
        manPlayer1.character = player1;
        manPlayer1.HPSlider = HPSlider1;
        manPlayer1.comboTip = comboTip1;
        name1.text = player1.name;
        headPlayer1.overrideSprite = Resources.Load<Sprite>(player1.head);

        Character player2 = CharacterManager.findCharacterById(Data.getCharacterPlayer2());
        GameObject player2Prefab = Resources.Load<GameObject>(player2.prefab);
        GameObject player2Clone = Instantiate(player2Prefab, new Vector3(7f, 0, 0), Quaternion.identity);
        player2Clone.tag = "Player2";
        player2Clone.GetComponent<ManAI>().enabled = false;
        manPlayer2 = player2Clone.GetComponent<ManPlayer>();
        manPlayer2.character = player2;
        manPlayer2.HPSlider = HPSlider2;
        manPlayer2.comboTip = comboTip2;
        name2.text = player2.name;
        headPlayer2.overrideSprite = Resources.Load<Sprite>(player2.head);

        // When both ids match, for example both players choose character 3, player 2's clone is
        // recolored so the two can be told apart.
        if (player2.id == manPlayer1.character.id)
            Man.changeMaterial(player2Clone, material1);

        // Both clones are added to the manEntity list on the main camera's CameraResize.
        List<GameObject> allMan = Camera.main.GetComponent<CameraResize>().manEntity;
        allMan.Add(player1Clone);
        allMan.Add(player2Clone);
    }

    public void dragBegin1()
    {
        // manPlayer1 and manPlayer2 are assigned in Awake, so these handlers depend on Awake
        // having run before any drag arrives.
        manPlayer1.dragBegin();
    }

    public void dragEnd1()
    {
        manPlayer1.dragEnd();
    }

    public void drag1(Transform pos)
    {
        manPlayer1.drag(pos);
    }

    public void dragBegin2()
    {
        manPlayer2.dragBegin();
    }

    public void dragEnd2()
    {
        manPlayer2.dragEnd();
    }

    public void drag2(Transform pos)
    {
        manPlayer2.drag(pos);
    }
}
