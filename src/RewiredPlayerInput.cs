/*
 * Adapts a Rewired player's two movement axes and named button actions to the IPlayerInput
 * queries. Each directional "button" is true when one raw axis goes beyond the deadzone in one
 * sign. Its Down and Up variants compare the current raw value with the previous frame's, so they
 * are true only on the frame the threshold is crossed. PlayerId must be set before any query,
 * because player stays null until then.
 */
using UnityEngine;
using Rewired;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

public class RewiredPlayerInput : MonoBehaviour, IPlayerInput {
	[SerializeField]
	protected string horizontalActionName = "Move Horizontal";
	[SerializeField]
	protected string lateralActionName = "Move Lateral";
	/// <summary>
	/// Only values strictly beyond this count as pressed: with 0.3, a raw -0.5 is a down press but
	/// -0.3 is not.
	/// </summary>
	[SerializeField, Range(0f, 0.99f)]
	protected float axisDeadzone = 0.3f;
	
	protected Player player;
	public Player RewiredPlayer {
		get { return player; }
	}
	public int PlayerId {
		get { return player.id; }
		// Rebinds every query to another Rewired player, so input switches at once.
		set { player = ReInput.players.GetPlayer(value); }
	}

	public Vector2 GetInputDirection() {
		// No deadzone or clamping here, so a full diagonal has length about 1.41.
		return (Vector2.right * player.GetAxisRaw(horizontalActionName)) + (Vector2.up * player.GetAxisRaw(lateralActionName));
	}

	#region Get Buttons
	public bool GetDownButton() {
		return player.GetAxisRaw(lateralActionName) < -axisDeadzone;
	}
	public bool GetDownButtonDown() {
		// Prev -0.2 and now -0.6 gives true; on the next frame prev is -0.6, so it is false.
		return player.GetAxisRaw(lateralActionName) < -axisDeadzone && player.GetAxisRawPrev(lateralActionName) >= -axisDeadzone;
	}
	public bool GetDownButtonUp() {
		return player.GetAxisRaw(lateralActionName) >= -axisDeadzone && player.GetAxisRawPrev(lateralActionName) < -axisDeadzone;
	}

	public bool GetLeftButton() {
		return player.GetAxisRaw(horizontalActionName) < -axisDeadzone;
	}
	public bool GetLeftButtonDown() {
		return player.GetAxisRaw(horizontalActionName) < -axisDeadzone && player.GetAxisRawPrev(horizontalActionName) >= -axisDeadzone;
	}
	public bool GetLeftButtonUp() {
		return player.GetAxisRaw(horizontalActionName) >= -axisDeadzone && player.GetAxisRawPrev(horizontalActionName) < -axisDeadzone;
	}

	public bool GetRightButton() {
		return player.GetAxisRaw(horizontalActionName) > axisDeadzone;
	}
	public bool GetRightButtonDown() {
		return player.GetAxisRaw(horizontalActionName) > axisDeadzone && player.GetAxisRawPrev(horizontalActionName) <= axisDeadzone;
	}
	public bool GetRightButtonUp() {
		// The release frame: the previous value was beyond the threshold and the current one is
		// back inside it or past it on the other side.
		return player.GetAxisRaw(horizontalActionName) <= axisDeadzone && player.GetAxisRawPrev(horizontalActionName) > axisDeadzone;
	}

	public bool GetUpButton() {
		return player.GetAxisRaw(lateralActionName) > axisDeadzone;
	}
	public bool GetUpButtonDown() {
		return player.GetAxisRaw(lateralActionName) > axisDeadzone && player.GetAxisRawPrev(lateralActionName) <= axisDeadzone;
	}
	public bool GetUpButtonUp() {
		return player.GetAxisRaw(lateralActionName) <= axisDeadzone && player.GetAxisRawPrev(lateralActionName) > axisDeadzone;
	}


	public bool GetAnyDirectionButton() {
		return GetLeftButton() || GetRightButton() || GetDownButton() || GetUpButton();
	}
	public bool GetAnyDirectionButtonDown() {
		// True if any single axis crossed its threshold this frame, even while another axis is
		// already held.
		return GetLeftButtonDown() || GetRightButtonDown() || GetDownButtonDown() || GetUpButtonDown();
	}
	public bool GetAnyDirectionButtonUp() {
		return GetLeftButtonUp() || GetRightButtonUp() || GetDownButtonUp() || GetUpButtonUp();
	}

	#endregion


	public bool GetActionDown(string actionName) {
		// The name must match an action defined in Rewired.
		return RewiredPlayer.GetButtonDown(actionName);
	}
	public bool GetAction(string actionName) {
		return RewiredPlayer.GetButton(actionName);
	}
	public bool GetActionUp(string actionName) {
		return RewiredPlayer.GetButtonUp(actionName);
	}
}
