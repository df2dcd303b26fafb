/*
 * Runs the metal detector's menu and its cooldown. The label shows how many finds are left in the
 * round, FinishedCollecting starts a wait of GlobalConstants.waitTime seconds, and Update counts
 * it down and ends the wait when it runs out; paying the diamond speedup also ends it. The button
 * handlers, Update and the XML save and load methods share isWaiting, itemsFound and
 * timeSinceFinished. ChangeTime applies offline time by shifting the wait's start. Start
 * subscribes the button handlers.
 */
using UnityEngine;
using System.Xml;
using System.Text;

public class MetalDetectorMenu : MonoBehaviour
{
	public ButtonHandler speedupButton, menuButton;
	public GameObject menuObject, centerCamera;

	public tk2dTextMesh timerLabel, tryRemainingLabel, diamondSpeedupLabel;
	
	private Vector3 originalScale;
	private GameObject panelObject;
	[HideInInspector]
	public int itemsFound = 0;

	public int totalItemsFound = 0;

	[HideInInspector]
	public bool  isWaiting = false, isMenuOpen = false;
	[HideInInspector]
	public double timeSinceFinished;


	/// <summary>
	/// Recomputed every frame in Update from the remaining time, so SpeedupButton charges the cost
	/// shown on the label that frame.
	/// </summary>
	int diamondSpeedupCost = 0;

	void Start ()
	{
		menuButton.buttonReleaseEventCustom += MenuButton;
		speedupButton.buttonReleaseEventCustom += SpeedupButton;
		originalScale = menuObject.transform.localScale;

		panelObject = GameObject.Find("Panel(Map)");
	}

	/// <summary>
	/// Does nothing while a tile menu is open. If ShowDiamondsBox accepts the cost, the wait ends
	/// at once; otherwise the purchase location is recorded for analytics.
	/// </summary>
	void SpeedupButton(int buttonID)
	{
		if (!TileMenus.Instance().isInMenu)

			if (LevelUpSystem.Instance().ShowDiamondsBox(diamondSpeedupCost))
			{
				FinishWaiting();
			}
			else
			{
				AnalayticManager.lastTransactionLocationGems = "MetalDetectorSpeedup";
			}
	}

	/// <summary>
	/// Below the metal detector's unlock level, shows an unlock warning with that level. At or
	/// above it, toggles the menu and queues the tutorial on every toggle.
	/// </summary>
	void MenuButton(int buttonID)
	{
		if (!TileMenus.Instance().isInMenu)
		{
			if (LevelUpSystem.Instance().currentLevel >= ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.MetalDetector))
			{
				isMenuOpen = !isMenuOpen;
				menuObject.SetActive(isMenuOpen);
				ForegroundMenus.Instance().PushMenuOnList(new ForegroundMenus.PushMenu(ForegroundMenus.PushMenu.PushMenuType.Tutorial, TutorialManager.TutorialType.MetalDetector, null, false));
			}
			else
			{
				UnlockWarning.SpawnUnlockWarning(ObjectValues.Instance().GetUnlockLevel(MapController.ObjectTypes.MetalDetector));
			}
		}
	}

	public void HideMenu()
	{
		isMenuOpen = false;
		menuObject.SetActive(false);
	}

	public void FinishedCollecting()
	{
		isWaiting = true;
		timeSinceFinished = Time.time;
		tryRemainingLabel.gameObject.SetActive(false);
		timerLabel.gameObject.SetActive(true);
		speedupButton.gameObject.SetActive(true);
		NotificationManager.Instance().AddNotification(NotificationManager.TimeNotificationTypes.MetalDetectorReady, GlobalConstants.waitTime, string.Empty, string.Empty);
	}

	public void FinishWaiting()
	{
		isWaiting = false;
		itemsFound= 0;
		UpdateRemainingUI();
		tryRemainingLabel.gameObject.SetActive(true);
		timerLabel.gameObject.SetActive(false);
		speedupButton.gameObject.SetActive(false);
	}

	public void ChangeTime(double secondDifference)
	{
		// Subtracting moves the start of the wait earlier, so a positive difference shortens the
		// remaining time by that many seconds.
		timeSinceFinished-=secondDifference;
	}

	public void AddItemFound()
	{
		totalItemsFound++;
		itemsFound++;
		UpdateRemainingUI();
	}

	void UpdateRemainingUI()
	{
		// If maxItemsPerGo were 5 and two items were found, the label would read "3 Remaining".
		StringBuilder builder = new StringBuilder((GlobalConstants.maxItemsPerGo-itemsFound).ToString());
		builder.Append(" Remaining");
		tryRemainingLabel.text = builder.ToString();
	}


	void Update () 
	{
		// Computed every frame even when not waiting; with no wait running it only feeds the
		// speedup cost label.
		float remainingTime = (float)(GlobalConstants.waitTime-(Time.time-timeSinceFinished));
		diamondSpeedupCost = ObjectValues.Instance().GetDiamondSpeedUpCost(remainingTime);
		diamondSpeedupLabel.text = diamondSpeedupCost.ToString();

		if(isWaiting)
		{

			if(remainingTime <= 0)
			{
				FinishWaiting();
			}
			else
			{
				StringBuilder builder = new StringBuilder("Try Again in ");
				builder.Append(TimeCalculator.GetDayHourSecTime(remainingTime));
				timerLabel.text = builder.ToString();
			}
		}

		// The menu closes on any frame where RaycastManager reports no hit, or a hit on anything
		// other than the menu or speedup button.
		if(RaycastManager.didHit)
		{
			if(RaycastManager.hitObject !=menuButton.gameObject && RaycastManager.hitObject != speedupButton.gameObject)
			{
				HideMenu();
			}
		}
		else
		{
			HideMenu();
		}
	}

	public void LoadObject(XmlDocument xmlDoc)
	{
		XmlNodeList nodeList = xmlDoc.GetElementsByTagName("mD");
		foreach(XmlNode node1 in nodeList)
		{
			XmlNodeList childList = node1.ChildNodes;
			foreach(XmlNode node2 in childList)
			{	
				if(node2.Name == "mDt")
				{
					// Fields as SaveObject writes them: items found, whole seconds elapsed since
					// the wait began, waiting flag, and an optional total count. A three-field
					// entry leaves totalItemsFound unchanged.
					string[] saveArray = node2.InnerText.Split(","[0]);


					isWaiting = bool.Parse(saveArray[2]);
					if(isWaiting)
					{
						// These calls set the labels and buttons for the loaded state. itemsFound
						// and timeSinceFinished are assigned after them, so the saved values
						// replace what they reset.
						FinishedCollecting();
					}
					else
					{
						FinishWaiting();
					}
					itemsFound = int.Parse(saveArray[0]);
					// Turns the saved elapsed time back into a start time: with 120 saved and
					// Time.time at 5, timeSinceFinished becomes -115, so 120 seconds already count
					// as elapsed.
					timeSinceFinished = Time.time-double.Parse(saveArray[1]);

					if(saveArray.Length >= 4)
					{
						totalItemsFound = int.Parse(saveArray[3]);
					}
				}
			}
		}

		UpdateRemainingUI();
	}
	
	public void SaveObject(XmlDocument xmlDoc)
	{
		try
		{
			XmlElement mDTypeNode = xmlDoc.DocumentElement;
			XmlElement cnode = xmlDoc.CreateElement("mD");
			XmlElement node = xmlDoc.CreateElement("mDt");
			// Elapsed seconds are stored rather than Time.time, which restarts at zero each
			// session; the int cast truncates to whole seconds.
			node.InnerText = itemsFound+","+((int)(Time.time-timeSinceFinished)).ToString()+","+isWaiting+","+totalItemsFound;
			cnode.AppendChild(node);
			mDTypeNode.AppendChild(cnode);
		}
		catch 
		{
			print("Unable to Save");
		}
	}
}
