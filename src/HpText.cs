/*
 * Tracks and displays the player's base HP. SubtractHp removes damage and refreshes the label, and
 * when hp lands on zero it opens the SaveMe offer. OnSaveMe restores full HP.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class HpText : MonoBehaviour
{
    private static HpText instance;
    public static HpText Instance {
        get {
            if (instance == null) {
                instance = GameObject.Find("HpText").GetComponent<HpText>();
            }
            return instance;
        }
    }

    public void OnDestroy() {
        instance = null;
    }

    Vector3 startPos;
    int hp = Game.PLAYER_INITIAL_HP;

    void Start()
    {
        Vector3 startPos = transform.localPosition;
        Camera cam = Camera.main;
        // Updates the camera first so that orthographicSize and aspect are current. With
        // orthographicSize 640 and aspect 1.5, width is 960, so x becomes -960 + startPos.x + 600.
        cam.GetComponent<CameraController>().Update();
        float height = cam.orthographicSize;
        float width = height * cam.aspect;
        transform.localPosition = new Vector3(
            -width + startPos.x + 600,
            startPos.y,
            startPos.z
        );

        // Subtracting zero writes the initial HP to the label without playing a sound or
        // vibrating.
        SubtractHp(0);
    }

    void Update() { }

    public void OnSaveMe() {
        hp = Game.PLAYER_INITIAL_HP;
        GetComponent<SpriteText>().Text = "" + hp;
    }

    /// <summary>
    /// newHp is the amount to remove, not the resulting HP. Sound and vibration happen only when it
    /// is positive.
    /// </summary>
    public void SubtractHp(int newHp)
    {
        if (newHp > 0 && PauseGame.vibration)
            Handheld.Vibrate();

        if (newHp > 0 && !Game.Instance.gameOver) {
            SoundsContainer.Instance.baseDamage.PlayOneShot(SoundsContainer.Instance.baseDamage.clip);
        }

        hp -= newHp;

        // A result below zero leaves the label unchanged.
        if (hp >= 0)
        {
            GetComponent<SpriteText>().Text = "" + hp;
        }
        // SaveMe opens only when hp equals exactly 0. For example, 2 hp minus 3 gives -1, which
        // does not open it.
        if (hp == 0) { // player lose
            SaveMe.Instance.Show();
        }
    }

    public bool BaseIsDestroyed() {
        return hp <= 0;
    }

    public int GetHP() {
        return hp;
    }
}
