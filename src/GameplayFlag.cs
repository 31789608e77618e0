/*
 * Serializable named on/off flag for gameplay state. Set first raises the static OnSet callback
 * with the flag's id and then turns the flag on. The backing fields are hidden in the Inspector,
 * while the read-only Id and IsOn are shown there.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class GameplayFlag{
    public static readonly string GameplayFlagOnceAppendix = "_actionExecuted";

    public delegate void FlagSet(string flag);
    public static FlagSet OnSet;

    [HideInInspector]
    public string id;
    
    [HideInInspector]
    public bool on;

    [ShowInInspector]
    public string Id{
        get => id;
    }

    [ShowInInspector]
    public bool IsOn{
        get => on;
        private set
        {
            // Logs only on a real change, so setting an already-on flag again is silent.
            if(value != on){
                on = value;
                Debug.LogFormat("Flag {0} was set to {1}", this.Id, value);
            }
        }
    }

    public GameplayFlag(string id){
        this.id = id;
        this.on = false;
    }

    public GameplayFlag(string id, bool on) : this(id){
        this.on = on;
    }

    public void Set(){
        // OnSet runs before IsOn changes, so a handler reading this flag still sees its previous
        // state.
        OnSet?.Invoke(Id);
        Set(true);
    }

    private void Set(bool status){
        IsOn = true;
    }
}
