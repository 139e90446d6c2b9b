/*
 * Drives one snowspiker attack each time the component is enabled. OnEnable finds the object
 * tagged spawner and starts spawnattack, which picks one of four patterns, runs it as a coroutine
 * and finally disables the component. The enabled flag is therefore the running signal that
 * EnemystatManager.checkAttack reads when this component is its attacks behaviour. Patterns either
 * move the enemy itself with MoveOverTime, dropping ground spikes, or reposition the shared
 * spawner and instantiate ice balls at it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class attack_snowspiker : MonoBehaviour
{
    public GameObject iceball;
    public GameObject groundspike;
    public Animator animator;
    GameObject spawner;
    private void OnEnable(){
       spawner = GameObject.FindWithTag("spawner");
       StartCoroutine(spawnattack());
    }
    public IEnumerator spawnattack(){ 
        // The int overload excludes the upper bound, so chosenattack is 1 to 4, one per pattern.
        int chosenattack = Random.Range(1,5);
        Debug.Log(chosenattack);
        if(chosenattack == 1){
            animator.SetBool("submerge_attack", true);
            // The start position is saved so the enemy can return to it at the end of the submerge
            // pattern.
            Vector3 curpos = gameObject.transform.position;
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < 6; i++){
                // Random.Range(0,3) gives 0, 1 or 2, and subtracting 3.5 turns that into row y
                // -3.5, -2.5 or -1.5, the same rows the player's grid uses.
                float randompos = Random.Range(0,3);
                float randompos2 = Random.Range(-4,-7);

                randompos -= 3.5f;
                randompos2 -= 0.5f;
                // The first leg, from the enemy's home side, runs at speed 3; later hops between
                // cells run at speed 1.
                if (i == 0)
                {
                    yield return StartCoroutine(MoveOverTime(new Vector3(randompos2, randompos, curpos.z), 3f));
                }
                else
                {
                    yield return StartCoroutine(MoveOverTime(new Vector3(randompos2, randompos, curpos.z), 1f));
                }
                // A ground spike is left at each of the six cells the enemy visits.
                GameObject spawnedgroundspike = Instantiate(groundspike);
                spawnedgroundspike.transform.position = gameObject.transform.position;
                
            }
            // Leaves along the current row to x -11.38, then jumps to 13 units right of its start
            // and slides back in to the saved position.
            yield return StartCoroutine(MoveOverTime(new Vector3(-11.38f, gameObject.transform.position.y, curpos.z), 8f));
            gameObject.transform.position = new Vector3(curpos.x+13f, curpos.y, curpos.z);
            yield return StartCoroutine(MoveOverTime(curpos, 8f));
            animator.SetBool("submerge_attack", false);

        } else if (chosenattack == 2)
        {
            for(int i = 0; i < 6; i++){
                float randompos = Random.Range(0,3);
                randompos -= 3.5f;
                spawner.transform.position = new Vector3(6.5f, randompos, 0);
                // The rotation is reset each time because pattern 4 leaves the shared spawner
                // turned 90 degrees.
                spawner.transform.rotation = Quaternion.Euler(0,0,0);

                // This ice ball is not given the spawner's rotation, so it keeps the prefab's own.
                GameObject spawnedicecube = Instantiate(iceball);
                spawnedicecube.transform.position = spawner.transform.position;
                
                
                yield return new WaitForSeconds(1f);
            }
        }else if(chosenattack == 3){
            // Same row fire as pattern 2, but 24 shots 0.4 seconds apart.
            for(int i = 0; i < 24; i++){ 
                float randompos = Random.Range(0,3);
                randompos -= 3.5f;
                spawner.transform.position = new Vector3(6.5f, randompos, 0);
                spawner.transform.rotation = Quaternion.Euler(0,0,0);

                GameObject spawnedicecube = Instantiate(iceball);
                spawnedicecube.transform.position = spawner.transform.position;
                spawnedicecube.transform.rotation = spawner.transform.rotation;
                yield return new WaitForSeconds(0.4f);
            }
        }else if(chosenattack == 4){
            for (int i = 0; i < 12; i++){
                float randompos = Random.Range(-4,-7);
                randompos -= 0.5f;
                spawner.transform.position = new Vector3(randompos, 5f, 0);
                // Spawns from above at y 5, turned 90 degrees about z.
                spawner.transform.rotation = Quaternion.Euler(0,0,90);

                GameObject spawnedicecube = Instantiate(iceball);
                spawnedicecube.transform.position = spawner.transform.position;
                spawnedicecube.transform.rotation = spawner.transform.rotation;


                yield return new WaitForSeconds(0.7f);
            }
        }
        // The other patterns wait three more seconds so the last projectiles can travel before the
        // turn ends; the submerge pattern ends when the enemy is back home.
        if (chosenattack != 1)
        {
            yield return new WaitForSeconds(3f);
        }
        // Disabling the component is what lets checkAttack return false and the battle move on;
        // OnEnable starts a fresh attack next time.
        this.enabled = false;
    }

    /// <summary>
    /// Moves the enemy along x first, then y, each at moveSpeed units per second, snapping to the
    /// target once within 0.01; at 60 frames per second and speed 3, each step is 0.05 units.
    /// </summary>
    IEnumerator MoveOverTime(Vector3 targetPosition, float moveSpeed)
    {
        while (Mathf.Abs(gameObject.transform.position.x - targetPosition.x) > 0.01f)
        {
            float step = moveSpeed * Time.deltaTime;
            gameObject.transform.position = new Vector3(Mathf.MoveTowards(gameObject.transform.position.x, targetPosition.x, step),
                                gameObject.transform.position.y, gameObject.transform.position.z);
            if (gameObject.transform.position.x != targetPosition.x)
            {
                Vector3 moveDirection = new Vector3(targetPosition.x - gameObject.transform.position.x, 0f, 0f);

                if (moveDirection != Vector3.zero)
                {
                    // Atan2 gives 180 for a leftward move and 0 for a rightward one, so adding 180
                    // gives z rotation 360 (same as 0) moving left and 180 moving right.
                    float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                    gameObject.transform.rotation = Quaternion.Euler(0f, 0f, angle + 180f);
                }
            }

            yield return null;
        }

        gameObject.transform.position = new Vector3(
            targetPosition.x,
            gameObject.transform.position.y,
            gameObject.transform.position.z
        );

        // Then, move along the Y axis
        while (Mathf.Abs(gameObject.transform.position.y - targetPosition.y) > 0.01f)
        {
            float step = moveSpeed * Time.deltaTime;
            gameObject.transform.position = new Vector3(
                gameObject.transform.position.x,
                Mathf.MoveTowards(gameObject.transform.position.y, targetPosition.y, step),
                gameObject.transform.position.z
            );

            // Only rotate if moving occurred
            if (gameObject.transform.position.y != targetPosition.y)
            {
                Vector3 moveDirection = new Vector3(0f, targetPosition.y - gameObject.transform.position.y, 0f);

                if (moveDirection != Vector3.zero)
                {
                    // Upward gives 90 + 180 = 270 and downward gives -90 + 180 = 90 degrees.
                    float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                    gameObject.transform.rotation = Quaternion.Euler(0f, 0f, angle + 180f);
                }
            }

            yield return null;
        }

        // Finally, snap to exact target Y
        gameObject.transform.position = new Vector3(
            gameObject.transform.position.x,
            targetPosition.y,
            gameObject.transform.position.z
        );
    }
}
