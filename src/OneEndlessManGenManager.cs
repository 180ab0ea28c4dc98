/*
 * Spawns and tracks the fighters of the endless mode. Awake spawns the player at (-7,0,0) and one
 * AI at (7,0,0). Each AI death schedules a replacement one second later, and one extra AI arrives
 * on the 7th and the 20th respawn, so the number of live AIs grows. `allMan` keeps living men for
 * spawn spacing. `aiList` keeps living AIs so that a respawned player can be given to each of them
 * as a target. The drag methods forward input to whichever player `genPlayer` created last.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class OneEndlessManGenManager : MonoBehaviour
{
    [SerializeField]
    public Image HPSliderPlayer;
    [SerializeField]
    public Image HPSliderAI;
    [SerializeField]
    public GameObject HPSliderAIObj;
    [SerializeField]
    public CircleImage headPlayer;

    [SerializeField]
    public Text comboTip;
    [SerializeField]
    public Text namePlayer;

    private ManPlayer manPlayer;

    /// <summary>
    /// Men still alive, the player included. It is used only to keep new AI spawn points apart.
    /// </summary>
    private List<GameObject> allMan = new List<GameObject>();

    /// <summary>
    /// AIKilledCount counts fired respawns and is compared to the steps. AIGenCount counts every AI
    /// spawned, extras included, and drives AI HP.
    /// </summary>
    private int AIKilledCount = 0, AIGenCount = 0;
    private int AIGenStep1 = 7, AIGenStep2 = 20;

    private List<ManAI> aiList = new List<ManAI>();

    /// <summary>
    /// While this is true, new AIs start with an empty target list until `genPlayer` adds the new
    /// player.
    /// </summary>
    private bool playerDie = false;

    private Material material1;

    // Use this for initialization
    void Awake()
    {
        // Applied to any AI whose character id matches the player's.
        material1 = Resources.Load<Material>("Material/ColorChange1");

        // The player must exist first, because `genAI` reads `manPlayer.character`.
        genPlayer();
        genAI(new Vector3(7, 0, 0));

        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
    }

    void OnDestroy()
    {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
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

    private void onManEntityDie(Man man)
    {
        // Removing a man that is not in the list does nothing.
        allMan.Remove(man.gameObject);

        if (man.gameObject.CompareTag("AI"))
        {
            // Each delayed call counts its own kill when it fires, so two kills within a second
            // still reach AIGenStep1/2 once each.
            Invoke("genAIDelay", 1);

            aiList.Remove(man as ManAI);
        }
        else
        {
            playerDie = true;
        }
    }

    private void genAIDelay()
    {
        AIKilledCount++;
        genAI(genAIPos());

        if (AIKilledCount == AIGenStep1 || AIKilledCount == AIGenStep2)
        {
            genAI(genAIPos());
        }
    }

    private Vector3 genAIPos(int tries = 0)
    {
        Vector3 pos = Vector3.zero;
        // Random.Range(int, int) excludes its maximum, so x is -10 or 0 and y is -5 or 0. That
        // gives only four candidates, retried until one is at least 2 units from every man; after
        // 100 tries, with every spot taken, the last one is used.
        pos.x = UnityEngine.Random.Range(-1, 1) * 10;
        pos.y = UnityEngine.Random.Range(-1, 1) * 5;
        foreach (GameObject man in allMan)
        {
            if (Vector3.Distance(pos, man.transform.position) < 2 && tries < 100)
            {
                return genAIPos(tries + 1);
            }
        }
        return pos;
    }

    private GameObject genAI(Vector3 pos)
    {
        Character characterAI = CharacterManager.getRandomCharacter();

        GameObject prefab = Resources.Load<GameObject>(characterAI.prefab);
        GameObject man = Instantiate(prefab, pos, Quaternion.identity);
        man.tag = "AI";

        // The prefab carries both ManPlayer and ManAI, so the role that is not used is disabled.
        man.GetComponent<ManPlayer>().enabled = false;
        ManAI manAI = man.GetComponent<ManAI>();
        manAI.character = characterAI;

        // HP grows with each AI spawned. The first AI (count 0) gets ENDLESS_HP_INIT, the fourth
        // gets ENDLESS_HP_INIT + 3 × ENDLESS_HP_INCREASE, and the value is capped at HPMax.
        float hp = Man.ENDLESS_HP_INIT + AIGenCount * Man.ENDLESS_HP_INCREASE;
        if (hp > Man.HPMax)
        {
            hp = Man.HPMax;
        }
        manAI.HP = hp;
        // Setting HP_BASE to the same value makes the HP bar fill, HP/HP_BASE, start at 1.
        manAI.HP_BASE = hp;

        manAI.players = new List<GameObject>();
        if (!playerDie)
        {
            manAI.players.Add(manPlayer.gameObject);
        }
        aiList.Add(manAI);

        manAI.attackAvoid.Add("AI");

        if (characterAI.id == manPlayer.character.id)
        {
            Man.changeMaterial(man, material1);
        }

        // New men are also registered with the main camera's CameraResize list.
        List<GameObject> mans = Camera.main.GetComponent<CameraResize>().manEntity;
        mans.Add(man);

        allMan.Add(man);

        // The count goes up after the HP calculation, so the first AI uses a count of 0.
        AIGenCount++;

        return man;
    }

    private void hideAttackHP()
    {
        HPSliderAIObj.SetActive(false);
    }

    public void genPlayer()
    {
        Character character = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        GameObject prefab = Resources.Load<GameObject>(character.prefab);
        GameObject man = Instantiate(prefab, new Vector3(-7, 0, 0), Quaternion.identity);
        man.tag = "Player1";

        man.GetComponent<ManAI>().enabled = false;
        manPlayer = man.GetComponent<ManPlayer>();
        manPlayer.character = character;
        manPlayer.HPSlider = HPSliderPlayer;
        manPlayer.updateHPSlider();
        manPlayer.comboTip = comboTip;

        namePlayer.text = character.name;
        headPlayer.overrideSprite = Resources.Load<Sprite>(character.head);

        // On each hit the player lands, the struck man's HP ratio is shown for 3 seconds, for
        // example 30 of 120 gives 0.25. Cancelling the pending hide first restarts the timer, so
        // repeated hits keep the bar visible.
        manPlayer.setAttackListener((Man attackAI, FightCollider targetCollision, FightCollider ownerCollission, Vector3 hitPos) =>
        {
            CancelInvoke("hideAttackHP");
            HPSliderAIObj.SetActive(true);
            HPSliderAI.fillAmount = attackAI.HP / attackAI.HP_BASE;
            Invoke("hideAttackHP", 3);
        });

        List<GameObject> mans = Camera.main.GetComponent<CameraResize>().manEntity;
        mans.Add(man);

        allMan.Add(man);

        // Clears the death flag and gives the new player to every living AI as a target, including
        // AIs spawned while no player existed.
        playerDie = false;

        for (int i = 0; i < aiList.Count; i++)
        {
            aiList[i].players.Add(manPlayer.gameObject);
        }
    }
}
