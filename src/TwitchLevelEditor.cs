using System;
using UnityEngine;

/// <summary>
/// Turns chat PlaceObject and RemoveObject commands into edits on the LevelObjectHandler of the
/// same GameObject.
/// </summary>
public class TwitchLevelEditor : MonoBehaviour
{
    private LevelObjectHandler levelObjectHandler;


    private void Awake()
    {
        levelObjectHandler = GetComponent <LevelObjectHandler>();
        if(levelObjectHandler == null)
        {
            Debug.LogWarningFormat("Could not find component of type {0}", typeof(LevelObjectHandler));
            // Disabling here keeps OnEnable from subscribing, so commands are never handled
            // without a handler.
            enabled = false;
        }
    }
    private void OnEnable()
    {
        // Removing first keeps the handler from being added twice if OnEnable runs again.
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
        TwitchClient.OnTwitchCommand += HandleTwitchCommand;
    }
    private void OnDisable()
    {
        TwitchClient.OnTwitchCommand -= HandleTwitchCommand;
    }

    private void HandleTwitchCommand(TwitchClient.TwitchCommand commandType, string parameter, string username)
    {
        switch (commandType)
        {
            case TwitchClient.TwitchCommand.PlaceObject:
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MIN = 4;
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MAX = 6;

                // Tokens are split on single spaces, so a double space makes an empty token that
                // fails to parse and drops the command.
                string[] commands = parameter.Split(' ');

                #region Param Checks

                // A missing token or one that is not an integer ends the command silently.
                if (commands.Length < LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MIN)
                { return; }

                if (!int.TryParse(commands[0], out int chainID)) { return; }
                if (!int.TryParse(commands[1], out var spawnDistance)) { return; }
                if (!int.TryParse(commands[2], out var spawnSide)) { return; }
                if (!int.TryParse(commands[3], out var sideCount)) { return; }

                #endregion

                // Only exactly six tokens use the pivot form. Any other count from four up places
                // with the first four tokens only.
                if(commands.Length == LEVEL_EDITOR_OBJECTS_REQUIRED_PLACE_MAX)
                {
                    if (!int.TryParse(commands[4], out var solveForPosition)) { return; }
                    if (!int.TryParse(commands[5], out var pivotOffset)) { return; }
                    // Example: a pivot value of 0 typed in chat is passed as -1, and 3 is passed
                    // as 2.
                    levelObjectHandler.PlaceObject(chainID, new Vector3(spawnDistance, spawnSide, sideCount), solveForPosition, pivotOffset - 1); //subtract 1 for negative numbers and account for 0
                }
                else
                {
                    levelObjectHandler.PlaceObject(chainID, new Vector3(spawnDistance, spawnSide, sideCount));
                }
                break;
            case TwitchClient.TwitchCommand.RemoveObject:
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MIN = 3;
                const int LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MAX = 5;

                string[] removeCommands = parameter.Split(' ');

                #region Param Checks

                // Same layout as placing, but without the chain id: three base tokens, or five for
                // the pivot form.
                if (removeCommands.Length < LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MIN) { return; }

                if (!int.TryParse(removeCommands[0], out var removeDistance)) { return; }
                if (!int.TryParse(removeCommands[1], out var removeSide)) { return; }
                if (!int.TryParse(removeCommands[2], out var removeCount)) { return; }

                #endregion

                if(removeCommands.Length == LEVEL_EDITOR_OBJECTS_REQUIRED_REMOVE_MAX)
                {
                    if (!int.TryParse(removeCommands[3], out var solveForPosition)) { return; }
                    if (!int.TryParse(removeCommands[4], out var pivotOffset)) { return; }

                    levelObjectHandler.RemoveObject(new Vector3(removeDistance, removeSide, removeCount), solveForPosition, pivotOffset - 1); //subtract 1 for negative numbers and account for 0
                }
                else
                {
                    levelObjectHandler.RemoveObject(new Vector3(removeDistance, removeSide, removeCount));
                }
                break;
        }

    }
}
