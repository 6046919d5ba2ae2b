/*
 * Merchant asset: type, item level bonus and a list of loot-type picks used for its stock.
 */
using UnityEngine;

public class MerchantEditor : ScriptableObject
{
	public string nameID;
	public eMerchantType type;
	public int itemLvlBonus;
	[System.Serializable]
	public struct strTCMerchant {
		public eLootType type;
		public int picks;
	}
	public strTCMerchant[] TC;
}
