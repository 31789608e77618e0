/*
 * An empty menu type that takes its Show and Hide from SimpleMenu.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioMenu : SimpleMenu<AudioMenu>
{
}
