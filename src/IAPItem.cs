/*
 * Serializable record of one purchasable product: identifier, type, price and value.
 */
using System;
using UnityEngine;

[Serializable]
public class IAPItem
{
	public string productID;
	public PType productType;
	public float price;
	public int value;
}
