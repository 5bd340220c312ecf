/*
 * Seven product identifiers: BONUSPACK_2 is zero, then the six JUJU amounts in rising order.
 */
using System;
using UnityEngine;

[Serializable]
public enum PRODUCTS {
	BONUSPACK_2,
	JUJU_500,	
	JUJU_2500,	
	JUJU_5000,	
	JUJU_7500,	
	JUJU_10000,	
	JUJU_25000,	
}
