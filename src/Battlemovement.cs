/*
 * Snaps the battle avatar each frame to one cell of a three-by-three grid centred on (-5.5, -2.5)
 * with one-unit spacing, chosen from the W/A/S/D keys held; with no key held it returns to the
 * centre.
 */
using UnityEngine;

public class Battlemovement : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        // Two-key corners are tested before single keys, otherwise the single-key branches would
        // catch them; W and A together give (-6.5, -1.5), the top-left cell.
        if (Input.GetKey("w") && Input.GetKey("a"))
        {
            transform.position = new Vector3(-6.5f, -1.5f, 0);
        }
        else if (Input.GetKey("a") && Input.GetKey("s"))
        {
            transform.position = new Vector3(-6.5f, -3.5f, 0);
        }
        else if (Input.GetKey("d") && Input.GetKey("s"))
        {
            transform.position = new Vector3(-4.5f, -3.5f, 0);
        }
        else if (Input.GetKey("d") && Input.GetKey("w"))
        {
            transform.position = new Vector3(-4.5f, -1.5f, 0);
        }
        else if (Input.GetKey("w"))
        {
            transform.position = new Vector3(-5.5f, -1.5f, 0);
        }
        else if (Input.GetKey("a"))
        {
            transform.position = new Vector3(-6.5f, -2.5f, 0);
        }
        else if (Input.GetKey("s"))
        {
            transform.position = new Vector3(-5.5f, -3.5f, 0);
        }
        else if (Input.GetKey("d"))
        {
            transform.position = new Vector3(-4.5f, -2.5f, 0);
        }
        else
        {
            transform.position = new Vector3(-5.5f, -2.5f, 0);
        }
    }
}
