/*
 * Keeps one persistent cursor object across scenes and swaps the hardware cursor each frame. It
 * shows the press texture while the left button is held, the hover texture over UI, and the normal
 * texture otherwise. The EventSystem is looked up again on every scene load, so Update always
 * queries the one in the current scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CursorSettings : MonoBehaviour
{
    public bool isOriginal;
    EventSystem es;
    public Texture2D normalCursor;
    public Texture2D hoverCursor;
    public Texture2D pressCursor;

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        es = FindObjectOfType<EventSystem>();
    }

    // Start is called before the first frame update
    void Start()
    {
        es = FindObjectOfType<EventSystem>();

        foreach(CursorSettings cs in FindObjectsOfType<CursorSettings>())
        {
            // A newly loaded duplicate still has isOriginal false, so it destroys itself when it
            // finds any other instance.
            if(cs.gameObject != this.gameObject && !isOriginal)
            {
                Destroy(this.gameObject);
            }
        }
        
        SceneManager.sceneLoaded += OnSceneLoaded;
        isOriginal = true;
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (!es) return;

        if(es.IsPointerOverGameObject() && !Input.GetMouseButton(0))
        {
            Cursor.SetCursor(hoverCursor, Vector2.zero, CursorMode.Auto);
        }
        else if (Input.GetMouseButton(0))
        {
            Cursor.SetCursor(pressCursor, Vector2.zero, CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(normalCursor, Vector2.zero, CursorMode.Auto);
        }

    }
}
