/*
 * Lists the palettes usable in the level editor as a scrollable column of buttons.
 * OnAfterInitialized rebuilds the rows, grows the content height row by row, links the buttons
 * with explicit up and down navigation and selects the first one. Each frame, Update reads the
 * focused object's RectTransform into a shared list and eases the scroll toward it. It then clears
 * the list, so outside Update both height properties return 0. Back raises OnRestoreColorScheme
 * before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LevelEditorColorSchemeSelectorMenu : Menu<LevelEditorColorSchemeSelectorMenu> {
    [SerializeField] private ColorSchemeSelectorPaletteButton buttonPrefab;
    [SerializeField] private RectTransform contentRect;
    [SerializeField] private float autoScrollSpeed = 5f;
    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private ScrollRect scrollRect;
    public static event Action OnRestoreColorScheme;
    private VerticalLayoutGroup verticalLayoutGroup;
    private List<RectTransform> currentSelectionRect = new List<RectTransform>();

    /// <summary>
    /// Estimates the list height from the selected row's height. It is row height times child
    /// count, plus spacing for each gap between rows. For example, rows of 40, spacing 10 and 5
    /// children give 200 + 40 = 240. It is 0 when nothing is selected.
    /// </summary>
    public float CalculatedHeight {
        get {
            return currentSelectionRect == null || currentSelectionRect?.Count < 1 ? 0f : currentSelectionRect[0].sizeDelta.y * contentRect.childCount + verticalLayoutGroup.spacing * (contentRect.childCount - 1);
        }
    }

    /// <summary>
    /// This is the focused row's local y minus half its height, so a row 40 tall at y -100 gives
    /// -120. It is 0 when nothing is focused.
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
        // Scrolling runs only when the content is taller than the ScrollRect's own RectTransform;
        // a list that fits stays where it is.
        if (currentSelectionRect != null && currentSelectionRect?.Count > 0 && contentRect.sizeDelta.y > scrollRect.GetComponent<RectTransform>().sizeDelta.y) {
            // The target is (CalculatedHeight - |RelativePosition|) divided by content height less
            // top and bottom padding and one row. For five rows of 40 with spacing 10 (content
            // 250, no padding) and RelativePosition -120, this is (240 - 120) / 210 ≈ 0.57.
            // Unscaled time keeps the easing going when Time.timeScale is 0.
            scrollRect.verticalNormalizedPosition = Mathf.Lerp(scrollRect.verticalNormalizedPosition, (CalculatedHeight - Mathf.Abs(RelativePosition)) / (contentRect.sizeDelta.y - verticalLayoutGroup.padding.top - verticalLayoutGroup.padding.bottom - currentSelectionRect[0].sizeDelta.y), Time.unscaledDeltaTime * autoScrollSpeed);
        }
        // Without this clear, a frame with nothing focused would reuse the previous frame's row
        // and keep scrolling toward it.
        currentSelectionRect.Clear();
    }

    public override void OnBackPressed() {
        OnRestoreColorScheme?.Invoke();
        Hide();
    }

    public override void OnAfterInitialized(bool preload) {
        float height = 0f;
        Instance.verticalLayoutGroup = Instance.contentRect.GetComponent<VerticalLayoutGroup>();
        // DestroyImmediate lowers childCount at once. With Destroy the count would not drop until
        // the frame ends, and this loop would never finish.
        while (contentRect.childCount > 0) {
            DestroyImmediate(contentRect.GetChild(0).gameObject);
        }
        var stack = new Stack<Button>();
        LevelDataHandler.GetLevelDataByType(LevelData.LevelType.UserGenerated);
        Palette[] paletteArr = Palette.AllPalettesUseableInLevelEditor;
        List<RectTransform> currentRectTransforms = new List<RectTransform>();

        foreach (Palette palette in paletteArr) {
            ColorSchemeSelectorPaletteButton button = Instantiate(Instance.buttonPrefab, Instance.contentRect);
            button.Setup(palette);
            button.GetComponents(currentRectTransforms);
            foreach (RectTransform rect in currentRectTransforms) {
                // Each row adds its height plus one spacing, including after the last row, so five
                // rows of 40 with spacing 10 make 250. Each row's scale is forced to one.
                height += rect.sizeDelta.y + Instance.verticalLayoutGroup.spacing;
                rect.localScale = Vector3.one;
            }
            currentRectTransforms.Clear();
            Instance.contentRect.sizeDelta = new Vector2(Instance.contentRect.sizeDelta.x, height);
            stack.Push(button.GetComponent<Button>());
        }

        // Buttons pop in reverse order, so the last one popped, which gets the selection, is the
        // first one created. Explicit mode links each row up and down to its neighbours only, so
        // left and right lead nowhere.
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
