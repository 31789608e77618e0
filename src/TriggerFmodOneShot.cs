using UnityEngine;
using IsometricEpilepsy.SerializedData;

public class TriggerFmodOneShot : MonoBehaviour, ITriggerable, ISerializableLevelObject
{
    [SerializeField, FMODUnity.EventRef]
    protected string eventRef;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public string GetData()
    {
        return eventRef;
    }

    public void SetData(string data)
    {
        // The stored string is the event reference itself, without checks.
        eventRef = data;
    }

    public virtual void Trigger(PlayerBehavior player)
    {
        Singleton<AudioManager>.Instance.PlayOneShot(eventRef, transform.position);
    }
}
