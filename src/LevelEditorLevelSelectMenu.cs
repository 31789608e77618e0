/*
 * Lists the user-generated levels as a scrollable column of load buttons, one per level. Show
 * reloads all user level data before calling Open. OnAfterInitialized rebuilds the rows from that
 * data, disables the row for the level already open, wires explicit up and down navigation and
 * selects the first row. Update eases the scroll view toward whichever row has focus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LevelEditorLevelSelectMenu : Menu<LevelEditorLevelSelectMenu> {
    [SerializeField] private LevelEditorLoadLevelButton buttonPrefab;
    [SerializeField] private RectTransform contentRect;
    [SerializeField] private float autoScrollSpeed = 5f;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField, LevelTagBitmaskDropdown] private int tags;
    private VerticalLayoutGroup verticalLayoutGroup;
    private List<RectTransform> currentSelectionRect = new List<RectTransform>();

    /// <summary>
    /// This is the total list height, assuming every row is as tall as the focused one. It is row
    /// height times child count plus spacing between rows, and 0 when nothing is focused.
    /// </summary>
    public float CalculatedHeight {
        get {
            return currentSelectionRect == null || currentSelectionRect?.Count < 1 ? 0f : currentSelectionRect[0].sizeDelta.y * contentRect.childCount + verticalLayoutGroup.spacing * (contentRect.childCount - 1);
        }
    }

    public float RelativePosition {
        get {
            return currentSelectionRect == null || currentSelectionRect?.Count < 1 ? 0f : currentSelectionRect[0].localPosition.y - currentSelectionRect[0].sizeDelta.y / 2f;
        }
    }

    public static void Show() {
        Debug.LogFormat("Loading all UGC at {0}", LevelDataHandler.UgcLevelDataFolderPath);
        LevelDataHandler.LoadAllUGCLevelData();
        Open();
    }

    public static void Hide() {
        Close();
    }

    /// <summary>
    /// Moves the content back to its anchored origin and sets the scrollbar to 1. The bar hides
    /// itself when the content fits.
    /// </summary>
    private void ResetScrollBar() {
        Instance.contentRect.anchoredPosition = Vector2.zero;
        Instance.scrollBar.value = 1f;
        Instance.scrollRect.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
    }

    protected override void Update() {
        base.Update();
        // Smooth scroll
        if (EventSystem.current.currentSelectedGameObject != null)
            EventSystem.current.currentSelectedGameObject.GetComponents(currentSelectionRect);
        if (currentSelectionRect != null && currentSelectionRect?.Count > 0 && contentRect.sizeDelta.y > scrollRect.GetComponent<RectTransform>().sizeDelta.y) {
            // The Lerp factor is unscaledDeltaTime times autoScrollSpeed, clamped to 1 by
            // Mathf.Lerp. At 60 fps and speed 5, each frame closes about 8% of the remaining gap,
            // even while time scale is 0.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, (CalculatedHeight - Mathf.Abs(RelativePosition)) / (contentRect.sizeDelta.y - verticalLayoutGroup.padding.top - verticalLayoutGroup.padding.bottom - currentSelectionRect[0].sizeDelta.y), Time.unscaledDeltaTime * autoScrollSpeed);
        }
        // Emptying the buffer here means a frame with no focus skips the scroll check above.
        currentSelectionRect.Clear();
    }

    public override void OnBackPressed() {
        Hide();
    }

    public override void OnAfterInitialized(bool preload) {
        float height = 0f;
        Instance.verticalLayoutGroup = Instance.contentRect.GetComponent<VerticalLayoutGroup>();
        // The loop watches childCount, which only DestroyImmediate lowers at once; Destroy would
        // leave it unchanged until the frame ends.
        while (contentRect.childCount > 0) {
            DestroyImmediate(contentRect.GetChild(0).gameObject);
        }
        var stack = new Stack<Button>();
        List<LevelData> levelData = LevelDataHandler.GetLevelDataByType(LevelData.LevelType.UserGenerated);
        List<RectTransform> currentRectTransforms = new List<RectTransform>();

        foreach (LevelData data in levelData) {
            LevelEditorLoadLevelButton button = Instantiate(Instance.buttonPrefab, Instance.contentRect);
            button.Data = data;
            button.GetComponents(currentRectTransforms);
            foreach (RectTransform rect in currentRectTransforms) {
                // The content height ends one spacing past the last row, because each row adds its
                // height plus spacing.
                height += rect.sizeDelta.y + Instance.verticalLayoutGroup.spacing;
                rect.localScale = Vector3.one;
            }
            currentRectTransforms.Clear();
            Instance.contentRect.sizeDelta = new Vector2(Instance.contentRect.sizeDelta.x, height);
            stack.Push(button.GetComponent<Button>());
            var rowButton = stack.Peek();
            // When a level is active, its own row becomes non-interactable, so the level already
            // open cannot be picked. With no active level, every row keeps the prefab's
            // interactable state.
            if (rowButton != null && GameManager.Instance.ActiveLevelObjectHandler != null) {
                rowButton.interactable = data.id != GameManager.Instance.ActiveLevelObjectHandler.levelData.id;
            }
        }

        // The last button popped is the first one created and receives the selection. Rows get
        // Explicit navigation up and down to their neighbours.
        Button below = null;
        while(stack.Count > 0) {
            Navigation nav = new Navigation() {
                mode = Navigation.Mode.Explicit,
                selectOnDown = below
            };
            if (stack.Count == 1) {
                EventSystem.current.SetSelectedGameObject(stack.Peek().gameObject);
            }
            below = stack.Pop();
            // Up points to the button still on top of the stack, which is the row created just
            // before. Down points to the button popped previously, which is the row after.
            nav.selectOnUp = stack.Count > 0 ? stack.Peek() : null;
            below.navigation = nav;
        }

        ResetScrollBar();
    }
}
