/*
 * Blocks game input by activating this object and restores input by deactivating it. A static
 * accessor finds the scene object by name and caches it until the object is destroyed.
 */
using UnityEngine;

public class GameInputLocker : MonoBehaviour {

    private static GameInputLocker instance;
    public static GameInputLocker Instance
    {
        get
        {
            if (instance == null) {
                instance = GameObject.Find("GameInputLocker").GetComponent<GameInputLocker>();
            }
            return instance;
        }
    }

    public void OnDestroy() {
        instance = null;
    }

    void Start() {
        // Reading Instance caches this component before the object deactivates itself, because
        // GameObject.Find only returns active objects.
        var locker = GameInputLocker.Instance;
        gameObject.SetActive(false);
    }

    public static void LockInput()
    {
        Instance.gameObject.SetActive(true);
    }
    
    public static void UnlockInput()
    {
        Instance.gameObject.SetActive(false);
    }
}
