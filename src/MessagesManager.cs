/*
 * Shows and dismisses message boxes built from MessagesSheetLoader rows. SetupMessage stores the
 * row, stamps the time, fills the title, description and animal sprite, and opens messageMenu;
 * closeButton's release then calls CompletedMessage, which saves a PlayerPrefs flag per message
 * ID, hides the box and notifies ForegroundMenus and TutorialManager. The single instance is
 * reached through the static Instance(), set in Awake.
 */
using UnityEngine;

public class MessagesManager : MonoBehaviour 
{
	public static MessagesManager managerInstance;
	public MessagesSheetLoader messageSheetLoader;
	public tk2dTextMesh boxTitle;
	public tk2dTextMesh boxDescription;
	public tk2dSprite boxAnimal;
	public GameObject messageMenu;
	public ButtonHandler closeButton;

	MessagesSheetLoader.MessageData currentMessage;
	int currentMessageID;
	double lastTime;

	/// <summary>
	/// Logs an error but still returns null when no instance has woken yet.
	/// </summary>
	public static MessagesManager Instance()
	{
		if(managerInstance == null)
		{
			Debug.LogError("Havn't Assigned MessagesManager");
		}
		return managerInstance;
	}

	void Awake()
	{
		managerInstance = this;
	}

	// Use this for initialization
	void Start () 
	{
		closeButton.buttonReleaseEventCustom +=CompletedMessage;
	}

	public void SetupMessageUI(MessagesSheetLoader.MessageData messageData)
	{
		boxTitle.text = messageData.boxTitle;
		boxDescription.text = messageData.boxDescription;
		// animalSide 1 puts the animal at x 190 with positive x scale, 2 at x -190 mirrored, and 0
		// hides it; other values leave it as it was.
		if(messageData.animalSide == 1)
		{
			boxAnimal.gameObject.SetActive(true);
			boxAnimal.transform.localPosition = new Vector3(190,-169,-3);
			boxAnimal.scale = new Vector3(Mathf.Abs(boxAnimal.scale.x),boxAnimal.scale.y,boxAnimal.scale.z);

		}
		else if(messageData.animalSide == 2)
		{
			boxAnimal.gameObject.SetActive(true);
			boxAnimal.transform.localPosition = new Vector3(-190,-169,-3);
			boxAnimal.scale = new Vector3(-Mathf.Abs(boxAnimal.scale.x),boxAnimal.scale.y,boxAnimal.scale.z);

		}
		else if(messageData.animalSide == 0)
		{
			boxAnimal.gameObject.SetActive(false);
		}
	}

	public void ShowMessageUI()
	{
		messageMenu.gameObject.SetActive(true);
	}

	public void HideMessageUI()
	{
		messageMenu.gameObject.SetActive(false);
		currentMessage = null;
		currentMessageID = 0;
	}

	public bool isShowing()
	{
		return messageMenu.gameObject.activeSelf;
	}

	public void CompletedMessage(int buttonID)
	{
		// Clicks within one second of SetupMessage are ignored, so a quick double tap can't skip a
		// message.
		if(Time.time-lastTime>1)
		{
			PlayerPrefs.SetInt("Message"+currentMessage.unquieMessageID,1);
			// Kept in a local because HideMessageUI clears currentMessage.
			MessagesSheetLoader.MessageData message = currentMessage;
			// Hidden first: the next menu or objective may show another message.
			HideMessageUI();
			ForegroundMenus.Instance().NextMenu();
			TutorialManager.Instance().MessageCompleteEvent(message);
		}

	}

	public MessagesSheetLoader.MessageData GetMessageWithID(int messageID)
	{
		// The ID is a list index, which matches the unquieMessageID the sheet loader assigns in
		// row order; an out-of-range ID throws.
		return messageSheetLoader.messagesDataAll[messageID];
	}

	public void SetupMessage(MessagesSheetLoader.MessageData messageData) 
	{
		currentMessage = messageData;
		lastTime = Time.time;
		SetupMessageUI(messageData);
		ShowMessageUI();
	}


	public void LevelUpEvent(int newLevel)
	{

	}

	public void ClickBuildingFirstTimeEvent(MapController.ObjectTypes buildingType)
	{

	}

	public void ClickBuildingLevelEvent(MapController.ObjectTypes buildingType, int currentLevel)
	{
	
	}



}
