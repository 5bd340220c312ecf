/*
 * Maps hint levels 1, 2 and 3 to their prices and returns 0 for any other value. With the debug
 * cheat on, the price is divided by 100, so 2000 becomes 20.
 */
using UnityEngine;

public class HintCommon : MonoBehaviour 
{
	public static int CostHint1 = 500;
	public static int CostHint2 = 2000;
	public static int CostHint3 = 5000;

	public static int HintLevel2Cost(object hintLevel)
	{
		int cost = 0;
		
		if(object.Equals(hintLevel, 1))
			cost = CostHint1;
		else if(object.Equals(hintLevel, 2))
			cost = CostHint2;
		else if(object.Equals(hintLevel, 3))
			cost = CostHint3;
			
		if(GameDebug.HintCostCheat)
			cost /= 100;
			
		return cost;
	}
}
