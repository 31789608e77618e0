/*
 * Ties a selectable menu module to a level id. It is interactable only while enabled, and its
 * light badges are refreshed from the level's save data at start and on every save data change.
 * Selected reads and writes the enabled flag of a SelectedModuleBehavior on the same object.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class ModuleBehaviour : MonoBehaviour
{
    public Selectable Selectable { get; private set; }
    public bool Selected { get => GetComponent<SelectedModuleBehavior>().enabled; set => GetComponent<SelectedModuleBehavior>().enabled = value; }

    [LevelDataDropdown]
    public string levelId;

    public bool forceEnabled = false;

    #region Is running

    private void Awake()
    {
        Selectable = GetComponent<Selectable>();
    }

    private void OnEnable()
    {
        Selectable.interactable = true;
    }

    private void OnDisable()
    {
        Selectable.interactable = false;
    }

    #endregion

    #region Saving things

    private void Start()
    {
        // Removing first keeps a single subscription, which lasts until OnDestroy removes it.
        SaveDataHandler.OnChange -= UpdateBadges;
        SaveDataHandler.OnChange += UpdateBadges;
        UpdateBadges();
    }

    private void OnDestroy()
    {
        SaveDataHandler.OnChange -= UpdateBadges;
    }

    [Button]
    public void UpdateBadges()
    {
        LevelSaveData levelSaveData = SaveDataHandler.GetLevelSaveData(levelId);
        bool doDisable = false;
        gameObject.SetActive(!doDisable);

        if (doDisable)
            return;

        LightBadgeBehaviour[] badges = GetComponentsInChildren<LightBadgeBehaviour>();

        foreach (LightBadgeBehaviour badge in badges)
        {
            badge.UpdateMaterials(levelSaveData);
        }
    }
    #endregion
}
