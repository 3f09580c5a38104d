/*
 * Runs the first-level tutorial as a state machine. Gameplay code calls the On... handlers, and
 * each handler advances State only when it matches the expected step; it then pops in the next
 * hint and shrinks the previous one away. Level 0 is the only level where the tutorial runs, and
 * any other level disables it in Start. The barrier and crystal-crusher hints ignore State: each
 * appears one second after its trigger and hides four seconds later. Each content array holds one
 * child per language, and only the child at the chosen language index is shown.
 */
using UnityEngine;

public class HintManager : MonoBehaviour
{

    private static HintManager instance;

    private enum State
    {
        DISABLED,
        NOT_STARTED,
        DRAG_BANK_1_ON_BOARD,
        DRAG_BANK_2_ON_BOARD,
        COLLECT_MORE_CASH,
        DRAG_TOWER_1_ON_BOARD,
        DRAG_TOWER_2_ON_BOARD,
        PROTECT_BASE
    }
    /// <summary>
    /// Start switches this to DISABLED when the current level is not 0, which turns every
    /// state-guarded handler into a no-op.
    /// </summary>
    State state = State.NOT_STARTED;
    public static HintManager Instance {
        get {
            if (instance == null) {
                instance = GameObject.Find("HintManager").GetComponent<HintManager>();
            }
            return instance;
        }
    }

    public void OnDestroy() {
        instance = null;
    }

    public GameObject hintDragBankOnBoard;
    public GameObject hintCollectMoreCash;
    public GameObject hintDragTowerOnBoard;
    public GameObject hintProtectBase;
    public GameObject hintBarrier;
    public GameObject hintCrystalCrusher;
    public GameObject[] hintDragBankOnBoardContent;
    public GameObject[] hintCollectMoreCashContent;
    public GameObject[] hintDragTowerOnBoardContent;
    public GameObject[] hintProtectBaseContent;
    public GameObject[] hintBarrierContent;

    public GameObject simpleTowerButton;
    public GameObject bankTowerButton;

    /// <summary>
    /// Used as an index into the content arrays. Start overwrites the initial value with a Language
    /// enum value chosen from the JSON "language" setting.
    /// </summary>
    int language = 1; // 0 - english; 1 - other
    void Start()
    {
        if (MenuState.jsonParamsRoot.GetString("language") == "english")
        {
            language = (int)Language.EN;
        } else 
        {
            language = (int)Language.RU;
        }

        // All hints start hidden, and each one is activated only when its step is reached.
        hintDragBankOnBoard.SetActive(false);
        hintCollectMoreCash.SetActive(false);
        hintDragTowerOnBoard.SetActive(false);
        hintProtectBase.SetActive(false);
        hintBarrier.SetActive(false);
        hintCrystalCrusher.SetActive(false);

        // Enables only the element whose index equals language. For example, language 0 shows
        // element 0 and hides all the others.
        for (int i = 0; i < hintDragBankOnBoardContent.Length; i++)
        {
            hintDragBankOnBoardContent[i].SetActive(i == language);
        }
        for (int i = 0; i < hintCollectMoreCashContent.Length; i++)
        {
            hintCollectMoreCashContent[i].SetActive(i == language);
        }
        for (int i = 0; i < hintDragTowerOnBoardContent.Length; i++)
        {
            hintDragTowerOnBoardContent[i].SetActive(i == language);
        }
        for (int i = 0; i < hintProtectBaseContent.Length; i++)
        {
            hintProtectBaseContent[i].SetActive(i == language);
        }
        for (int i = 0; i < hintBarrierContent.Length; i++)
        {
            hintBarrierContent[i].SetActive(i == language);
        }

        if (Game.Instance.GetCurrentLevel() != 0)
        {
            state = State.DISABLED;
        }
    }

    /// <summary>
    /// Plays the popup sound, then scales the object from half size to full size with an elastic
    /// overshoot.
    /// </summary>
    void Bump(GameObject go)
    {
        SoundsContainer.Instance.popup.PlayOneShot(SoundsContainer.Instance.popup.clip);

        go.transform.localScale = new Vector3(.5f, .5f, .5f);
        LeanTween.scale(go, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
    }
    void Hide(GameObject go)
    {
        // Deactivate runs only after the shrink completes, so the hint stays active while it
        // animates out.
        LeanTween.scale(go, Vector3.zero, .4f).setEase(LeanTweenType.easeInSine).setOnComplete(Deactivate, go);
    }
    void Deactivate(System.Object go)
    {
        (go as GameObject).SetActive(false);
    }

    public void OnFinishStartAnim() 
    {
        if (state != State.NOT_STARTED) return;

        state = State.DRAG_BANK_1_ON_BOARD;
        hintDragBankOnBoard.SetActive(true);
        Bump(hintDragBankOnBoard);
    }
    /// <summary>
    /// The first bank drop only advances the step. The second drop hides the bank button, switches
    /// to the cash hint and shrinks the bank hint.
    /// </summary>
    public void OnDropTowerBank()
    {
        if (state == State.DRAG_BANK_1_ON_BOARD)
        {
            state = State.DRAG_BANK_2_ON_BOARD;
        }
        else if (state == State.DRAG_BANK_2_ON_BOARD)
        {
            bankTowerButton.GetComponent<TowerButton>().Hide(true);

            state = State.COLLECT_MORE_CASH;
            hintCollectMoreCash.SetActive(true);
            Bump(hintCollectMoreCash);
            Hide(hintDragBankOnBoard);
        }
    }

    public void OnCollectEnoughCash()
    {
        if (state != State.COLLECT_MORE_CASH) return;

        simpleTowerButton.GetComponent<TowerButton>().Hide(false);
 
        state = State.DRAG_TOWER_1_ON_BOARD;
        hintDragTowerOnBoard.SetActive(true);
        Bump(hintDragTowerOnBoard);
        Hide(hintCollectMoreCash);
    }

    public void OnDropTowerSimple()
    {
        if (state == State.DRAG_TOWER_1_ON_BOARD)
        {
            state = State.DRAG_TOWER_2_ON_BOARD;
        }
        else if (state == State.DRAG_TOWER_2_ON_BOARD)
        {
            bankTowerButton.GetComponent<TowerButton>().Hide(false);
            state = State.PROTECT_BASE;
            hintDragTowerOnBoard.SetActive(false);
            hintProtectBase.SetActive(true);
            Bump(hintProtectBase);
            Hide(hintDragTowerOnBoard);

            // After four seconds HideProtectBase sets DISABLED, which ends the tutorial. Invoke
            // looks the method up by its string name, so the string must match the method's name
            // exactly.
            Invoke("HideProtectBase", 4);
        }
    }

    void HideProtectBase()
    {
        state = State.DISABLED;
        Hide(hintProtectBase);
    }

    public void OnEnterFirstLevelWithBarrier()
    {
        // Runs independently of State, so it works on any level where it is called.
        Invoke("ShowBarrier", 1);
    }

    void ShowBarrier()
    {
        hintBarrier.SetActive(true);
        Bump(hintBarrier);
        Invoke("HideBarrier", 4);
    }

    void HideBarrier()
    {
        Hide(hintBarrier);
    }

    public void OnEnterFirstLevelWithCrystalCrusher() {
        Invoke("ShowCrystalCrusher", 1);
    }

    void ShowCrystalCrusher() {
        hintCrystalCrusher.SetActive(true);
        Bump(hintCrystalCrusher);
        Invoke("HideCrystalCrusher", 4);
    }

    void HideCrystalCrusher() {
        Hide(hintCrystalCrusher);
    }
}
