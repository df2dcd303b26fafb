/*
 * Reads one achievement sheet from Resources during Awake and appends its rows to
 * achivementList.allAchivements. Rows are split on newlines and the first row is skipped; columns
 * are comma-separated, with per-level values joined by hyphens. IDs count the accepted rows, so
 * they match list indices when the list starts empty.
 */
using UnityEngine;

#region class AchivementSheetLoader
public class AchivementSheetLoader : MonoBehaviour {
	
	public AchivementList achivementList;
	public string sheetName;
	// Use this for initialization
	void Awake () {
		LoadValues();
	}

	void LoadValues() {
		TextAsset bindata= Resources.Load("GoogleSheets/Achivement/" + sheetName,typeof(TextAsset)) as TextAsset;
		string[] data = bindata.text.Split(new char[] {'\n'});
		string currentLine = string.Empty;
		int id = 0;
		int lineIndex = 1;
		try {
			for(int i = 1; i < data.Length;i++)
			{
				lineIndex ++;
				currentLine = data[i];
				string[] splitValues = currentLine.Split(new char[] { ',' });
				// Only rows with 7 columns are taken, so names and descriptions cannot contain
				// commas, and a blank or short row is logged and skipped.
				if(splitValues.Length == 7)
				{
					Achivement achivement = new Achivement();
					achivement.name = splitValues[0];
					achivement.description = splitValues[1];
					// Sheet type numbers are 2 above ObjectTypes values: a sheet value of 5
					// becomes ObjectTypes value 3.
					achivement.objectType = (MapController.ObjectTypes)(int.Parse(splitValues[2])-2);
					achivement.ObjectAmounts = GetPerLevelValues(splitValues[3], 0);
					achivement.rewardType = GetPerLevelObjectTypesValues(splitValues[4], -2);
					achivement.rewardAmount = GetPerLevelValues(splitValues[5], 0);
					achivement.levelUnlock = int.Parse(splitValues[6]);
					achivement.achivementID = id;
					id ++;
					achivementList.allAchivements.Add(achivement);
				}
				else
				{
					Debug.LogError("Unable to Load Sheet: " + sheetName + "," + i);
				}
			}
		}
		catch {
			Debug.LogError(sheetName + "Achivements Sheet Line: "+lineIndex);		
		}
	}

	/// <summary>
	/// Example: "10-25-50" with offset 0 gives {10, 25, 50}. Because '-' is the separator, negative
	/// numbers cannot be written.
	/// </summary>
	public int[] GetPerLevelValues(string info, int offset) {
		string[] splitInfo = info.Split('-');
		int[] values = new int[splitInfo.Length];
		for(int i = 0; i < values.Length; i++) {
			values[i] = int.Parse(splitInfo[i]) + offset;
		}
		return values;
	}

	/// <summary>
	/// Same hyphen format; the offset is added before each number is cast to ObjectTypes.
	/// </summary>
	public MapController.ObjectTypes[] GetPerLevelObjectTypesValues(string info, int offset) {
		string[] splitInfo = info.Split('-');
		MapController.ObjectTypes[] values = new MapController.ObjectTypes[splitInfo.Length];
		for(int i = 0; i < values.Length; i++) {
			values[i] = (MapController.ObjectTypes)(int.Parse(splitInfo[i]) + offset);
		}
		return values;
	}
}
#endregion
