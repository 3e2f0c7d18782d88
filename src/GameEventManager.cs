/*
 * Static event hub linking game code to screens and cells. Handlers stay attached until removed,
 * so subscribers such as GameEggsCtrl unsubscribe in OnDisable.
 */
using System;

/// <summary>
/// The game's events: screens and cells subscribe, the Trigger methods raise them (no listener, no call).
/// </summary>
public static class GameEventManager
{
	public static event Action ClearAll, GameOver, GameRestart, Resurrection, NewPlayer, CheckTeach, CheckSkinSign, ClearCombo;
	/// <summary>
	/// CheckData carries a GameManager.DataID cast to int, raised by its property setters through
	/// Set. Eggs carries an EggsEnum cast to int, raised by GameEggsCtrl.
	/// </summary>
	public static event Action<int> CheckData, Eggs;

	/// <summary>
	/// GameManager.ChangeTo raises this before hiding every screen, so GameEggsCtrl clears its
	/// sevens list.
	/// </summary>
	public static void TriggerClearAll() { if (ClearAll != null) ClearAll(); }
	public static void TriggerGameOver() { if (GameOver != null) GameOver(); }
	public static void TriggerGameRestart() { if (GameRestart != null) GameRestart(); }
	public static void TriggerResurrection() { if (Resurrection != null) Resurrection(); }
	public static void TriggerNewPlayer() { if (NewPlayer != null) NewPlayer(); }
	public static void TriggerCheckTeach() { if (CheckTeach != null) CheckTeach(); }
	public static void TriggerCheckSkinSign() { if (CheckSkinSign != null) CheckSkinSign(); }
	public static void TriggerClearCombo() { if (ClearCombo != null) ClearCombo(); }
	public static void TriggerCheckData(int id) { if (CheckData != null) CheckData(id); }
	public static void TriggerEggs(int id) { if (Eggs != null) Eggs(id); }
}
