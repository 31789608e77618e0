/*
 * Lets chat commands from TwitchClient place and remove objects through a LevelObjectHandler on
 * the same GameObject. Each command's parameter is split on spaces into integer tokens. Placing
 * needs a type id and x, y, z, and removing needs x, y, z; both accept two more tokens for a
 * timeline and a frame. A token that fails to parse makes the command do nothing. If the handler
 * is missing, the component disables itself.
 */
using System;
using UnityEngine;

public class TwitchLevelEditor : MonoBehaviour
{
    private LevelObjectHandler levelObjectHandler;


    private void Awake()
    {
        levelObjectHandler = GetComponent <LevelObjectHandler>();
        if(levelObjectHandler == null)
        {
            Debug.LogWarningFormat("Could not find component of type {0}", typeof(LevelObjectHandler));
            // Disabling in Awake means OnEnable never subscribes, so no command reaches a null
            // handler.
            enabled = false;
        }
    }
    private void OnEnable()
    {
        // Removing the handler before adding it keeps it from being registered twice.
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        TwitchClient.OnTwitchCommand += HandleTwitchCommand;
    }
    private void OnDisable()
    {
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
    }

    private void HandleTwitchCommand(TwitchClient.TwitchCommand commandType, string parameter, string username)
    {
        // Command types other than place and remove pass through the switch unhandled.
        switch (commandType)
        {
            case TwitchClient.TwitchCommand.PlaceObject:
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MIN = 4;
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MAX = 6;

                // Splitting on a single space turns doubled spaces into empty tokens, and those
                // tokens fail TryParse and drop the command.
                string[] commands = parameter.Split(' ');

                #region Param Checks

                if (commands.Length < LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MIN)
                { return; }

                // For example, "3 10 2 0" places type 3 at (10, 2, 0) with the handler's default
                // timeline and frame.
                if (!int.TryParse(commands[0], out int typeId)) { return; }
                if (!int.TryParse(commands[1], out var x)) { return; }
                if (!int.TryParse(commands[2], out var y)) { return; }
                if (!int.TryParse(commands[3], out var z)) { return; }

                #endregion

                // Only exactly six tokens add a timeline and a frame. Any other count from four up
                // places with the first four tokens only.
                if(commands.Length == LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MAX)
                {
                    if (!int.TryParse(commands[4], out var timeline)) { return; }
                    if (!int.TryParse(commands[5], out var frame)) { return; }
                    // Example: a frame of 0 typed in chat is passed as -1, and 3 is passed
                    // as 2.
                    levelObjectHandler.PlaceObject(typeId, new Vector3(x, y, z), timeline, frame - 1); //subtract 1 for negative numbers and account for 0
                }
                else
                {
                    levelObjectHandler.PlaceObject(typeId, new Vector3(x, y, z));
                }
                break;
            case TwitchClient.TwitchCommand.RemoveObject:
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MIN = 3;
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MAX = 5;

                string[] removeCommands = parameter.Split(' ');

                #region Param Checks

                // Same layout as placing, but without the type id: three base tokens, or five for
                // the timeline-and-frame form.
                if (removeCommands.Length < LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MIN) { return; }

                if (!int.TryParse(removeCommands[0], out var removeX)) { return; }
                if (!int.TryParse(removeCommands[1], out var removeY)) { return; }
                if (!int.TryParse(removeCommands[2], out var removeZ)) { return; }

                #endregion

                // Only exactly five tokens use the timeline and frame; any other count from three
                // up removes by position alone and ignores extra tokens.
                if(removeCommands.Length == LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MAX)
                {
                    if (!int.TryParse(removeCommands[3], out var timeline)) { return; }
                    if (!int.TryParse(removeCommands[4], out var frame)) { return; }

                    // The frame gets the same offset as in placing, so a 1 typed in chat reaches
                    // the handler as 0.
                    levelObjectHandler.RemoveObject(new Vector3(removeX, removeY, removeZ), timeline, frame - 1); //subtract 1 for negative numbers and account for 0
                }
                else
                {
                    levelObjectHandler.RemoveObject(new Vector3(removeX, removeY, removeZ));
                }
                break;
        }

    }
}
