/*
 * Holds an enemy's hp and attack behaviour; the behaviour's enabled flag starts and reports an
 * attack, and hp below 1 deactivates the enemy.
 */
using UnityEngine;

public class EnemystatManager : MonoBehaviour
{
    public int hp;
    public Behaviour attacks;
    public void startAttack(){
        attacks.enabled = true;
    }
    public bool checkAttack(){
        return attacks.enabled;
    }
    // Update is called once per frame
    void Update()
    {
        if(hp<1){
            gameObject.SetActive(false);
        }
    }
}
