/*
 * Drives one mission card in the missions list. At Start it reads the mission at allMissionsID
 * from MissionManager's allMissions and sets the reward icon and one objective icon per sub
 * mission. UpdateUI rewrites the title, reward, progress and gem skip costs, and shows the collect
 * button once every objective is done. The collect and skip buttons forward to MissionManager,
 * using currentMissionID as the index into currentMissions. Update slides the card toward a target
 * position and, when a completed card arrives, asks MissionManager to remove the mission.
 */
using UnityEngine;

public class MissionScrollUI : MonoBehaviour
{
	//View Mesh Info
	const float ANIMATE_SPEED = 1.0f;
	/// <summary>
	/// updateSpeed starts at ANIMATE_SPEED and is multiplied by this factor on every animating
	/// frame, so the slide keeps accelerating.
	/// </summary>
	const float ANIMATE_SPEED_INCREASE = 2.0f;
	/// <summary>
	/// allMissionsID picks the definition shown from allMissions, while currentMissionID indexes
	/// currentMissions for collecting and skipping.
	/// </summary>
	public int allMissionsID = 0;
	public int currentMissionID = 0;
	
	public ButtonHandler collectButton;
	public GameObject alertObject;
	
	public tk2dSpriteAnimation cowAnimation;
	public tk2dSpriteAnimation chickenAnimation;
	public tk2dSpriteAnimation pigAnimation;
	
	public tk2dTextMesh missionTitleLabel;
	public tk2dTextMesh rewardValueLabel;
	public tk2dSprite rewardSpriteLabel;
	
	public tk2dSpriteCollectionData buildingCollection;
	public tk2dSpriteCollectionData produceCollection;
	public tk2dSpriteCollectionData soilCollection;
	public tk2dSpriteCollectionData backdropCollection;
	public tk2dSpriteCollectionData animalCollection;
	
	//Animation
	public bool isAnimating = false;
	/// <summary>
	/// isComplete is set once by StartCompleteAnimation. After that, AnimateToPosition is ignored,
	/// and arriving at the target removes the mission.
	/// </summary>
	public bool isComplete = false;
	
	Vector3 animateToPosition;
	float updateSpeed = ANIMATE_SPEED;
	
	//Sub Missions
	public ObjectiveUI[] objectivesUI;
		
	//Mission State
	[HideInInspector]
	public bool hasCompletedMission = false;
	
	void Awake()
	{
		collectButton.buttonReleaseEvent += CollectReward;
		
		for(int i=0;i<objectivesUI.Length;i++)
		{
			// Each skip button carries its objective slot index, which ObjectiveSpeedup receives
			// as newButtonID.
			objectivesUI[i].speedUpButton.buttonHandlerID = i;
			objectivesUI[i].speedUpButton.buttonReleaseEventCustom += ObjectiveSpeedup;
		}
	}
	
	void Start()
	{
		// Runs in Start, once MissionManager has assigned allMissionsID after Awake.
		ChangeSprite();
	}
	
	void ChangeSprite()
	{
		if(MissionManager.Instance().currentMissions.Count >= currentMissionID)
		{
			Mission newMission = MissionManager.Instance().allMissions[allMissionsID];
			
			//Change Rewards Picture
			if(newMission.rewardType == Mission.MissionRewardType.Coins)
			{
				rewardSpriteLabel.SetSprite ("coinIcon");
			}
			else if(newMission.rewardType == Mission.MissionRewardType.Gems)
			{
				rewardSpriteLabel.SetSprite ("gemIcon");
			}
			else if(newMission.rewardType == Mission.MissionRewardType.Xp)
			{
				rewardSpriteLabel.SetSprite ("starHUD");
			}
			
			//Load Objective Objects
			for(int i=0;i<newMission.subMissions.Count;i++)
			{
				// Slot i shows sub mission i, so objectivesUI needs at least as many slots as the
				// mission has sub missions; the sheet loader adds sub missions only for rows
				// listing at most four.
				SubMission subMission = newMission.subMissions[i];
				if(ObjectValues.Instance().GetObjectGroup(subMission.objectTypeGraphic) == ObjectValues.ObjectGroupType.Building)
				{
					if(subMission.objectTypeGraphic == MapController.ObjectTypes.Soil)
					{
						// Soil uses its own collection and a fixed offset, in addition to the
						// shared building scale applied below.
						objectivesUI[i].collectObject.Collection = soilCollection;
						objectivesUI[i].collectObject.transform.localPosition = new Vector3(-0.16f,0.0023f,-0.041f);
						objectivesUI[i].collectObject.SetSprite(ObjectValues.Instance().GetSpriteName(subMission.objectTypeGraphic));
					}
					else if(GlobalConstants.IsDecoration (subMission.objectTypeGraphic))
					{
						objectivesUI[i].collectObject.Collection = backdropCollection;
						objectivesUI[i].collectObject.SetSprite(ObjectValues.Instance().GetSpriteName(subMission.objectTypeGraphic));
					}
					else if(subMission.objectTypeGraphic == MapController.ObjectTypes.CowHouse || 
						subMission.objectTypeGraphic == MapController.ObjectTypes.PigHouse || 
						subMission.objectTypeGraphic == MapController.ObjectTypes.ChickenHouse)
					{
						if(subMission.objectTypeGraphic == MapController.ObjectTypes.CowHouse)
						{
							// Animal houses get a sprite animator playing the Idle clip from the
							// matching library instead of a static sprite; ChangeSprite runs only
							// from Start, so each slot gets one animator.
							tk2dSpriteAnimator animator = objectivesUI[i].collectObject.gameObject.AddComponent <tk2dSpriteAnimator>();
							animator.playAutomatically = true;
							animator.Library = cowAnimation;
							animator.Play ("Idle");
						}
						else if(subMission.objectTypeGraphic == MapController.ObjectTypes.PigHouse)
						{
							tk2dSpriteAnimator animator = objectivesUI[i].collectObject.gameObject.AddComponent <tk2dSpriteAnimator>();
							animator.playAutomatically = true;
							animator.Library = pigAnimation;
							animator.Play ("Idle");
						}
						else if(subMission.objectTypeGraphic == MapController.ObjectTypes.ChickenHouse)
						{
							tk2dSpriteAnimator animator = objectivesUI[i].collectObject.gameObject.AddComponent <tk2dSpriteAnimator>();
							animator.playAutomatically = true;
							animator.Library = chickenAnimation;
							animator.Play ("Idle");
						}
					}
					else
					{
						objectivesUI[i].collectObject.Collection = buildingCollection;
						objectivesUI[i].collectObject.SetSprite(ObjectValues.Instance().GetSpriteName(subMission.objectTypeGraphic));
					}
					
					//Set Objective Size
					float newScale = GlobalConstants.GetBuildingIconScale(subMission.objectTypeGraphic);
					// Every building icon, including soil, decorations and animal houses, is
					// scaled by its building icon scale.
					objectivesUI[i].collectObject.transform.localScale = new Vector3(newScale,newScale,newScale);
				}
				else if(ObjectValues.Instance().GetObjectGroup(subMission.objectTypeGraphic) == ObjectValues.ObjectGroupType.Produce || 
					ObjectValues.Instance().GetObjectGroup(subMission.objectTypeGraphic) == ObjectValues.ObjectGroupType.Crop)
				{
					objectivesUI[i].collectObject.Collection = produceCollection;
					objectivesUI[i].collectObject.SetSprite(ObjectValues.Instance().GetSpriteName(subMission.objectTypeGraphic));
					// Produce and crop icons are reset to unit scale.
					objectivesUI[i].collectObject.transform.localScale = Vector3.one;
				}
				else if(ObjectValues.Instance().GetObjectGroup(subMission.objectTypeGraphic) == ObjectValues.ObjectGroupType.Neutral)
				{
					// Only these five neutral types get a sprite; any other neutral type keeps the
					// prefab's sprite.
					if(subMission.objectTypeGraphic == MapController.ObjectTypes.Bee || 
						subMission.objectTypeGraphic == MapController.ObjectTypes.Butterfly ||
						subMission.objectTypeGraphic == MapController.ObjectTypes.Cricket ||
						subMission.objectTypeGraphic == MapController.ObjectTypes.LadyBug ||
						subMission.objectTypeGraphic == MapController.ObjectTypes.Spider)
					{
						objectivesUI[i].collectObject.Collection = animalCollection;
						objectivesUI[i].collectObject.SetSprite(ObjectValues.Instance().GetSpriteName(subMission.objectTypeGraphic));
					}
				}
			}
		}
	}
	
	public void ShowAlert(bool showState)
	{
		alertObject.SetActive (showState);
	}
	
	public void UpdateUI()
	{
		if(MissionManager.Instance().currentMissions.Count >= currentMissionID+1)
		{
			//Get Current Mission
			Mission currentMission = MissionManager.Instance ().allMissions[allMissionsID];
			
			//Update Title
			missionTitleLabel.text = currentMission.missionName;
			
			//Update Reward
			rewardValueLabel.text = currentMission.rewardValue.ToString ();
			
			//Update Each SubUI
			hasCompletedMission = true;
			// hasCompletedMission starts true, and any unfinished objective clears it; with no sub
			// missions it stays true.
			for(int i=0;i<currentMission.subMissions.Count;i++)
			{
				SubMission subMission = currentMission.subMissions[i];
				//Amount
				objectivesUI[i].amountToCollect.text = subMission.currentValue.ToString () + " / " + subMission.amountValueMax.ToString ();
				
				//Title
				objectivesUI[i].title.text = subMission.missionDescription;
				
				//SpeedUp
				int speedUpCost = ObjectValues.Instance().GetGemCost (subMission.objectType) * (subMission.amountValueMax - subMission.currentValue);
				// The cost is gems per item times items left: 3 gems with 4 of 10 done costs 18. A
				// negative result, as when currentValue exceeds the target with a positive
				// per-item cost, marks the objective complete at its target and shows 0.
				if(speedUpCost < 0)
				{
					subMission.currentValue = subMission.amountValueMax;
					subMission.hasCompleted = true;
					speedUpCost = 0;
				}
				objectivesUI[i].speedUpLabel.text = speedUpCost.ToString ();
				
				//Completed
				if(subMission.hasCompleted)
				{
					objectivesUI[i].speedUp.SetActive (false);
					objectivesUI[i].completed.SetActive (true);
					objectivesUI[i].amountToCollect.gameObject.SetActive (false);
				}
				else
				{
					hasCompletedMission = false;
					objectivesUI[i].speedUp.SetActive (true);
					objectivesUI[i].completed.SetActive (false);
					objectivesUI[i].amountToCollect.gameObject.SetActive (true);
				}
			}
			
			if(hasCompletedMission)
			{
				// With all objectives done, this shows the collect button, the manager alert and
				// the first tab object, plus the card's own alert if it is hidden.
				collectButton.gameObject.SetActive (true);
				MissionManager.Instance().SetAlertObject(true);
				MissionManager.Instance().tabObjects[0].SetActive (true);
				
				if(alertObject.activeSelf == false)
				{
					ShowAlert(true);
				}
			}
		}
	}
	
	void CollectReward(object sender, System.EventArgs e)
	{
		// Clicks are ignored while the card is animating.
		if(!isAnimating)
		{
			MissionManager.Instance().CompleteMission(currentMissionID);
			
			AnalayticManager.LogEvent("Missions",currentMissionID.ToString (),"Completed",0);
			
			SoundManager.Instance.PlayOnShotClip (SoundManager.SoundClips.ACHIEVEMENT_COMPLETE);
		}
	}
	
	void ObjectiveSpeedup(int newButtonID)
	{
		//Objective Button ID
		SubMission currentObjective = MissionManager.Instance().currentMissions[currentMissionID].subMissions[newButtonID];
		
		// Uses the same cost rule as UpdateUI, computed at click time and captured by the dialog
		// callback below.
		int gemCost = ObjectValues.Instance().GetGemCost(currentObjective.objectType) * (currentObjective.amountValueMax - currentObjective.currentValue);
		if(gemCost < 0)
		{
			Debug.Log ("Gem Cost Mistake " + ObjectValues.Instance().GetGemCost (currentObjective.objectType) + "," + currentObjective.amountValueMax + "," + -currentObjective.currentValue);
			currentObjective.currentValue = currentObjective.amountValueMax;
			currentObjective.hasCompleted = true;
			gemCost = 0;
		}
		AVMsgBox.Show("Are You Sure?","Would You Like to Spend " + gemCost + " Gems To Skip Objective?",
				AVMsgBoxType.YES_NO,
				delegate(AVMsgBoxResponse response2)
		{
			if (response2 == AVMsgBoxResponse.YES)
			{
				int missionID = MissionManager.Instance().currentMissions[currentMissionID].missionID;
				// The objective is completed only when ShowDiamondsBox returns true; otherwise the
				// skip location is recorded in lastTransactionLocationGems.
				if(LevelUpSystem.Instance ().ShowDiamondsBox(gemCost))
				{
					AnalayticManager.LogEvent("Missions",missionID.ToString (),"Skipped" + newButtonID.ToString (),0);
					
					MissionManager.Instance().CompleteObjective(currentMissionID,newButtonID);
				}
				else
				{
					AnalayticManager.lastTransactionLocationGems = "Objective" + newButtonID.ToString() + "Mission" + missionID.ToString();
				}
			}
		},new Vector3(Camera.main.transform.position.x,Camera.main.transform.position.y,-0.04f));
	}
	
	//--------------------------------------------------
	// Animate to Position
	//--------------------------------------------------
	public void StartCompleteAnimation()
	{
		if(!isComplete)
		{
			isAnimating = true;
			isComplete = true;

			animateToPosition = gameObject.transform.localPosition;
			// The target is the current position moved right by the card's collider width.
			animateToPosition.x += gameObject.GetComponent<BoxCollider>().size.x;
			
			Debug.Log ("Move to Position " + animateToPosition);
		}
	}
	
	public void AnimateToPosition(Vector3 posOffset)
	{
		if(!isComplete)
		{
			isAnimating = true;
			// posOffset is used as the absolute target local position, not added to the current
			// position.
			animateToPosition = posOffset;
		}
	}
	
	void Update()
	{
		if(isAnimating)
		{
			Vector3 newPosition = gameObject.transform.localPosition;
			// Each frame moves deltaTime × updateSpeed of the remaining distance: with 0.02 s
			// frames, the first three frames cover 2%, 4% and 8% as updateSpeed doubles.
			newPosition = newPosition + ((animateToPosition - newPosition) * Time.deltaTime * updateSpeed);
			
			// An axis snaps to its target once it is within updateSpeed × deltaTime, a threshold
			// that grows with the speed; y also snaps whenever it has dropped below the target.
			if(Mathf.Abs(newPosition.x - animateToPosition.x) < (updateSpeed * Time.deltaTime))
			{
				newPosition.x = animateToPosition.x;
			}
			if(Mathf.Abs(newPosition.y - animateToPosition.y) < (updateSpeed * Time.deltaTime) || newPosition.y < animateToPosition.y)
			{
				newPosition.y = animateToPosition.y;
			}
			
			updateSpeed *= ANIMATE_SPEED_INCREASE;
			
			// If repeated doubling has pushed a coordinate to infinity, the position is not
			// written and the animation is treated as finished.
			if(!float.IsInfinity(newPosition.x) && !float.IsInfinity(newPosition.y) && !float.IsInfinity(newPosition.z))
			{
				gameObject.transform.localPosition = newPosition;
			}
			else
			{
				//Done Animating
				if(isComplete)
				{
					MissionManager.Instance().RemoveMission (currentMissionID);
				}
				else
				{
					updateSpeed = ANIMATE_SPEED;
					isAnimating = false;
				}
			}
			
			// Equality holds once both axes have snapped and z matches. A completed card then
			// removes its mission; any other card resets its speed and stops.
			if(gameObject.transform.localPosition == animateToPosition)
			{
				//Done Animating
				if(isComplete)
				{
					MissionManager.Instance().RemoveMission (currentMissionID);
				}
				else
				{
					updateSpeed = ANIMATE_SPEED;
					isAnimating = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Serializable so each slot's references can be assigned in the inspector.
	/// </summary>
	[System.Serializable]
	public class ObjectiveUI
	{
		public tk2dTextMesh title;
		public tk2dSprite collectObject;
		public tk2dTextMesh amountToCollect;
		public GameObject speedUp;
		public ButtonHandler speedUpButton;
		public tk2dTextMesh speedUpLabel;
		public GameObject completed;
	}
}
