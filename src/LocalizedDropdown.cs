/*
 * A dropdown whose caption and option labels are localized by setting each LocalizedText key to
 * the option's text. The caption key is refreshed on start, select and pointer enter. The option
 * labels are keyed on submit, and a click is routed through submit too.
 */
using Polyglot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class LocalizedDropdown : Dropdown
{

    private LocalizedText localizedCaptionText;

    protected override void Awake()
    {
        base.Awake();
        this.localizedCaptionText = this.captionText.GetComponent<LocalizedText>();
    }

    protected override void Start()
    {
        base.Start();
        this.localizedCaptionText.Key = this.options[this.value].text;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        this.OnSubmit(eventData);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        var labels = this.GetComponentsInChildren<LocalizedText>();
        // Labels and options advance together, and the caption label is stepped over, so the
        // remaining labels line up with the options in child order.
        for (int i = 0, j = 0; i < labels.Length && j < this.options.Count; i++, j++)
        {
            if (this.localizedCaptionText == labels[i])
                i++;
            labels[i].Key = this.options[j].text;
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        this.localizedCaptionText.Key = this.options[this.value].text;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        this.localizedCaptionText.Key = this.options[this.value].text;
    }
}
