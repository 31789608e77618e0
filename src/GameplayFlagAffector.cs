/*
 * Component that only holds a flag id entered in the Inspector.
 */
using UnityEngine;

public class GameplayFlagAffector : MonoBehaviour{
    [SerializeField]
    private string gameplayFlagId;
}
