using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easter eggs (GameEggs with the same ID react to GameEventManager.Eggs):
/// Eggblue every 10th rotation of a piece; EggEXP on each merge of 7s (the 8 that explodes);
/// EggLight whenever a cell turns 7 while three or more cells show 7; EggSparkles every 3rd
/// AddRubbishNum (bought discards and the automatic one).
/// </summary>
public class GameEggsCtrl : MonoBehaviour
{
	public static GameEggsCtrl instance;
	public int RotationNum;
	public int RubbishNum;
	public List<Map> SevenList = new List<Map>();

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		GameEventManager.ClearAll += ClearSeven;
	}

	void OnDisable()
	{
		GameEventManager.ClearAll -= ClearSeven;
	}

	void ClearSeven()
	{
		SevenList.Clear();
	}

	public void AddRotationNum()
	{
		if (++RotationNum % 10 == 0) GameEventManager.TriggerEggs((int)EggsEnum.Eggblue);
	}

	public void AddRubbishNum()
	{
		if (++RubbishNum % 3 == 0) GameEventManager.TriggerEggs((int)EggsEnum.EggSparkles);
	}

	public void Compose(int num, int count)
	{
		if (num == 7) GameEventManager.TriggerEggs((int)EggsEnum.EggEXP);
	}

	public void AddSevenList(Map m)
	{
		if (!SevenList.Contains(m)) SevenList.Add(m);
		if (SevenList.Count >= 3) GameEventManager.TriggerEggs((int)EggsEnum.EggLight);
	}

	public void RemoveSevenList(Map m)
	{
		SevenList.Remove(m);
	}
}

public enum EggsEnum { Eggblue, EggEXP, EggLight, EggSparkles }
