/*
 * Saves and restores which scenery objects have been destroyed. The state is one comma-separated
 * list of active flags in an "sC" element, in the order of sceneryObjects.
 */
using UnityEngine;
using System;
using System.Xml;

public class SceneryObject : MonoBehaviour {
	
	public GameObject[] sceneryObjects;
	MapController mapController;
	
    // Use this for initialization
	void Awake()
	{
		mapController = MapController.Instance();
	}
	
	public void LoadObject(XmlDocument xmlDoc)
	{
		XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName("sC");
		foreach(XmlNode xmlNode in xmlNodeList)
		{
			if(xmlNode.Name == "sC")
			{
				// Each entry is parsed as a bool. A false at index x runs that object's
				// SceneryDestroy with true, so "True,False" destroys the second object.
				string[] destroyList = xmlNode.InnerText.Split(new Char [] {',' });
				
				for(int x = 0; x<destroyList.Length;x++)
				{
					if(!bool.Parse(destroyList[x]))
					{
						SceneryDestroy destroyScript = sceneryObjects[x].GetComponentInChildren<SceneryDestroy>(true);
                        if (destroyScript != null)
                        {
                            destroyScript.DestroyBuilding(true);
                        }
						
					}
				}
			}
		}
	}



	public void SaveObject (XmlDocument xmlDoc)
	{	
		try
		{
			//XML Element
			XmlElement xmlRoot = xmlDoc.DocumentElement;
			XmlElement identityRoot = xmlDoc.CreateElement("sC");

			string saveString = string.Empty;

			if(sceneryObjects.Length > 0)
			{
				// The last flag is written after the loop, so there is no trailing comma. An empty
				// array saves an empty string.
				for(int x = 0; x < sceneryObjects.Length - 1;x++)
				{
					saveString += sceneryObjects[x].activeSelf.ToString() + ",";
				}
				
				saveString += sceneryObjects[sceneryObjects.Length-1].activeSelf.ToString();
				
			}
			
            identityRoot.InnerText = saveString;

			//Append XML
			xmlRoot.AppendChild(identityRoot);
		} 
		catch 
		{
			// Any failure is only printed.
			print ("Unable to Save");
		}
	}
}
