/*
 * Listens to static game events from the main menu, pause menu, level loading, level finish
 * triggers, player death and collectable pickups while the component is enabled. OnEnable attaches
 * one private handler per event, and OnDisable detaches the same set. Each handler's parameters
 * mirror its event's payload.
 */
using UnityEngine;

/// <summary>
/// Analytics engine
/// Listens for level and pause events
/// </summary>
public class IsometricAnalytics : MonoBehaviour
{
	private void OnEnable()
	{
		// Removing before adding keeps at most one subscription per event if OnEnable runs again
		// without OnDisable. Removing a delegate that was never added does nothing.
		MainMenu.OnNewGame -= OnNewGame;
		MainMenu.OnNewGame += OnNewGame;
		MainMenu.OnContinue -= OnContinue;
		MainMenu.OnContinue += OnContinue;
		PauseMenu.OnExitLevel -= OnBackToHub;
		PauseMenu.OnExitLevel += OnBackToHub;
		PauseMenu.OnBackToMainMenu -= OnBackToMainMenu;
		PauseMenu.OnBackToMainMenu += OnBackToMainMenu;
		GameManager.OnLevelLoadingStarted -= OnLevelStart;
		GameManager.OnLevelLoadingStarted += OnLevelStart;
		LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;
		LevelFinishTrigger.OnLevelFinishTrigger += OnLevelFinish;
		PlayerBehavior.OnPlayerDeath -= OnPlayerDeath;
		PlayerBehavior.OnPlayerDeath += OnPlayerDeath;
		CollectablePickup.OnCollect -= OnPickupCollected;
		CollectablePickup.OnCollect += OnPickupCollected;
	}

	/// <summary>
	/// Static events would otherwise keep referencing this component after it is disabled or
	/// destroyed.
	/// </summary>
	private void OnDisable()
	{
		MainMenu.OnNewGame -= OnNewGame;
		MainMenu.OnContinue -= OnContinue;
		PauseMenu.OnExitLevel -= OnBackToHub;
		PauseMenu.OnBackToMainMenu -= OnBackToMainMenu;
		GameManager.OnLevelLoadingStarted -= OnLevelStart;
		LevelFinishTrigger.OnLevelFinishTrigger -= OnLevelFinish;
		PlayerBehavior.OnPlayerDeath -= OnPlayerDeath;
		CollectablePickup.OnCollect -= OnPickupCollected;
	}

	// Use this for initialization
	void Start()
	{

	}

	private void OnNewGame()
	{

	}

	private void OnContinue()
	{

	}

	private void OnBackToHub()
	{

	}

	private void OnBackToMainMenu()
	{

	}

	private void OnLevelStart(string prevLevelId, string levelId, Vector3 anchorPoint)
	{

	}

	private void OnLevelFinish(string currentLevelId, LevelFinishTrigger triggerRef)
	{

	}

	private void OnPlayerDeath(Vector3 position, string levelId, bool killedByObject, PlayerBehavior playerRef)
	{

	}

	private void OnPickupCollected(PlayerBehavior player, int id)
	{

	}
}
