/*
 * Passes the url set in the Inspector to Application.OpenURL when the button is clicked. The click
 * listener is added on enable and removed on disable, so it is registered once for each enabled
 * period.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OpenURLButton : MonoBehaviour
{
    private Button button;

    [SerializeField] private string url;

    private void Awake()
    {
        button = GetComponent<Button>();
    }

    private void OnEnable()
    {
        button?.onClick.AddListener(OpenURL);
    }

    private void OnDisable()
    {
        button?.onClick.RemoveListener(OpenURL);
    }

    private void OpenURL()
    {
        Application.OpenURL(url);
    }
}
