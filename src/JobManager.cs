/*
 * Runs the delivery order board. It draws random orders from the object types unlocked up to the
 * player's level, keeps each Job paired by index with a JobScrollUI card, and lays the cards out
 * in two columns. Completing an order pays coins and XP, removes the delivered goods, sends the
 * plane away and rerolls the same Job in place, then tops the board back up to the maximum order
 * count. Orders and the lifetime order total are written to and read from the save XML, where
 * waiting jobs store elapsed seconds instead of absolute times.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class JobManager : MonoBehaviour 
{
	const string ORDER_COMPLETED_KEY = "ordersCompleted";
	public static JobManager managerInstance;
	
	/// <summary>
	/// currentJobs and currentJobsUI are parallel lists: index i in one matches index i in the
	/// other, and SortThatShitOut keeps each card's currentJobID equal to that index.
	/// </summary>
	[HideInInspector]
	public List<Job> currentJobs = new List<Job>();
	[HideInInspector]
	public List<JobScrollUI> currentJobsUI = new List<JobScrollUI>();
	
	/// <summary>
	/// Layout cursor for SortThatShitOut; it is reset there before each pass, so values left from
	/// an earlier pass do not matter.
	/// </summary>
	float currentX = -0.65f;
	float currentY = 0.0f;
	
	public tk2dTextMesh UnlockLabel;
	[HideInInspector]
	public List<MapController.ObjectTypes> unlockedObjects = new List<MapController.ObjectTypes>();
	public AirPlane airPlane;
	public tk2dUIScrollableArea scrollView;
	public Transform scrollContent;
	
	public GameObject tabAlertObject;
	
	//Total Orders
	public int totalOrdersCompleted = 0;
	
	public JobManager()
	{
	}
	
	/// <summary>
	/// Returns the instance set in Awake; before that it logs and returns null, which is why
	/// OpenMenuEnable checks for null.
	/// </summary>
	public static JobManager Instance()
	{
		if(managerInstance == null)
		{
			Debug.Log ("Haven't Assigned JobManager");
		}
		return managerInstance;
	}
	
	void Awake()
	{
		managerInstance = this;
		// Builds unlockedObjects before any job is made, since SetJob draws only from this list.
		AddItems();
		
		//Load Total Orders
		if(totalOrdersCompleted == 0)
		{
			// Read only while the field is still zero, so a nonzero inspector value is kept;
			// GetInt yields 0 when the key was never saved.
			totalOrdersCompleted = PlayerPrefs.GetInt (ORDER_COMPLETED_KEY);
		}
	}
	
	void Update()
	{
		for(int i=0;i<currentJobsUI.Count;i++)
		{
			currentJobsUI[i].UpdateDynamicUI();
		}
	}
	
	public void RemoveAlerts()
	{
		for(int i=0;i<currentJobsUI.Count;i++)
		{
			currentJobsUI[i].alertObject.SetActive (false);
		}
	}
	
	public void UpdateAllJobs()
	{
		for(int i=0;i<currentJobsUI.Count;i++)
		{
			currentJobsUI[i].UpdateUI(false);
		}
		
		if(currentJobsUI.Count > 0)
		{
			scrollView.ContentLength = scrollView.MeasureContentLength();
		}
	}
	
	/// <summary>
	/// jobID indexes both parallel lists. giveReward pays out and consumes the goods, setToWaiting
	/// starts a cooldown on the rerolled job, and forceComplete skips the plane check.
	/// </summary>
	public void CompleteJob(int jobID,bool giveReward,bool setToWaiting,bool forceComplete)
	{
		// Rewards are paid only while the plane is ready at its base, unless forceComplete is set.
		if(airPlane.currentState == AirPlane.PlaneState.ReadyForFly || forceComplete)
		{
			if(giveReward)
			{
				// Counts one order toward the neutral order objective, then each delivered type
				// with its amount.
				MissionManager.Instance().UpdateMission (1,MapController.ObjectTypes.Netural, SubMission.SubMissionType.CompleteOrder);
				MissionManager.Instance().UpdateMission (currentJobs[jobID].objectType0Max,currentJobs[jobID].objectType0, SubMission.SubMissionType.CompleteOrder);
				MissionManager.Instance().UpdateMission (currentJobs[jobID].objectType1Max,currentJobs[jobID].objectType1, SubMission.SubMissionType.CompleteOrder);
				
				LevelUpSystem.Instance().addCoin (currentJobs[jobID].coinRewardAmount);
				LevelUpSystem.Instance().addXp (currentJobs[jobID].xpRewardAmount);
				ObjectFlySpawner.Instance ().SpawnObject (Camera.main.ScreenToWorldPoint (Input.mousePosition),MapController.ObjectTypes.Coin);
				
				airPlane.FlyAway();
				
				//Remove Objects
				ObjectAmounts.Instance().RemoveObject(currentJobs[jobID].objectType0,currentJobs[jobID].objectType0Max);
				ObjectAmounts.Instance().RemoveObject(currentJobs[jobID].objectType1,currentJobs[jobID].objectType1Max);
				
				totalOrdersCompleted++;
				FarmAchievementManager.UpdatePlaneOrders(totalOrdersCompleted);
			}
			
			//Create New Job
			SetJob(currentJobs[jobID]);
			
			// SetJob above has already rerolled this Job object in place, so every read of its
			// rewards and amounts has to happen in the reward block first. The waiting timestamp
			// is set afterwards so it overrides the Normal state that SetJob sets.
			if(setToWaiting)
			{
				currentJobs[jobID].lastTime = Time.time;
				currentJobs[jobID].jobState = Job.JobState.Waiting;
			}
			
			currentJobsUI[jobID].UpdateUI(true);
			
			// Tops the board up to the maximum order count, then lays out and refreshes every
			// card.
			UpdateJobs();
			
			SortThatShitOut();
			UpdateAllJobs ();
		}
		else
		{
			// The plane is not ready and no force was given, so nothing changes and only a message
			// is shown.
			AVMsgBox.Show ("Plane Away","Wait for Plane to Arrive");
		}
	}
	
	public void AddItems()
	{
		unlockedObjects.Clear ();
		
		// Includes the current level: at level 2, the unlock lists for levels 0, 1 and 2 are
		// merged in that order.
		for(int t=0;t<LevelUpSystem.Instance().currentLevel+1;t++)
		{
			for(int i=0;i<ObjectValues.Instance ().GetJobUnlockTypes(t).Count;i++)
			{
				unlockedObjects.Add (ObjectValues.Instance ().GetJobUnlockTypes(t)[i]);
			}
		}
	}
	
	public void AddNewJob()
	{
		Job newJob = new Job();
		// Appended before SetJob, so the new job sits at the last index, which is where SpawnJobUI
		// looks for the newest job.
		currentJobs.Add (newJob);
		SetJob (newJob);
	}
	
	public void SetJob(Job newJob)
	{
		// Works on a copy so that removing the first pick leaves unlockedObjects intact. The
		// removal guarantees the second type differs from the first, which needs at least two
		// unlocked types.
		List<MapController.ObjectTypes> modifiedObjects = new List<MapController.ObjectTypes>(unlockedObjects);
		int randomID = Random.Range (0,modifiedObjects.Count);
		
		//Object 0
		newJob.objectType0 = modifiedObjects[randomID];
		modifiedObjects.RemoveAt(randomID);
		
		//Object 1
		randomID = Random.Range (0,modifiedObjects.Count);
		newJob.objectType1 = modifiedObjects[randomID];
		
		//Amounts
		int minAmount = ObjectValues.Instance ().GetMinJobIngredientAmount (newJob.objectType0);
		int minAmount1 = ObjectValues.Instance ().GetMinJobIngredientAmount (newJob.objectType1);
		int maxAmount = ObjectValues.Instance ().GetMaxJobIngredientAmount (newJob.objectType0);
		int maxAmount1 = ObjectValues.Instance ().GetMaxJobIngredientAmount (newJob.objectType1);
		
		// The integer Random.Range excludes its maximum, so the base amount runs from min to max
		// minus one before it is multiplied by amountBoost.
		newJob.objectType0Max = Random.Range(minAmount,maxAmount) * GlobalConstants.amountBoost;
		newJob.objectType1Max = Random.Range(minAmount1,maxAmount1) * GlobalConstants.amountBoost;

		//Coin & XP Reward
		int valueCoin = newJob.objectType0Max * ObjectValues.Instance ().GetCostAmount (newJob.objectType0);
		int valueCoin1 = newJob.objectType1Max * ObjectValues.Instance ().GetCostAmount (newJob.objectType1);
		int valueXp = newJob.objectType0Max * ObjectValues.Instance ().GetXpAmount (newJob.objectType0);
		int valueXp1 = newJob.objectType1Max * ObjectValues.Instance ().GetXpAmount (newJob.objectType1);
		// Coins are the sum of amount times cost for each type: for example, 3 items costing 5
		// plus 2 items costing 10 gives 35. XP is scaled by xpBoost and truncated by the int cast.
		newJob.coinRewardAmount = valueCoin + valueCoin1;
		newJob.xpRewardAmount = (int)((valueXp + valueXp1) * GlobalConstants.xpBoost);

		newJob.jobState = Job.JobState.Normal;
	}
	
	public void SortThatShitOut()
	{
		// Starting at -0.65 and flipping the sign before each use puts even indexes on the right
		// and odd indexes on the left.
		currentX = -0.65f;
		
		//Sort and Update UI
		for(int i=0;i<currentJobsUI.Count;i++)
		{
			currentY = (float)i;
			// Trace: i=0 gives (0.65, -0.25). i=1 sees x positive, so y drops back to 0, giving
			// (-0.65, -0.25). i=2 gives (0.65, -0.95) and i=3 gives (-0.65, -0.95), so each pair
			// shares a row 0.7 below the previous one.
			if(currentX > 0)
			{
				currentY -= 1.0f;
			}
			
			currentX = -currentX;
			currentJobsUI[i].currentJobID = i;
			
			currentJobsUI[i].transform.localPosition = new Vector3(currentX,-0.25f + (currentY * -0.35f),0.0f);
		}
	}
	
	public void SpawnJobUI(int jobIndex,bool createNewJob)
	{
		//Make sure one
		if(unlockedObjects.Count > 0)
		{
			// Cards are spawned only when at least one type is unlocked; the card prefab is loaded
			// from Resources each time.
			GameObject newUIObject = (GameObject) Instantiate (Resources.Load ("FarmHouse/OrdersScroll"));
			newUIObject.transform.parent = scrollContent;

			if(createNewJob)
			{
				AddNewJob();
			}
			
			JobScrollUI newScrollUI = newUIObject.GetComponent <JobScrollUI>();
			// Binds the card to the last job in the list. With createNewJob false, the caller must
			// have just appended its job, as LoadObject does.
			newScrollUI.currentJobID = currentJobs.Count - 1;
			newScrollUI.currentJob = currentJobs[currentJobs.Count - 1];
			newScrollUI.UpdateUI(true);
			
			scrollView.ContentLength = scrollView.MeasureContentLength();
			
			currentJobsUI.Add (newScrollUI);
			
			SortThatShitOut ();
		}
	}
	
	public void UpdateJobs()
	{	
		//Update Unlock Text
		if(LevelUpSystem.Instance().currentLevel < 3)
		{
			// The unlock hint shows below level 3 and is hidden from level 3 on.
			if(UnlockLabel.gameObject.activeSelf == false)
			{
				UnlockLabel.gameObject.SetActive (true);
			}
		}
		else
		{
			if(UnlockLabel.gameObject.activeSelf)
			{
				UnlockLabel.gameObject.SetActive (false);
			}
		}
		
		// Zero or negative when the board is already full, in which case the loop adds nothing.
		int jobsToAdd = ObjectValues.Instance().GetJobMaxOrders() - currentJobs.Count;

		for(int i=0;i<jobsToAdd;i++)
		{
			SpawnJobUI(currentJobsUI.Count - 1,true);
		}
	}
	
	public void ChangeTime(double secondDifference)
	{
		for(int i=0;i<currentJobs.Count;i++)
		{
			// Moving each start time earlier makes waiting jobs count secondDifference more
			// seconds as elapsed.
			currentJobs[i].lastTime -= secondDifference;
		}
	}
	
	public void LoadObject(XmlDocument xmlDoc)
	{
		XmlNodeList xmlNodes = xmlDoc.GetElementsByTagName("jM");
		
		foreach(XmlNode xmlNode in xmlNodes)
		{
			XmlNodeList xmlNodeList = xmlNode.ChildNodes;
			
			//Get Each Object
			foreach(XmlNode currentNode in xmlNodeList)
			{
				if(currentNode.Name == "jMA")
				{
					// A jMA entry holds six comma-separated integers, in the order SaveObject
					// writes them: type 0, type 1, their amounts, coins and XP.
					string[] dataSet = currentNode.InnerText.Split(new char[] {','});
					if(dataSet.Length > 0)
					{
						//New Job
						Job newJob = new Job();
						newJob.objectType0 = (MapController.ObjectTypes)int.Parse (dataSet[0]);
						newJob.objectType1 = (MapController.ObjectTypes)int.Parse (dataSet[1]);
						newJob.objectType0Max = int.Parse (dataSet[2]);
						newJob.objectType1Max = int.Parse (dataSet[3]);
						newJob.coinRewardAmount = int.Parse (dataSet[4]);
						newJob.xpRewardAmount = int.Parse (dataSet[5]);
						currentJobs.Add (newJob);
						
						SpawnJobUI(currentJobs.Count - 1,false);
					}
				}
				else if(currentNode.Name == "jMAT")
				{
					// A jMAT entry follows the jMA it belongs to, so it applies to the most
					// recently loaded job and card. The stored elapsed seconds become a start time
					// relative to the current Time.time.
					currentJobs[currentJobs.Count - 1].jobState = Job.JobState.Waiting;
					currentJobs[currentJobs.Count - 1].lastTime = (double)Time.time - int.Parse (currentNode.InnerText);
					currentJobsUI[currentJobsUI.Count - 1].UpdateUI(false);
				}
			}
			
			XmlNodeList xmlNodesTotalOrders = xmlDoc.GetElementsByTagName("jMTO");
			foreach(XmlNode xmlNode2 in xmlNodesTotalOrders)
			{
				if(xmlNode2.Name == "jMTO")
				{
					string[] dataSet = xmlNode2.InnerText.Split(new char[] {','});

					int loadedValue = int.Parse (dataSet[0]);
					// Keeps the larger of the saved total and the PlayerPrefs value from Awake, so
					// loading never lowers the count.
					if(loadedValue > totalOrdersCompleted)
					{
						totalOrdersCompleted = loadedValue;
					}
					Debug.Log ("Loaded Total Orders " + totalOrdersCompleted);
				}
			}
		}
		
		// Fills any remaining slots with new random jobs when the save held fewer than the
		// maximum.
		UpdateJobs();
	}
	
	public void SaveObject(XmlDocument xmlDoc)
	{
		try
		{
			//Get Root Element
			XmlElement root = xmlDoc.DocumentElement;
			
			//Create Main Node
			XmlElement xmlNode = xmlDoc.CreateElement("jM");
			
			//Each Job
			for(int i=0;i<currentJobs.Count;i++)
			{
				XmlElement jobNode = xmlDoc.CreateElement("jMA");
				string nodeValue = (int)currentJobs[i].objectType0 + "," + (int)currentJobs[i].objectType1
					+ "," + currentJobs[i].objectType0Max + "," + currentJobs[i].objectType1Max
					+ "," + currentJobs[i].coinRewardAmount + "," + currentJobs[i].xpRewardAmount;
					
				jobNode.InnerText = nodeValue;
				//Add
				xmlNode.AppendChild (jobNode);
				
				if(currentJobs[i].jobState == Job.JobState.Waiting)
				{
					XmlElement jobNode2 = xmlDoc.CreateElement("jMAT");
					// Saves elapsed seconds rather than lastTime, because Time.time restarts each
					// session: for example, lastTime 40 at Time.time 100 saves 60.
					jobNode2.InnerText = ((int)(Time.time - currentJobs[i].lastTime)).ToString ();
					//Add
					xmlNode.AppendChild (jobNode2);
				}
			}
			
			XmlElement totalOrdersNode = xmlDoc.CreateElement("jMTO");
			totalOrdersNode.InnerText = totalOrdersCompleted.ToString();
			xmlNode.AppendChild (totalOrdersNode);
			
			//Add
			root.AppendChild (xmlNode);
		}
		catch
		{
			// A failure before the final append is only printed, and in that case root gets no jM
			// node.
			print ("Unable to Save");
		}
	}
}
