/*
 * Builds the fighters for a giant-mode level. It spawns the chosen player character from the
 * level's first configuration entry, turns off its AI, and wires its health bar, name, portrait
 * and hit feedback. It then spawns one random character for each remaining entry, with player
 * control turned off and the player as its only target. Every spawned object is added to the
 * camera's tracked list, which GaintGameManager later scans for the "Player1" tag, and the drag
 * methods forward input to the player.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GaintManGenManager : MonoBehaviour
{
    public Image HPSliderPlayer;
    public Image HPSliderAI;
    public GameObject HPSliderAIObj;
    public CircleImage headPlayer;
    public Text comboTip;
    public Text namePlayer;

    ManPlayer manPlayer;

    // 混色材质
    private Material material1;

    void Awake()
    {
        material1 = Resources.Load<Material>("Material/ColorChange1");

        var level = OneLevelMode.getLevelCurrent();

        var character = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        var gamePlayerRes = Resources.Load<GameObject>(character.prefab);

        // Level and mode come from the same source as enemyCount in GaintGameManager, so the
        // number of enemies spawned equals the number of deaths needed to win.
        var playerConfig = OneLevelMode.GaintModeConfig.getPlayerConfig(level);
        //create player
        GameObject player = GameObject.Instantiate(gamePlayerRes, playerConfig.pos, Quaternion.identity);
        var scale = player.transform.localScale;
        player.transform.localScale = scale * playerConfig.bodyScale;
        // GaintGameManager uses this tag to find the player for the health star and to tell a
        // player death from an enemy death.
        player.tag = "Player1";

        //off ai control

        var ai = player.GetComponent<ManAI>();
        // The prefab carries both ManAI and ManPlayer; disabling ManAI leaves the player driven
        // only by input.
        ai.enabled = false;

        manPlayer = player.GetComponent<ManPlayer>();
        manPlayer.character = character;
        manPlayer.HPSlider = HPSliderPlayer;
        manPlayer.comboTip = comboTip;

        manPlayer.HP_BASE = playerConfig.HPBase;
        // HP starts equal to its base, so the health ratio starts at 1.
        manPlayer.HP = playerConfig.HPBase;
        manPlayer.damageRate = playerConfig.damageRate;

        namePlayer.text = character.name;

        headPlayer.overrideSprite = Resources.Load<Sprite>(character.head);

        manPlayer.setAttackListener((attackAI, targetCollision, ownerCollission, hitPos) =>
        {
            // Each hit restarts the 3-second timer, so the enemy bar stays visible until 3 s after
            // the most recent hit.
            CancelInvoke("hideAttackHP");
            HPSliderAIObj.SetActive(true);
            // Fill shows the struck enemy's remaining share of its base HP.
            HPSliderAI.fillAmount = attackAI.HP / attackAI.HP_BASE;
            Invoke("hideAttackHP", 3f);
        });

        //摄像机跟随
        var manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        manEntity.Add(player);

        //开始随机生成怪物
        var config = OneLevelMode.GaintModeConfig.getAiConfig(level);
        // Must run after manPlayer is set, because genAI reads its gameObject and character.
        foreach (var configMan in config)
        {
            genAI(configMan);
        }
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

    GameObject genAI(ManConfig config)
    {
        var character = CharacterManager.getRandomCharacter();

        var gamePlayerRes = Resources.Load<GameObject>(character.prefab);
        GameObject player = GameObject.Instantiate(gamePlayerRes, config.pos, Quaternion.identity);
        var scale = player.transform.localScale;
        player.transform.localScale = scale * config.bodyScale;
        // The "AI" tag makes this enemy's death count toward GaintGameManager's kill total.
        player.tag = "AI";

        //ai control

        var playerController = player.GetComponent<ManPlayer>();
        // The mirror of the player setup: input control is turned off and ManAI drives the
        // character.
        playerController.enabled = false;

        ManAI ai = player.GetComponent<ManAI>();
        ai.character = character;
        ai.HP = config.HPBase;
        ai.HP_BASE = config.HPBase;
        ai.players = new List<GameObject>();
        // The player is this enemy's only target.
        ai.players.Add(manPlayer.gameObject);
        ai.attackAvoid.Add("AI");

        // 替换材质
        if (character.id == manPlayer.character.id)
        {
            Man.changeMaterial(player, material1);
        }

        //摄像机跟随
        var manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        manEntity.Add(player);

        return player;
    }

    void hideAttackHP()
    {
        HPSliderAIObj.SetActive(false);
    }
}
