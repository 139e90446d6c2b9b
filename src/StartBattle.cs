using UnityEngine;
using UnityEngine.SceneManagement;

public class StartBattle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Any trigger contact loads the battle scene, which must be in the build as "battle1".
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision){
           SceneManager.LoadSceneAsync("battle1");
    }
}
