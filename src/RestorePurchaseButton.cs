/*
 * Restores in-app purchases when the button is released; Start subscribes the handler, and the
 * button ID it receives is not used.
 */
using UnityEngine;
using System.Xml.Serialization;
using Facebook;
using Facebook.MiniJSON;
using TorriRo;

public class RestorePurchaseButton : MonoBehaviour 
{
	public ButtonHandler restorePurchaseButton;
	
	// Use this for initialization
	void Start () 
	{
		restorePurchaseButton.buttonReleaseEventCustom += RestorePurchases;
	}
	
	void RestorePurchases(int buttonID)
	{
		InAppUnity.Instance.RestorePurchases();
	}
}
