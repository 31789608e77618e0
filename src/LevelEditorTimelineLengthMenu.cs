/*
 * Offers level editor timeline lengths as a scrollable column of buttons. Each length is a whole
 * multiple of the current track's upper time signature, up to the configured maximum frame count.
 * OnAfterInitialized builds the rows, selects the one equal to the current length or else the
 * first, and wires explicit up and down navigation. Show can force a choice: back is then ignored
 * until a button reports a persisted length change through the static event. That change also
 * hides the music selection and toolbar menus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LevelEditorTimelineLengthMenu : Menu<LevelEditorTimelineLengthMenu> {
    [SerializeField] private TimelineLengthButton buttonPrefab;
    [SerializeField] private RectTransform contentRect;
    [SerializeField] private float autoScrollSpeed = 5f;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private ScrollRect scrollRect;
    private VerticalLayoutGroup verticalLayoutGroup;
    private List<RectTransform> currentSelectionRect = new List<RectTransform>();
    /// <summary>
    /// Set by Show; while true, back is blocked until a persisted length change arrives.
    /// </summary>
    private bool forceSelection;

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

    public static void Show(bool forceSelection = false) {
        Open();
        Instance.forceSelection = forceSelection;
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
        if (currentSelectionRect != null && currentSelectionRect?.Count > 0 && contentRect.sizeDelta.y > scrollRect.GetComponent<RectTransform>().sizeDelta.y) {
            // Each frame the position moves by unscaledDeltaTime times autoScrollSpeed of the
            // remaining gap, capped at the whole gap.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, (CalculatedHeight - Mathf.Abs(RelativePosition)) / (contentRect.sizeDelta.y - verticalLayoutGroup.padding.top - verticalLayoutGroup.padding.bottom - currentSelectionRect[0].sizeDelta.y), Time.unscaledDeltaTime * autoScrollSpeed);
        }
        currentSelectionRect.Clear();
    }

    private void OnEnable() {
        // Removing first keeps a repeated enable from attaching the handler twice to the static
        // event.
        TimelineLengthButton.OnTimelineLengthChanged -= TimelineLengthButton_OnTimelineLengthChanged;
        TimelineLengthButton.OnTimelineLengthChanged += TimelineLengthButton_OnTimelineLengthChanged;
    }

    private void OnDisable() {
        // Detaching on disable stops a hidden menu from reacting to length changes.
        TimelineLengthButton.OnTimelineLengthChanged -= TimelineLengthButton_OnTimelineLengthChanged;
    }

    private void TimelineLengthButton_OnTimelineLengthChanged(int timelineLength, bool persist) {
        if (persist) {
            // The flag is read before it is cleared, so the other two menus close only when the
            // choice was forced.
            bool wasForced = forceSelection;
            forceSelection = false;
            if (wasForced) {
                LevelEditorMusicSelectionMenu.Hide();
                LevelEditorToolbarMenu.Hide();
            }
        }
    }

    public override void OnBackPressed() {
        // While forced, back does nothing and the menu stays open.
        if (forceSelection)
            return;
        Hide();
    }

    public override void OnAfterInitialized(bool preload) {
        float height = 0f;
        Instance.verticalLayoutGroup = Instance.contentRect.GetComponent<VerticalLayoutGroup>();
        while (contentRect.childCount > 0) {
            DestroyImmediate(contentRect.GetChild(0).gameObject);
        }
        var stack = new Stack<Button>();
        // Without a level editor, the old rows are already cleared and the method returns before
        // building new ones or resetting the scrollbar.
        if (GameManager.Instance.LevelEditorRef == null)
            return;
        MusicDataContainer.MusicDataEntry musicData = GameManager.Instance.LevelEditorConfig?.MusicData?.MusicDataEntries[GameManager.Instance.LevelEditorRef.CurrentMusicDataEntryIndex];
        List<RectTransform> currentRectTransforms = new List<RectTransform>();
        bool currentLengthSelected = false;

        // Lengths step by timeSignatureUpper. With 4 and a maximum of 16, the rows are 4, 8, 12
        // and 16; a maximum below the step gives no rows.
        for (int i = 1; i * musicData.timeSignatureUpper <= GameManager.Instance.LevelEditorConfig.MaxFrameCount; i++) {
            TimelineLengthButton button = Instantiate(Instance.buttonPrefab, Instance.contentRect);
            button.Setup(i * musicData.timeSignatureUpper);
            button.GetComponents(currentRectTransforms);
            foreach (RectTransform rect in currentRectTransforms) {
                height += rect.sizeDelta.y + Instance.verticalLayoutGroup.spacing;
                rect.localScale = Vector3.one;
            }
            currentRectTransforms.Clear();
            Instance.contentRect.sizeDelta = new Vector2(Instance.contentRect.sizeDelta.x, height);
            stack.Push(button.GetComponent<Button>());
            // The row matching the current length is selected here. The loop below selects the
            // first row only when no row matches.
            if (GameManager.Instance.LevelEditorRef.CurrentTimelineLength == i * musicData.timeSignatureUpper) {
                // With a step of 4 and a current length of 8, the second row is selected as it is
                // built.
                stack.Peek().Select();
                currentLengthSelected = true;
            }
        }

        // The last button popped is the first length and receives the selection unless the current
        // length's row has it. Rows get Explicit navigation up and down to their neighbours.
        Button below = null;
        while(stack.Count > 0) {
            Navigation nav = new Navigation() {
                mode = Navigation.Mode.Explicit,
                selectOnDown = below
            };
            if (stack.Count == 1 && !currentLengthSelected) {
                EventSystem.current.SetSelectedGameObject(stack.Peek().gameObject);
            }
            below = stack.Pop();
            // With rows for 4, 8 and 12, the 8 row gets up 4 and down 12, and the 12 row has no
            // down link.
            nav.selectOnUp = stack.Count > 0 ? stack.Peek() : null;
            below.navigation = nav;
        }

        ResetScrollBar();
    }
}
