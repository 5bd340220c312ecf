/*
 * Marks the Store_Item_Base on the same GameObject unavailable at Start when there is no
 * AchievementsManager or it lacks in-app purchase support; otherwise it leaves the item untouched.
 */
using UnityEngine;
using System;

[Serializable]
public class Store_Item_JujuBees : MonoBehaviour
{
	public Store_Item_JujuBees ()
	{
	}

	public virtual void Start()
	{
		if( (UnityEngine.Object) AchievementsManager.instance == (UnityEngine.Object) null || !AchievementsManager.instance.SupportsIAP() )
		{
			Store_Item_Base storeItemBase = (Store_Item_Base)gameObject.GetComponent<Store_Item_Base>();
			storeItemBase.SetStoreItemAvailable(false);
		}
	}

	public virtual void Main()
	{
	}
}
