/*
 * Keeps one persistent Escape handler in bk that walks back through scenes using lastScene. A null
 * value quits, "Start" loads Start and clears it, and any other value loads the Menu and then
 * points at "Start".
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class back : MonoBehaviour
{
    public static back bk;
    [SerializeField]
    string lastScene;

    void Start()
    {
        // The singleton is set in Start, which runs after the Awake calls of the scene's objects,
        // so a duplicate is removed only at that point.
        if(bk != null && bk != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            bk = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            callLastScene();
        }
    }

    void callLastScene()
    {   
        if (lastScene == null)
        {
            Application.Quit();
        }

        
        else if(lastScene == "Start")
        {
            SceneManager.LoadScene("Start");
            lastScene = null;
        }
    
        else
        {
            SceneManager.LoadScene("Menu");
            receiveSceneName("Start");
        }
    }

    public void receiveSceneName(string name)
    {
        lastScene = name;
    }
}
