using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class groundfireactivator : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Activatedamagebox());
        Destroy(gameObject, 4f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The hit box is enabled only after a 3 second warning, and the object is destroyed 1 second
    /// later.
    /// </summary>
    IEnumerator Activatedamagebox(){
        yield return new WaitForSeconds(3f);
        gameObject.GetComponent<SpriteRenderer>().color = new Color32(121, 0, 147, 255);
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }
}
