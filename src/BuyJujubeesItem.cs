/*
 * Six purchase options, each named by an amount, numbered zero to five in order.
 */
using System;
using UnityEngine;

[Serializable]
public enum BuyJujubeesItem {
	buy500,
	buy2500,
	buy5000,
	buy7500,
	buy10000,
	buy25000,
}
