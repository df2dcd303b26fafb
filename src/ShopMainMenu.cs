/*
 * Keeps the alert hidden, switching it off on any frame it is active.
 */
using UnityEngine;

public class ShopMainMenu : MonoBehaviour 
{
	public GameObject alert;
	void Start () 
	{
		alert.SetActive(false);
	}

	void Update () 
	{
		if(alert.activeSelf)
		{
			alert.SetActive(false);
		}
	
	}
			

}
