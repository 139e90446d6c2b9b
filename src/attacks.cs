/*
 * Runs the same enable-driven cycle as the snowspiker attack, but with fireballs. OnEnable finds
 * the spawner, and spawnattack picks one of four patterns with Random.Range(1,5). For each shot it
 * moves the shared spawner to the spawn point and instantiates a projectile there. It then waits
 * three seconds and disables the component so the turn can end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class attacks : MonoBehaviour
{
    public GameObject fireball;
    public GameObject groundfire;
    GameObject spawner;
    private void OnEnable(){
       spawner = GameObject.FindWithTag("spawner");
       StartCoroutine(spawnattack());
    }
    public IEnumerator spawnattack(){ 
        int whichattack = Random.Range(1,5);
        Debug.Log(whichattack);
        if (whichattack == 1){
            // Three fireballs from x 6.5 on a random row (y -3.5, -2.5 or -1.5), one per second.
            for(int i = 0; i < 3; i++){
                float randompos = Random.Range(0,3);
                randompos -= 3.5f;
                spawner.transform.position = new Vector3(6.5f, randompos, 0);
                spawner.transform.rotation = Quaternion.Euler(0,0,0);

                GameObject spawnedfireball = Instantiate(fireball);
                spawnedfireball.transform.position = spawner.transform.position;
                
                yield return new WaitForSeconds(1f);
            }
        }else if (whichattack  == 2){
            // Twelve fireballs on random rows, 0.4 seconds apart.
            for(int i = 0; i < 12; i++){
                float randompos = Random.Range(0,3);
                randompos -= 3.5f;
                spawner.transform.position = new Vector3(6.5f, randompos, 0);
                spawner.transform.rotation = Quaternion.Euler(0,0,0);

                GameObject spawnedfireball = Instantiate(fireball);
                spawnedfireball.transform.position = spawner.transform.position;
                spawnedfireball.transform.rotation = spawner.transform.rotation;
                yield return new WaitForSeconds(0.4f);
            }
        }else if(whichattack == 3){
            for (int i = 0; i < 6; i++){
                float randompos = Random.Range(-4,-7);
                randompos -= 0.5f;
                // Drops six fireballs from y 5, rotated 90 degrees about z, 0.7 seconds apart.
                spawner.transform.position = new Vector3(randompos, 5f, 0);
                spawner.transform.rotation = Quaternion.Euler(0,0,90);

                GameObject spawnedfireball = Instantiate(fireball);
                spawnedfireball.transform.position = spawner.transform.position;
                spawnedfireball.transform.rotation = spawner.transform.rotation;
                yield return new WaitForSeconds(0.7f);
            }
        }else if(whichattack == 4){
            for (int i = 0; i < 6; i++){
                float randompos = Random.Range(0,3);
                float randompos2 = Random.Range(-4,-6);

                randompos -= 3.5f;
                randompos2 -= 0.5f;
                // Places six ground fires at random x and row positions, 0.4 seconds apart.
                spawner.transform.position = new Vector3(randompos2, randompos, 0);
                spawner.transform.rotation = Quaternion.Euler(0,0,0);

                GameObject spawnedgroundfire = Instantiate(groundfire);
                spawnedgroundfire.transform.position = spawner.transform.position;
                spawnedgroundfire.transform.rotation = spawner.transform.rotation;
                yield return new WaitForSeconds(0.4f);
            }
        }
        // This wait runs for every pattern before the component disables itself.
        yield return new WaitForSeconds(3f);
        this.enabled = false;
    }
}
