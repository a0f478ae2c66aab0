/*
 * Keeps one static record of whether the app is in the menu or in a game, together with the state
 * before it. It starts at MENU, and previousState starts at NONE. The Trigger methods first pop
 * navigation back to the root controller and then change the state; they also set
 * GameState.isStartedNewGame for continue and restart. Start attaches and initialises the NGUI UI
 * manager on the same object.
 */
using UnityEngine;
using Shared.Engine.UI;
using PuzzleGame.Game.UI;


public class GameManager : MonoBehaviour
{
	public enum GameManagerState
	{
		NONE,
		MENU,
		GAME

	}

	public static GameManagerState CurrentState
	{
		get
		{
			return currentState;
		}

		private set
		{
			previousState = currentState;
			currentState = value;
		}
	}

	public static GameManagerState previousState;

	private static GameManagerState currentState = GameManagerState.MENU;

	private NGUIUIManager uiManager;

	private void Start()
	{

		InitUIManager();
	}

	public static void TriggerMenu()
	{
		NavigationController.PopToRootController();
		CurrentState = GameManagerState.MENU;
	}

	public static void TriggerNewGame()
	{
		NavigationController.PopToRootController();
		CurrentState = GameManagerState.GAME;
	}

	public static void TriggerContinueGame()
	{
		NavigationController.PopToRootController();
		CurrentState = GameManagerState.GAME;

		GameState.isStartedNewGame = false;
	}

	/// <summary>
	/// The state is set to GAME here and again inside TriggerNewGame, so previousState is GAME once
	/// the call finishes.
	/// </summary>
	public static void TriggerRestartGame()
	{
		SaveGameManager.Reset(GameState.GetRotation());
		CurrentState = GameManagerState.GAME;

		GameState.isStartedNewGame = true;
		TriggerNewGame();
	}

	private void InitUIManager()
	{
		uiManager = gameObject.AddComponent<NGUIUIManager>();
		uiManager.Init();
	}

	private void updateState(GameManagerState state)
	{
		previousState = currentState;
		currentState = state;
	}
}
