using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Level select filtered by tag, opened from its button. Lists one entry per level that has every
/// tag of the mask; pressing an entry plays that level.
/// </summary>
public class LevelSelectByTagMenu : SimpleMenu<LevelSelectByTagMenu>
{
    [SerializeField, LevelTagBitmaskDropdown] private int tags;
    [SerializeField] private Button buttonPrefab;
    [SerializeField] private RectTransform contentRect;

    public override void OnAfterInitialized(bool preload = false)
    {
        while (contentRect.childCount > 0)
        {
            DestroyImmediate(contentRect.GetChild(0).gameObject);
        }

        foreach (string levelId in SingletonScriptableObject<LevelTagStorageScriptableObject>.Instance.GetLevelIdsByTag(tags))
        {
            Button button = Instantiate(buttonPrefab, contentRect);
            // Named after the level so the entry can be told apart from the others.
            button.name = LevelDataHandler.GetLevelData(levelId).name;
            button.GetComponentInChildren<Text>().text = button.name;
            button.onClick.AddListener(() => PlayLevel(levelId));
        }

        if (contentRect.childCount > 0)
        {
            EventSystem.current.SetSelectedGameObject(contentRect.GetChild(0).gameObject);
        }
    }

    private void PlayLevel(string levelId)
    {
        Hide();
        MainMenu.Hide();

        // The chosen level plays on its own, without a sheet or overrides left from before.
        Singleton<GameManager>.Instance.ResetOverrides();
        Singleton<GameManager>.Instance.LoadLevel(Singleton<GameManager>.Instance.CurrentLevelId, levelId, Singleton<GameManager>.Instance.MainPlayerRef.transform.position - Vector3.up, GameManager.GameState.playing);
    }
}
