using UnityEngine;
using TorriRo;

/// <summary>
/// The coin shop menu: shows each coin pack's price as the store gives it. A pack the store gives
/// no price for keeps the label it has.
/// </summary>
public class InAppPurchases : MonoBehaviour
{
	public string[] coinProductIDs;
	public tk2dTextMesh[] coinPriceLabels;

	public void UpdateCoinPrices() {
		for(int i = 0; i < coinProductIDs.Length; i++){
			string price = InAppUnity.Instance.GetPrice(coinProductIDs[i]);
			if(price != null){
				coinPriceLabels[i].text = price;
			}
		}
	}
}
