/*
 * Opens and closes the level editor's menu and hands the running editor to each
 * LevelEditorUIElement under it. Show must run before SetAlpha, since SetAlpha reads the
 * instance's CanvasGroup, which Awake caches.
 */
using UnityEngine;


public class LevelEditorUI : Menu<LevelEditorUI>
{
    public RuntimeLevelEditor levelEditor { get; private set; }

    private CanvasGroup canvasGroup;

    protected override void Awake()
    {
        base.Awake();

        canvasGroup = GetComponent<CanvasGroup>();
    }

    void OnEnable()
    {
        // Unsubscribing first keeps only one subscription if OnEnable runs again.
        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;
        GameManager.OnGameStateChange += GameManager_OnGameStateChange;
    }

    void OnDisable()
    {
        GameManager.OnGameStateChange -= GameManager_OnGameStateChange;
        Debug.Log("LevelEditorUI getting disabled");
    }

    void GameManager_OnGameStateChange(GameManager.GameState prevState, GameManager.GameState currentState)
    {
        if (prevState == GameManager.GameState.editing)
        {
        }
    }

    public static LevelEditorUI Show(RuntimeLevelEditor levelEditor)
    {
        Open();

        Instance.levelEditor = levelEditor;

        // By default this only finds active children, so inactive elements keep their old editor
        // reference.
        LevelEditorUIElement[] uiElements = Instance.GetComponentsInChildren<LevelEditorUIElement>();
        foreach(LevelEditorUIElement ui in uiElements)
        {
            ui.SetLevelEditorRef(levelEditor);
        }

        return Instance;
    }

    public static void Hide()
    {
        Close();
    }
    
    public static void SetAlpha(float alpha)
    {
        // CanvasGroup alpha ranges from 0 to 1 and fades every child together.
        Instance.canvasGroup.alpha = alpha;
    }

    public override void OnBackPressed()
    {
        // The back button does nothing outside the editing state.
        if (Singleton<GameManager>.Instance.CurrentState == GameManager.GameState.editing)
        {
            LevelEditorMenu.Open();
        }
    }
}
