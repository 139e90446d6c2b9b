/*
 * Runs a turn-based battle. Start spawns two snowspiker prefabs from Resources at fixed positions
 * and builds TurnOrder with both enemies first and the player last. Update checks every frame
 * whose turn it is. On an enemy's turn it enables that enemy's attack through EnemystatManager and
 * waits until the attack turns itself off. On the player's turn it keeps the battle menu, the
 * fight menu and the EventSystem selection in step. The public methods are called by menu buttons,
 * and each action that ends the player's turn sets done and calls nextturn.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Battlemanager : MonoBehaviour
{
    /// <summary>
    /// Index into TurnOrder of whoever acts now; nextturn keeps it between 0 and TurnOrder.Count -
    /// 1.
    /// </summary>
    private int turn;
    /// <summary>
    /// Set once the current enemy's attack has been started, so that when its attack behaviour
    /// reports disabled again, Update advances the turn instead of starting a second attack.
    /// </summary>
    private bool attacked;
    public GameObject player;
    /// <summary>
    /// Raised on a player frame that still has done set, and cleared whenever an enemy starts an
    /// attack; if it is still set when the player branch runs with done false, the application
    /// quits.
    /// </summary>
    private bool deathtoall;
    private bool done;
    public GameObject fightbutton;
    public GameObject pointer;

    public GameObject battlemenu;
    public GameObject fightmenu;

    GameObject enemy1;
    GameObject enemy2;
    GameObject enemy3;
    public GameObject enem1d;
    public GameObject enem2d;
    public GameObject enem3d;

    /// <summary>
    /// Enemies in spawn order followed by the player, so with two enemies the cycle is enemy1,
    /// enemy2, player.
    /// </summary>
    private List<GameObject> TurnOrder = new List<GameObject>();
    private bool errorsaver;
    // Start is called before the first frame update
    void Start()
    {
        Vector3 enem1 = new Vector3(5.5f, -3.5f, 0);
        Vector3 enem2 = new Vector3(5.5f, -1.5f, 0);
        Vector3 enem3 = new Vector3(7.5f, -2.5f, 0);
        GameObject enem1spawn = (GameObject)Resources.Load("enemy/snowspiker/snowspiker", typeof(GameObject));
        enemy1 = Instantiate(enem1spawn, enem1, Quaternion.identity);
        TurnOrder.Add(enemy1);
        // Puts the prefab name, right-aligned with a TextMeshPro rich-text tag, into the first
        // text under the target button, then hides that text until the button is highlighted.
        enem1d.GetComponentsInChildren<TMP_Text>()[0].text = "<align=\"right\">" + enem1spawn.name;

        enem1d.GetComponentInChildren<TMP_Text>().gameObject.SetActive(false);
        GameObject enem2spawn = (GameObject)Resources.Load("enemy/snowspiker/snowspiker", typeof(GameObject));
        enemy2 = Instantiate(enem2spawn, enem2, Quaternion.identity);
        TurnOrder.Add(enemy2);
        enem2d.GetComponentsInChildren<TMP_Text>()[0].text = "<align=\"right\">" + enem2spawn.name;
        enem2d.GetComponentInChildren<TMP_Text>().gameObject.SetActive(false);

        TurnOrder.Add(player);
        // Starts with the fight button selected so keyboard or controller navigation has a target
        // on the first player turn.
        EventSystem.current.SetSelectedGameObject(fightbutton);
        battlemenu.SetActive(false);
        fightmenu.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // The tag decides the branch: only the object tagged Player gets the menu logic, and every
        // other entry is treated as an enemy and must carry an EnemystatManager.
        if (TurnOrder[turn].tag == "Player")
        {
            // Hides the first child of both target buttons every player frame; the selected one is
            // shown again further down, so only the highlighted target shows its label.
            enem2d.transform.GetChild(0).gameObject.SetActive(false);
            enem1d.transform.GetChild(0).gameObject.SetActive(false);
            if (done == true) {
                battlemenu.SetActive(false);
                
                deathtoall = true;
                
            }
            else
            {
                
                if (deathtoall == true)
                {
                    Application.Quit();
                }
                
                if (fightmenu.activeSelf == true) {
                // errorsaver is set only by fight(), so the first live enemy is selected once, or
                // again when a click on empty space clears the selection, skipping a dead enemy1
                // whose button was deactivated.
                if (errorsaver == true || EventSystem.current.currentSelectedGameObject == null)
                {
                    // Picks enemy1's button if it still has hp, otherwise enemy2's; with both dead
                    // the selection is left as it was.
                    if (enemy1.gameObject.GetComponent<EnemystatManager>().hp >= 1)
                    {
                        EventSystem.current.SetSelectedGameObject(enem1d);
                    }
                    else if (enemy2.gameObject.GetComponent<EnemystatManager>().hp >= 1)
                    {
                        EventSystem.current.SetSelectedGameObject(enem2d);

                    }

                    
                    errorsaver = false;
                    Debug.Log(EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TMP_Text>(true).gameObject.name);
                }
                // Re-shows the label of whichever target is selected after the blanket hide above.
                EventSystem.current.currentSelectedGameObject.transform.GetChild(0).gameObject.SetActive(true);
                Debug.Log("good");
                }
                else
                {
                    Debug.Log("wrong");
                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        EventSystem.current.SetSelectedGameObject(fightbutton);
                    }
                    // Moves the pointer to the selected menu button's height, keeping its own x,
                    // so it tracks navigation through the battle menu.
                    pointer.transform.position = new Vector3(pointer.transform.position.x, EventSystem.current.currentSelectedGameObject.transform.position.y, 0);
                    battlemenu.SetActive(true);
                }

            }
        }
        else
        {
            // An enemy turn clears done, so the next player turn starts with the menu active
            // again.
            done = false;
            // checkAttack is false both before the attack starts and after the attack behaviour
            // disables itself; attacked tells the two apart.
            if (TurnOrder[turn].gameObject.GetComponent<EnemystatManager>().checkAttack() == false)
            {
                // A dead enemy (hp below 1) is skipped straight to the next turn without
                // attacking.
                if (attacked == true || TurnOrder[turn].gameObject.GetComponent<EnemystatManager>().hp < 1)
                {
                    attacked = false;
                    nextturn();
                }
                else
                {
                    TurnOrder[turn].gameObject.GetComponent<EnemystatManager>().startAttack();
                    deathtoall = false;
                    attacked = true;
                }
                
            }

        }
    }
    /// <summary>
    /// Advances to the next entry and wraps, so with three entries turn goes 0, 1, 2, then back to
    /// 0. Reselecting the fight button here means the player's next turn opens with it focused.
    /// </summary>
    private void nextturn()
    {
        
        EventSystem.current.SetSelectedGameObject(fightbutton);
        
        if (turn >= TurnOrder.Count-1) {
        turn = 0;    
        }
        else 
        {
            turn += 1;
        }
    }
    /// <summary>
    /// Darkens the player sprite for three seconds, sets it red, then ends the player's turn.
    /// </summary>
    IEnumerator Fight()
    {
        player.GetComponent<SpriteRenderer>().color = Color.black;
        yield return new WaitForSeconds(3f);
        player.GetComponent<SpriteRenderer>().color = Color.red;
        done = true;
        nextturn();
    }
    /// <summary>
    /// Swaps the battle menu for the fight menu and focuses the first target button.
    /// </summary>
    public void openfightmenu(){
        battlemenu.SetActive(false);
        Debug.Log("checkpoint");
        fightmenu.SetActive(true);
        Debug.Log("rahhh");
        EventSystem.current.SetSelectedGameObject(enem1d);
    }

    public void fight(){
        errorsaver = true;
        EventSystem.current.SetSelectedGameObject(enem1d);
        openfightmenu();
        
    }

    /// <summary>
    /// Ends the player's turn without an action.
    /// </summary>
    public void pass(){
        done = true;
        battlemenu.SetActive(false);
        nextturn();
    }
    /// <summary>
    /// Deals 4 damage to enemy1 and, once its hp drops below 1, hides its target button so it can
    /// no longer be chosen; a 10 hp enemy falls to 6, 2, then -2 on the third hit.
    /// </summary>
    public void hurt1(){
        done = true;
        fightmenu.SetActive(false);
        enemy1.gameObject.GetComponent<EnemystatManager>().hp-=4;
        if (enemy1.gameObject.GetComponent<EnemystatManager>().hp < 1)
        {
            enem1d.SetActive(false);
        }
        nextturn();
    }
    /// <summary>
    /// Same as hurt1 but for enemy2: 4 damage, with its button hidden once hp is below 1.
    /// </summary>
    public void hurt2(){
        
        done = true;
        enemy2.gameObject.GetComponent<EnemystatManager>().hp-=4;
        fightmenu.SetActive(false);
        if (enemy2.gameObject.GetComponent<EnemystatManager>().hp < 1)
        {
            enem2d.SetActive(false);
        }
        nextturn();
        
}
    /// <summary>
    /// Deals 1 damage to enemy3 and ends the turn.
    /// </summary>
    public void hurt3(){
        done = true;
        enemy3.gameObject.GetComponent<EnemystatManager>().hp-=1;
        fightmenu.SetActive(false);
        nextturn();
    }
}
