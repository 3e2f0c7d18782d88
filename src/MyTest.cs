/*
 * A keyboard harness for BI. Awake initializes BI with fixed device values, and each of Q, W, E,
 * R, T and Y sends one report with fixed arguments. Only one key is handled per frame, checked in
 * that order.
 */
using UnityEngine;

public class MyTest : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		BI.Init("0000000000000", "0000*0000", "test", "0.0.0");
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (Input.GetKeyDown(KeyCode.Q))
		{
			BI.install();
		}
		else if (Input.GetKeyDown(KeyCode.W))
		{
			BI.equipment();
		}
		else if (Input.GetKeyDown(KeyCode.E))
		{
			BI.dau("107", "wifi");
		}
		else if (Input.GetKeyDown(KeyCode.R))
		{
			BI.economy("107", "6", "600", "earning", "商城", "金币购买", "600金币");
		}
		else if (Input.GetKeyDown(KeyCode.T))
		{
			BI.payment("107", "6", "000-000000", "600");
		}
		else if (Input.GetKeyDown(KeyCode.Y))
		{
			BI.count_adtracking("107", "test", "test2");
		}
	}
}
