using UnityEngine;

/// <summary>
/// The main camera's GIF buffer; the options menu switches it on and off through enabled.
/// </summary>
public class RecordAndSaveGif : MonoBehaviour
{
}
