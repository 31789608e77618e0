/*
 * Labels the selected timeline as static or dynamic using two localisation keys set in the
 * inspector. It refreshes on every selection change from the editor attached through
 * SetLevelEditorRef.
 */
using UnityEngine;
using UnityEngine.UI;
using Polyglot;

/// <summary>
/// UI for the current timeline
/// </summary>
[RequireComponent(typeof(Text))]
public class LevelEditorUICurrentTimeline : LevelEditorUIElement
{
    private Text textComponent;

    /// <summary>
    /// Looked up through Localization.Get, so the value is a key, not the displayed text.
    /// </summary>
    [SerializeField]
    private string staticLocaId = "static";

    [SerializeField]
    private string dynamicLocaId = "dynamic";

    private void Awake()
    {
        textComponent = GetComponent<Text>();
    }

    private void OnEnable()
    {
        // Subscribes again after a disable; removing first keeps a single subscription.
        if (levelEditorRef != null)
        {
            levelEditorRef.OnSelectedTimelineChanged -= HandleOnSelectedTimelineChanged;
            levelEditorRef.OnSelectedTimelineChanged += HandleOnSelectedTimelineChanged;
        }
    }

    private void OnDisable()
    {
        if (levelEditorRef != null)
        {
            levelEditorRef.OnSelectedTimelineChanged -= HandleOnSelectedTimelineChanged;
        }
    }

    public override void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        base.SetLevelEditorRef(levelEditorRef);

        // Remove-then-add prevents a double subscription when OnEnable has already subscribed to
        // the same editor.
        levelEditorRef.OnSelectedTimelineChanged -= HandleOnSelectedTimelineChanged;
        levelEditorRef.OnSelectedTimelineChanged += HandleOnSelectedTimelineChanged;
    }

    private void HandleOnSelectedTimelineChanged(int timelineId)
    {
        // Only id 0 counts as static; every other id, negative ones included, shows the dynamic
        // label.
        if (timelineId == 0)
        {
            textComponent.text = Localization.Get(staticLocaId);
        }
        else
        {
            textComponent.text = Localization.Get(dynamicLocaId);
        }
    }
}
