/*
 * Shows movement hints beside a player while the player stands idle. Show opens the widget at the
 * player with an offset and points its four direction elements at that player's Rewired player. It
 * then listens to the player's state changes and to the manager's static player-removed event.
 * Either event can hide the widget, and Hide unsubscribes both handlers before Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputDirectionUI : WorldspaceUI<InputDirectionUI>
{
    private PlayerBehavior playerRef;
    private Rewired.Player rewiredPlayer;

    [SerializeField]
    private RewiredUIElement textLeft;
    [SerializeField]
    private RewiredUIElement textRight;
    [SerializeField]
    private RewiredUIElement textDown;
    [SerializeField]
    private RewiredUIElement textUp;

    protected override void Update()
    {
        base.Update();
    }

    public static InputDirectionUI Show(Transform playerTransform, Vector3 offset, PlayerBehavior playerRef)
    {
        InputDirectionUI inputDirectionUI = Open(playerTransform, offset);

        inputDirectionUI.playerRef = playerRef;
        inputDirectionUI.rewiredPlayer = Singleton<PlayerManager>.Instance.GetRePlayer(inputDirectionUI.playerRef);

        // Init uses only the name argument, as its code shows, so the name alone picks the action;
        // left and right share the id 4, and back and forward share the id 5.
        inputDirectionUI.textLeft.Init(inputDirectionUI.rewiredPlayer, 4, "Move Left");
        inputDirectionUI.textRight.Init(inputDirectionUI.rewiredPlayer, 4, "Move Right");
        inputDirectionUI.textDown.Init(inputDirectionUI.rewiredPlayer, 5, "Move Back");
        inputDirectionUI.textUp.Init(inputDirectionUI.rewiredPlayer, 5, "Move Forward");

        // Removing before adding keeps at most one copy of this instance's handler on each event.
        inputDirectionUI.playerRef.OnStateChange -= inputDirectionUI.PlayerRef_OnStateChange;
        inputDirectionUI.playerRef.OnStateChange += inputDirectionUI.PlayerRef_OnStateChange;
        PlayerManager.OnPlayerRemoved -= inputDirectionUI.PlayerManager_OnPlayerRemoved;
        PlayerManager.OnPlayerRemoved += inputDirectionUI.PlayerManager_OnPlayerRemoved;

        return inputDirectionUI;
    }

    public void Hide()
    {
        playerRef.OnStateChange -= PlayerRef_OnStateChange;
        PlayerManager.OnPlayerRemoved -= PlayerManager_OnPlayerRemoved;

        Close();
    }

    private void PlayerRef_OnStateChange(PlayerBehavior.PlayerState prevState, PlayerBehavior.PlayerState targetState)
    {
        // Any state other than idle, for example starting to move, closes the hint.
        if (targetState != PlayerBehavior.PlayerState.idle)
        {
            Hide();
        }
    }

    private void PlayerManager_OnPlayerRemoved(PlayerBehavior playerRef)
    {
        // The removed-player event is static and fires for every player, so only the player this
        // widget was built for closes it.
        if (playerRef == this.playerRef)
        {
            Hide();
        }
    }
}
