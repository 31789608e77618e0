/*
 * Spinner that shows while a task runs and blocks input on the parent CanvasGroup while it is
 * active. ShowWhile throws if the spinner is already shown. Otherwise it hides the spinner when
 * the task completes, unless Cancel was called or another task took over.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class SpinnerComponent: MonoBehaviour
{
    bool m_cancelled;
    Task m_task;

    void OnEnable()
    {
        // Interactability is switched in enable and disable, so input comes back however the
        // spinner gets hidden.
        GetComponentInParent<CanvasGroup>().interactable = false;
    }

    void OnDisable()
    {
        GetComponentInParent<CanvasGroup>().interactable = true;
    }

    public void Cancel()
    {
        m_cancelled = true;
        gameObject.SetActive(false);
    }

    public Task ShowWhile(Task task)
    {
        if (isActiveAndEnabled)
        {
            throw new Exception("Already waiting!");
        }

        m_cancelled = false;
        m_task = task;
        
        Debug.Log("COMM:Spin:Show");
        gameObject.SetActive(true);

        return task.Then(x =>
        {
            // A task that a later ShowWhile replaced leaves the spinner to the newer one.
            if (m_cancelled || m_task != task)
                return;

            gameObject.SetActive(false);
            Debug.Log("COMM:Spin:Hide");

        });
    }
}
