using System;
using System.Collections.Generic;
using UnityEngine;

public class MessagesSheetLoader : MonoBehaviour
{
	
	public string sheetName;    //name of the file
	public List<MessageData> messagesDataAll = new List<MessageData>();
	[System.Serializable]
	public class MessageData					//this is where the contents of the file get loaded into
	{
		public string boxTitle;
		public string boxDescription;
		public int animalSide;
		public int unquieMessageID;
	}

	void Awake()
	{
		LoadValues();
	}

	/*
	 * Loads a TextAsset that is a csv file - loads up the contents of it into the container above
	 */
	void LoadValues()
	{
		// Reads Resources/GoogleSheets/<sheetName> as a CSV text asset.
		TextAsset flatFile = Resources.Load("GoogleSheets/" + sheetName, typeof(TextAsset))as TextAsset;

		string[] lines = flatFile.text.Split("\n"[0]);

		
		string currentLine = string.Empty;
		int id = 0;
		// lineNumber is the 1-based file line, i + 1, used in the error log.
		int lineNumber = 1;
		try{
			// Starts at 1 to skip the header row.
			for(int i = 1; i < lines.Length; i++)
			{
				lineNumber++;
				currentLine = lines[i];
				// Fields are split on every comma, so titles and descriptions can't contain
				// commas.
				string[] values = currentLine.Split(","[0]);
				if(values.Length <=9)	//lines with more than 8 commas are rejected
				{
					MessageData sheetData = new MessageData ();
					sheetData.boxTitle = values [0];
					sheetData.boxDescription = values [1];
					sheetData.animalSide = int.Parse(values [2]);

					// IDs count accepted rows only, so a rejected row does not use an ID.
					sheetData.unquieMessageID = id;
					id++;


					messagesDataAll.Add (sheetData);
				}
				else
				{
					Debug.LogError("Unable to Load Sheet: "+sheetName+","+i);
				}
				
			}
		}
		catch (Exception e)
		{
			Debug.LogError ("Error On " + sheetName + " Line: " + lineNumber);
			Debug.LogError (e.StackTrace);
		}
	}
}
