/*
 * Walks a player through rebinding a list of Rewired actions on their first joystick, one action
 * at a time. Show checks the request, opens the menu, picks the joystick and its map for the
 * category, and disables the normal menu controls. Update then starts an InputMapper listening
 * session whenever none is running and the controller has been quiet for a moment, and each mapped
 * input advances the index. Once every action is done, or on back or a controller disconnect, Hide
 * restores menu controls and closes; conflicts are answered by replacing the existing binding.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using Polyglot;

public class ReassignInputMenu : Menu<ReassignInputMenu>
{

    private InputMapper inputMapper = new InputMapper();

    /// <summary>
    /// Passed to the mapper as its listening timeout, in seconds.
    /// </summary>
    private const float assignmentTimeout = 5f;
    /// <summary>
    /// Seconds of controller quiet required before the next session starts, so the input just given
    /// is not captured for the next action.
    /// </summary>
    private const float assignmentDelay = 0.3f;

    private const string locKeyLeft = "MENU_DIR_LEFT";
    private const string locKeyRight = "MENU_DIR_RIGHT";
    private const string locKeyUp = "MENU_DIR_UP";
    private const string locKeyDown = "MENU_DIR_DOWN";

    [SerializeField]
    private Text textComponent;

    private Player selectedPlayer;
    private int selectedMapCategoryId;
    private Controller selectedController;
    private ControllerMap selectedMap;
    private int[] assignableActionIds;
    private bool showMenu;
    private bool startListening;
    /// <summary>
    /// Position in assignableActionIds; it also decides the axis half, with even indices negative
    /// and odd indices positive.
    /// </summary>
    private int actionIdIndex;
    private bool menuControlsDisabled;
    private bool setupFinished;

    /// <summary>
    /// A null or empty id list, or a player without a joystick, returns before the menu opens, so no
    /// state is touched.
    /// </summary>
    public static void Show(int playerId, int mapCategoryId, params int[] actionIds)
    {
        if (actionIds == null)
        {
            return;
        }

        if (actionIds.Length == 0)
        {
            return;
        }

        if (ReInput.players.GetPlayer(playerId).controllers.joystickCount == 0)
        {
            return;
        }

        ReassignInputMenu.Open(false);
        ReassignInputMenu.Instance.selectedPlayer = ReInput.players.GetPlayer(playerId);

        // Takes the first joystick in the player's list; the joystickCount check above ensures one
        // exists.
        foreach (var controller in ReassignInputMenu.Instance.selectedPlayer.controllers.Controllers)
        {
            if (controller.type == ControllerType.Joystick)
            {
                ReassignInputMenu.Instance.selectedController = controller;
                break;
            }
        }

        ReassignInputMenu.Instance.selectedMapCategoryId = mapCategoryId;
        // Every rebinding in this session writes into the map fetched here for this joystick and
        // category.
        ReassignInputMenu.Instance.selectedMap = ReassignInputMenu.Instance.selectedPlayer.controllers.maps.GetMap(ReassignInputMenu.Instance.selectedController, mapCategoryId, 0);
        ReassignInputMenu.Instance.assignableActionIds = actionIds;
        ReassignInputMenu.Instance.actionIdIndex = 0;

        Singleton<PlayerManager>.Instance.SetPlayerMenuControls(false);
        // Remembered so that Hide re-enables only the menu controls that Show turned off.
        ReassignInputMenu.Instance.menuControlsDisabled = true;

        // Set last so Update does not act on partly filled state.
        ReassignInputMenu.Instance.setupFinished = true;
    }

    public void Hide()
    {
        // Clearing setupFinished first stops Update from starting another session once the menu is
        // closing.
        setupFinished = false;
        startListening = false;
        if (menuControlsDisabled)
        {
            Singleton<PlayerManager>.Instance.SetPlayerMenuControls(true);
        }
        ReassignInputMenu.Close(false);
    }

    public override void OnBackPressed()
    {
        Hide();
    }

    protected override void Awake()
    {
        base.Awake();

        // Configure the InputMapper here or in the inspector
        inputMapper.options.timeout = assignmentTimeout;
        inputMapper.options.ignoreMouseXAxis = true;
        inputMapper.options.ignoreMouseYAxis = true;
        inputMapper.options.checkForConflictsWithSystemPlayer = false;

        if (textComponent == null)
        {
            textComponent = GetComponent<Text>();
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!setupFinished)
        {
            return;
        }

        // Starts a session only when none is active, no button is held and the last element change
        // is older than assignmentDelay. For example, with a change at 10.0 s unscaled, the next
        // session can begin after 10.3 s.
        if ((inputMapper.mappingContext == null) && !selectedController.GetAnyButton() && selectedController.GetLastTimeAnyElementChanged() < (ReInput.time.unscaledTime - assignmentDelay))
        {
            UpdateContext();
            UpdateUI();
        }

        // Closes once the mapped count reaches the list length, for example after the fourth
        // mapping of four ids.
        if (actionIdIndex >= assignableActionIds.Length)
        {
            Hide();
        }
    }

    void OnEnable()
    {
        ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
        ReInput.ControllerDisconnectedEvent += ReInput_ControllerDisconnectedEvent;
        // Clearing all listeners before adding keeps exactly one of each handler on the mapper
        // across enable cycles.
        inputMapper.RemoveAllEventListeners();
        inputMapper.InputMappedEvent += InputMapper_InputMappedEvent;
        inputMapper.ConflictFoundEvent += InputMapper_ConflictFoundEvent;
    }

    void OnDisable()
    {
        ReInput.ControllerDisconnectedEvent -= ReInput_ControllerDisconnectedEvent;
        inputMapper.Stop();
        inputMapper.RemoveAllEventListeners();
    }

    void UpdateContext()
    {
        if (actionIdIndex >= assignableActionIds.Length)
        {
            inputMapper.Stop();
            return;
        }

        var context = new InputMapper.Context();
        context.actionId = assignableActionIds[actionIdIndex];
        context.controllerMap = Instance.selectedMap;
        // Even indices map the negative half and odd ones the positive, so passing an action id
        // twice, as in {7, 7}, binds its negative and then its positive direction.
        context.actionRange = actionIdIndex % 2 == 0 ? AxisRange.Negative : AxisRange.Positive;
        context.actionElementMapToReplace = null;

        inputMapper.Start(context);
    }

    void UpdateUI()
    {
        if (textComponent == null)
        {
            return;
        }

        if (inputMapper.mappingContext == null)
        {
            return;
        }

        // The default text is the action name and axis half; the two movement actions get
        // localised direction words instead.
        textComponent.text = inputMapper.mappingContext.actionName + " " + inputMapper.mappingContext.actionRange.ToString();
        if (inputMapper.mappingContext.actionName == "Move Horizontal")
        {
            if (inputMapper.mappingContext.actionRange == AxisRange.Negative)
            {
                textComponent.text = Localization.Get(locKeyLeft);
            }
            else if (inputMapper.mappingContext.actionRange == AxisRange.Positive)
            {
                textComponent.text = Localization.Get(locKeyRight);
            }
        }
        else if (inputMapper.mappingContext.actionName == "Move Lateral")
        {
            if (inputMapper.mappingContext.actionRange == AxisRange.Negative)
            {
                textComponent.text = Localization.Get(locKeyDown);
            }
            else if (inputMapper.mappingContext.actionRange == AxisRange.Positive)
            {
                textComponent.text = Localization.Get(locKeyUp);
            }
        }
    }

    // IMPORTANT: The InputMapper lives independent of the main menu, so it needs to be stopped!
    private void ReInput_ControllerDisconnectedEvent(ControllerStatusChangedEventArgs obj)
    {
        Hide();
    }

    private void InputMapper_InputMappedEvent(InputMapper.InputMappedEventData data)
    {
        Debug.Log("InputMappedEvent received");
        // Each successful mapping moves on, and Update starts the next action once the controller
        // has gone quiet.
        actionIdIndex += 1;
    }

    private void InputMapper_ConflictFoundEvent(InputMapper.ConflictFoundEventData data)
    {
        // Always replace conflicting mappings
        data.responseCallback(InputMapper.ConflictResponse.Replace);
    }
}
