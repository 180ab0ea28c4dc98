/*
 * Spawns and tracks every fighter in co-op endless mode: two players and a stream of AI opponents.
 * Awake loads two tint materials, spawns the players, then one AI at (0, -4, 0), and only then
 * subscribes to deaths. Each AI death queues genAIDelay, which spawns a replacement a second
 * later, plus one extra at the 7th and 20th kills. As a result, one AI is alive at first, two
 * after the seventh kill and three after the twentieth. allMan lists living fighters for spawn
 * spacing, and aiList lists living AIs so that a resurrection can hand them the new players as
 * targets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TwoEndlessManGenManager : MonoBehaviour {

    public Image HPSliderPlayer1;
    public Image HPSliderPlayer2;
    public Image HPSliderAI1;
    public Image HPSliderAI2;
    public GameObject HPSliderAI1Obj;
    public GameObject HPSliderAI2Obj;
    public CircleImage headPlayer1;
    public CircleImage headPlayer2;
    public Text comboTip1;
    public Text namePlayer1;
    public Text comboTip2;
    public Text namePlayer2;

    public GameObject addCoinPrefab;

    private ManPlayer manPlayer1;
    private ManPlayer manPlayer2;
    /// <summary>
    /// Living fighters that genAIPos keeps new spawns away from; onManEntityDie removes each one
    /// that dies.
    /// </summary>
    private List<GameObject> allMan = new List<GameObject>();

    /// <summary>
    /// Incremented when a replacement spawns, not when the AI dies.
    /// </summary>
    private int AIKilledCount;
    /// <summary>
    /// Counts every AI ever spawned and sets each new AI's starting HP.
    /// </summary>
    private int AIGenCount;
    private int AIGenStep1 = 7;
    private int AIGenStep2 = 20;

    /// <summary>
    /// genAI leaves dead players out of a new AI's target list; genPlayers clears both flags.
    /// </summary>
    private bool player1Die;
    private bool player2Die;

    private List<ManAI> aiList = new List<ManAI>();

    private Material material1;
    private Material material2;

    // Use this for initialization
    void Awake () {

        material1 = Resources.Load<Material>("Material/ColorChange1");
        material2 = Resources.Load<Material>("Material/ColorChange2");

        // Players must exist first, because genAI reads their characters and adds them as targets.
        genPlayers();
        genAI(new Vector3(0, -4, 0));

        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Subscribe(onManEntityDie);
    }

    void OnDestroy()
    {
        EventService.Instance.GetEvent<MessageImp.DIE_MAN>().Unsubscribe(onManEntityDie);
    }

    public void dragBegin1()
    {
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

    void onManEntityDie(Man man)
    {
        allMan.Remove(man.gameObject);

        if (man.gameObject.CompareTag("AI"))
        {
            // Each AI kill schedules a replacement one second later, which counts the kill when it
            // fires, so two kills within a second still reach AIGenStep1/2 once each.
            Invoke("genAIDelay", 1.0f);

            aiList.Remove(man as ManAI);
        }
        else if (man.gameObject.CompareTag("Player1"))
        {
            player1Die = true;
        }
        else if (man.gameObject.CompareTag("Player2"))
        {
            player2Die = true;
        }
    }

    void genAIDelay()
    {
        AIKilledCount++;
        genAI(genAIPos());

        if (AIKilledCount == AIGenStep1 || AIKilledCount == AIGenStep2)
        {
            genAI(genAIPos());
        }


    }

    Vector3 genAIPos(int tries = 0)
    {
        Vector3 pos = Vector3.zero;
        // Integer Random.Range excludes its upper bound, so Range(-1, 1) yields -1 or 0. x is
        // therefore -10 or 0, and y is -5 or 0.
        pos.x = Random.Range(-1, 1) * 10;
        pos.y = Random.Range(-1, 1) * 5;

        foreach (GameObject man in allMan)
        {

            // Retries until the spot is at least 2 units from every fighter. With only four
            // possible spots, all of them may be taken: after 100 tries the last one is used.
            if (Vector3.Distance(pos, man.transform.position) < 2 && tries < 100)
            {
                // Each retry draws a completely new spot and checks it against every fighter
                // again.
                return genAIPos(tries + 1);
            }
        }

        return pos;
    }

    GameObject genAI(Vector3 pos)
    {
        Character characterAI = CharacterManager.getRandomCharacter();
        GameObject AIPrefab = Resources.Load<GameObject>(characterAI.prefab);
        GameObject ai = Instantiate(AIPrefab, pos, Quaternion.identity);

        ai.tag = "AI";
        ai.GetComponent<ManPlayer>().enabled = false;
        ManAI manAI = ai.GetComponent<ManAI>();
        manAI.character = characterAI;
        // The first AI gets ENDLESS_HP_INIT, and the sixth (AIGenCount 5) gets ENDLESS_HP_INIT + 5
        // × ENDLESS_HP_INCREASE, capped at Man.HPMax.
        float hp = Man.ENDLESS_HP_INIT + AIGenCount * Man.ENDLESS_HP_INCREASE;
        if (hp > Man.HPMax)
            hp = Man.HPMax;
        manAI.HP = hp;
        // HP_BASE keeps the starting HP as the denominator for the AI health bar shown by the
        // player attack listeners.
        manAI.HP_BASE = hp;
        // A new AI targets only players that are alive when it spawns.
        manAI.players = new List<GameObject>();
        if (!player1Die)
            manAI.players.Add(manPlayer1.gameObject);
        if (!player2Die)
            manAI.players.Add(manPlayer2.gameObject);
        manAI.attackAvoid.Add("AI");

        // AIs that share a character with either player get material2, which keeps them distinct
        // from the material1 tint used for player 2.
        if (characterAI.id == manPlayer1.character.id || characterAI.id == manPlayer2.character.id)
            Man.changeMaterial(ai,material2);

        aiList.Add(manAI);

        // The camera's list and allMan, used for spawn spacing, each get every new fighter.
        List<GameObject> manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        manEntity.Add(ai);

        allMan.Add(ai);

        AIGenCount++;

        return ai;
    }

    /// <summary>
    /// Invoked three seconds after the last hit reported by player 1's attack listener.
    /// </summary>
    void hideAttackHP1()
    {
        HPSliderAI1Obj.SetActive(false);
    }

    void hideAttackHP2()
    {
        HPSliderAI2Obj.SetActive(false);
    }

    /// <summary>
    /// Called from Awake and from resurrection. Each call creates new player objects and rewires
    /// the UI to them.
    /// </summary>
    public void genPlayers()
    {
        player1Die = false;
        player2Die = false;
        Character player1 = CharacterManager.findCharacterById(Data.getCharacterPlayer1());
        GameObject player1Prefab = Resources.Load<GameObject>(player1.prefab);
        GameObject player1Clone = Instantiate(player1Prefab, new Vector3(-7f, 0, 0), Quaternion.identity);
        player1Clone.tag = "Player1";
        player1Clone.GetComponent<ManAI>().enabled = false;
        manPlayer1 = player1Clone.GetComponent<ManPlayer>();
        manPlayer1.character = player1;
        manPlayer1.HPSlider = HPSliderPlayer1;
        // HPSlider is set first, so updateHPSlider works on this player's bar.
        manPlayer1.updateHPSlider();
        manPlayer1.comboTip = comboTip1;
        namePlayer1.text = player1.name;
        headPlayer1.overrideSprite = Resources.Load<Sprite>(player1.head);

        // Each hit cancels the pending hide, shows the bar and fills it with the struck AI's HP
        // over HP_BASE, for example 30/120 = 0.25. The hide is then queued again, so the bar stays
        // up until three seconds after the last hit.
        manPlayer1.setAttackListener((attackAI, targetCollision, ownerCollission, hitPos) =>
        {
            CancelInvoke("hideAttackHP1");
            HPSliderAI1Obj.gameObject.SetActive(true);
            HPSliderAI1.fillAmount = attackAI.HP / attackAI.HP_BASE;
            Invoke("hideAttackHP1", 3);

        });

        // Each player's attackAvoid gets the other player's tag.
        manPlayer1.attackAvoid.Add("Player2");
        List<GameObject> manEntity = Camera.main.GetComponent<CameraResize>().manEntity;
        manEntity.Add(player1Clone);
        allMan.Add(player1Clone);

        Character player2 = CharacterManager.findCharacterById(Data.getCharacterPlayer2());
        GameObject player2Prefab = Resources.Load<GameObject>(player2.prefab);
        GameObject player2Clone = Instantiate(player2Prefab, new Vector3(7f, 0, 0), Quaternion.identity);
        player2Clone.tag = "Player2";
        player2Clone.GetComponent<ManAI>().enabled = false;
        manPlayer2 = player2Clone.GetComponent<ManPlayer>();
        manPlayer2.character = player2;
        manPlayer2.HPSlider = HPSliderPlayer2;
        manPlayer2.updateHPSlider();
        manPlayer2.comboTip = comboTip2;
        namePlayer2.text = player2.name;
        headPlayer2.overrideSprite = Resources.Load<Sprite>(player2.head);

        manPlayer2.setAttackListener((attackAI, targetCollision, ownerCollission, hitPos) =>
        {
            CancelInvoke("hideAttackHP2");
            HPSliderAI2Obj.gameObject.SetActive(true);
            HPSliderAI2.fillAmount = attackAI.HP / attackAI.HP_BASE;
            Invoke("hideAttackHP2", 3);

        });

        manPlayer2.attackAvoid.Add("Player1");

        // A player 2 using the same character as player 1 gets material1 so the two look
        // different.
        if (player2.id == manPlayer1.character.id)
            Man.changeMaterial(player2Clone,material1);

        manEntity.Add(player2Clone);
        allMan.Add(player2Clone);

        // On the Awake call aiList is empty. After a resurrection, the AIs still alive receive
        // both new players as targets.
        for (int i = 0; i < aiList.Count; i++)
        {
            aiList[i].players.Add(manPlayer1.gameObject);
            aiList[i].players.Add(manPlayer2.gameObject);
        }


    }
}
