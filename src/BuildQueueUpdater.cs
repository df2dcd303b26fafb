/*
 * Fills the build window for one object type: its title, its build time, and each BuildQueue
 * ingredient slot shown as "owned / needed", red when the player is short. Enabling the window
 * refreshes it, collects every finished item through BuildQueue and queues the queue-building
 * tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class BuildQueueUpdater: MonoBehaviour
{
	public BuildQueue buildQueue;
	public tk2dTextMesh title;
	public tk2dTextMesh growTime;	

	
	public MapController.ObjectTypes objectType;
	private float objectTime;
	private List<int> buyAmount = new List<int>();
	private List<MapController.ObjectTypes> buyTypes =  new List<MapController.ObjectTypes>();
	
	void Start () {
		
	}
	
	void OnEnable(){
		UpdateObjectList(objectType);
		buildQueue.CollectAllItems();
		
		ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.QueueBuilding, null, false));
	}
	
	public void ChangeObject(MapController.ObjectTypes newObjectTypes){
		objectType = newObjectTypes;
		UpdateObjectList(objectType);
	}
	
	public void UpdateObjectList(MapController.ObjectTypes inObjectType){
		objectType = inObjectType;
		
		objectTime = ObjectValues.Instance().GetBuildTime(objectType);
		buyAmount =  ObjectValues.Instance().GetIngredientAmount(objectType);
		buyTypes = ObjectValues.Instance().GetIngredientType(objectType);
		
		growTime.text =  TimeCalculator.GetDayHourSecTime(objectTime);
		title.text = ObjectValues.Instance().GetObjectName(objectType);
		
		// Loops over ingredientLabels but also indexes ingredientSprites, so that array must be at
		// least as long; buyAmount is read at the same index as buyTypes. Slots past the
		// ingredient count are hidden with alpha 0.
		for(int i = 0; i < buildQueue.ingredientLabels.Length; i++){
			if(i < buyTypes.Count){
				buildQueue.ingredientSprites[i].SetSprite(ObjectValues.Instance().GetSpriteName(buyTypes[i]));
				StringBuilder ingredientBuilder = new StringBuilder(ObjectAmounts.Instance().GetObject(buyTypes[i]).ToString());
				ingredientBuilder.Append(" / ");
				ingredientBuilder.Append(buyAmount[i].ToString());
				buildQueue.ingredientLabels[i].text = ingredientBuilder.ToString();
				
				// E.g. owning 2 of 5 shows "2 / 5" in red; owning 5 or more shows it in white.
				if(ObjectAmounts.Instance().GetObject(buyTypes[i]) < buyAmount[i]){
					buildQueue.ingredientLabels[i].color = new Color(1f,0f,0f,1f);
				}else{
					buildQueue.ingredientLabels[i].color = new Color(1f,1f,1f,1f);
				}
				
				buildQueue.ingredientSprites[i].color = new Color(1f,1f,1f,1f);
			}else{
				buildQueue.ingredientSprites[i].color = new Color(1f,1f,1f,0f);
				buildQueue.ingredientLabels[i].color = new Color(1f,1f,1f,0f);
			}
		}
	}
}
