/*
 * Lists the level editor's music tracks as a scrollable column of buttons, one per entry in the
 * configured music data, in array order. OnAfterInitialized rebuilds the rows and hands each row
 * its entry, its index and the whole container. It then links the rows with explicit up and down
 * navigation and selects the first track. Update eases the view toward the focused row, and back
 * raises OnRestoreMusicTrack before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LevelEditorMusicSelectionMenu : Menu<LevelEditorMusicSelectionMenu> {
    [SerializeField] private MusicTrackSelectorButton buttonPrefab;
    [SerializeField] private RectTransform contentRect;
    [SerializeField] private float autoScrollSpeed = 5f;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private ScrollRect scrollRect;
    public static event Action OnRestoreMusicTrack;
    private VerticalLayoutGroup verticalLayoutGroup;
    /// <summary>
    /// A reused buffer for the focused object's RectTransforms, refilled and emptied in every
    /// Update.
    /// </summary>
    private List<RectTransform> currentSelectionRect = new List<RectTransform>();

    /// <summary>
    /// This is the focused row's height times child count, plus spacing between rows. Five rows of
    /// 40 with spacing 10 give 240.
    /// </summary>
    public float CalculatedHeight {
        get {
            return currentSelectionRect == null || currentSelectionRect?.Count < 1 ? 0f : currentSelectionRect[0].sizeDelta.y * contentRect.childCount + verticalLayoutGroup.spacing * (contentRect.childCount - 1);
        }
    }

    /// <summary>
    /// The focused row's local y minus half its height; 0 when the buffer is empty.
    /// </summary>
    public float RelativePosition {
        get {
            return currentSelectionRect == null || currentSelectionRect?.Count < 1 ? 0f : currentSelectionRect[0].localPosition.y - currentSelectionRect[0].sizeDelta.y / 2f;
        }
    }

    public static void Show() {
        Open();
    }

    public static void Hide() {
        Close();
    }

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
        // The visible height comes from the ScrollRect's RectTransform. When the content fits
        // inside it, no scrolling is applied.
        if (currentSelectionRect != null && currentSelectionRect?.Count > 0 && contentRect.sizeDelta.y > scrollRect.GetComponent<RectTransform>().sizeDelta.y) {
            // The target is CalculatedHeight minus |RelativePosition|, divided by the scrollable
            // span: content height minus padding and one row. Unscaled time lets the easing
            // continue when Time.timeScale is 0.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, (CalculatedHeight - Mathf.Abs(RelativePosition)) / (contentRect.sizeDelta.y - verticalLayoutGroup.padding.top - verticalLayoutGroup.padding.bottom - currentSelectionRect[0].sizeDelta.y), Time.unscaledDeltaTime * autoScrollSpeed);
        }
        currentSelectionRect.Clear();
    }

    public override void OnBackPressed() {
        // Subscribers are notified of the back press before the menu closes.
        OnRestoreMusicTrack?.Invoke();
        Hide();
    }

    public override void OnAfterInitialized(bool preload) {
        float height = 0f;
        Instance.verticalLayoutGroup = Instance.contentRect.GetComponent<VerticalLayoutGroup>();
        // DestroyImmediate lowers childCount at once; with Destroy this loop would not end.
        while (contentRect.childCount > 0) {
            DestroyImmediate(contentRect.GetChild(0).gameObject);
        }
        var stack = new Stack<Button>();
        MusicDataContainer musicData = GameManager.Instance.LevelEditorConfig.MusicData;
        List<RectTransform> currentRectTransforms = new List<RectTransform>();

        for (int i = 0; i < musicData.MusicDataEntries.Length; i++) {
            MusicTrackSelectorButton button = Instantiate(Instance.buttonPrefab, Instance.contentRect);
            // The index i is the entry's position in MusicDataEntries, so row order and indices
            // follow the array.
            button.Setup(musicData.MusicDataEntries[i], i, musicData);
            button.GetComponents(currentRectTransforms);
            foreach (RectTransform rect in currentRectTransforms) {
                // The content grows by row height plus spacing for each row, so three rows of 50
                // with spacing 5 make 165.
                height += rect.sizeDelta.y + Instance.verticalLayoutGroup.spacing;
                rect.localScale = Vector3.one;
            }
            currentRectTransforms.Clear();
            Instance.contentRect.sizeDelta = new Vector2(Instance.contentRect.sizeDelta.x, height);
            stack.Push(button.GetComponent<Button>());
        }

        // The last button popped is the first track and receives the selection. Rows get Explicit
        // navigation up and down to their neighbours; left and right stay with the row.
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
            nav.selectOnUp = stack.Count > 0 ? stack.Peek() : null;
            below.navigation = nav;
        }

        ResetScrollBar();
    }
}
