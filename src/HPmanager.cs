/*
 * Tracks the player's hp in battle: each trigger contact takes one point, updates the counter text
 * as the value over 10, ducks the music and plays the hurt sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HPmanager : MonoBehaviour
{
    public int hp = 10;
    public TMP_Text hpcount;
    public AudioSource damagePlayerSFX;
    public AudioSource OST;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D collision){
            hp-=1;
            hpcount.text = hp.ToString() + "/10";
            StartCoroutine(silence());
            damagePlayerSFX.Play();
            // Counting down by one from 10, hp reaches exactly 0, which quits the application.
            if(hp == 0){
                Application.Quit();
            }
            
        

    }
    
    /// <summary>
    /// Halves the music volume for the length of the hurt clip, then restores it to full.
    /// </summary>
    IEnumerator silence(){

        OST.volume = 0.5f;
        
        yield return new WaitForSeconds(damagePlayerSFX.clip.length);
        OST.volume = 1f;
    }
}
