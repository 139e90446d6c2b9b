/*
 * Makes a ground spike harmful only during part of its animation: the object is destroyed after
 * its first clip's length, and the collider is on from frame 6 to frame 13 of that clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spike_activator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Activatedamagebox());
        Destroy(gameObject, gameObject.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length);

    }
   
    // Update is called once per frame
    void Update()
    {
        
    }
    IEnumerator Activatedamagebox(){
        
        var anim = gameObject.GetComponent<Animator>();
        var collider = gameObject.GetComponent<BoxCollider2D>();
        
        AnimationClip clip = anim.runtimeAnimatorController.animationClips[0];
        float animationDuration = clip.length;

        
        // For example, a 12 fps clip of 1 second gives 12 frames of 1/12 s each, so the collider
        // turns on at 0.5 s and off 7/12 s later.
        int totalFrames = Mathf.FloorToInt(clip.frameRate * animationDuration);

        
        float frameDuration = animationDuration / totalFrames;

        
        yield return new WaitForSeconds(frameDuration*6);
        
        collider.enabled = true;
        yield return new WaitForSeconds(frameDuration*7);
        collider.enabled = false;
    }
}
