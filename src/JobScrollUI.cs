/*
 * Shows one job's two item requirements, its XP and coin rewards and, while the job waits, a
 * countdown with the gem speed-up cost. The three buttons are wired in Awake and lead to
 * JobManager.CompleteJob, with different flag arguments on each path. A dismissed job moves to
 * Waiting with lastTime set to now. It returns to Normal only when UpdateDynamicUI runs after
 * jobWaitTime seconds.
 */
using UnityEngine;

public class JobScrollUI : MonoBehaviour
{
	public Job currentJob;
	public int currentJobID;
	public ButtonHandler closeButton;
	public ButtonHandler completeButton;
	public ButtonHandler speedupButton;
	
	public GameObject alertObject;
	
	public tk2dSprite objectCollectSprite0;
	public tk2dSprite objectCollectSprite1;

	public tk2dTextMesh objectCollectText0;
	public tk2dTextMesh objectCollectText1;
	
	public tk2dTextMesh rewardValueText0;
	public tk2dTextMesh rewardValueText1;
	public tk2dTextMesh speedupCost;
	
	public tk2dTextMesh timeLeft;

	public GameObject normalObject;
	public GameObject waitingObject;

	// Use this for initialization
	void Awake ()
	{
		closeButton.buttonReleaseEvent += CloseButton;
		completeButton.buttonReleaseEvent += CompleteButton;
		speedupButton.buttonReleaseEvent += SpeedUp;
		
	}

	/// <summary>
	/// True when finishing would use up a crop that has none planted. That means the required item
	/// is a crop, the player holds at least one but no more than the job needs, and
	/// Crop.CheckIfCropsPlanted reports none growing. Example: needs 3, holds 3, none planted gives
	/// true; holding 4 or 0 gives false. Each requirement is checked on its own.
	/// </summary>
	private bool CheckLastCrop()
	{
		int objectAmount0 = ObjectAmounts.Instance().GetObject(currentJob.objectType0);
		int objectAmount1 = ObjectAmounts.Instance().GetObject(currentJob.objectType1);
		int amountDifference0 = objectAmount0 - currentJob.objectType0Max;
		int amountDifference1 = objectAmount1 - currentJob.objectType1Max;

		bool isCrop0 = (ObjectValues.Instance().GetObjectGroup(currentJob.objectType0) == ObjectValues.ObjectGroupType.Crop);
		bool isCrop1 = (ObjectValues.Instance().GetObjectGroup(currentJob.objectType1) == ObjectValues.ObjectGroupType.Crop);
		
		if(isCrop0 && amountDifference0 <=0 && objectAmount0 > 0 && !Crop.CheckIfCropsPlanted(currentJob.objectType0))
		{
			return true;
		}
		
		if(isCrop1 && amountDifference1 <=0 && objectAmount1 > 0 && !Crop.CheckIfCropsPlanted(currentJob.objectType1))
		{
			return true;
		}

		return false;
	}

	void SpeedUp(object sender, System.EventArgs e)
	{
		// Seconds since the job started waiting; the price covers only the remainder, so 300 s
		// spent of 900 prices 600 s.
		float timeSpent = (float)(Time.time - currentJob.lastTime);
		
		int diamondCost = ObjectValues.Instance().GetDiamondSpeedUpCost((float)GlobalConstants.jobWaitTime-timeSpent);
		// Completes the job only when ShowDiamondsBox returns true; otherwise it records the
		// analytics location for the gem purchase.
		if(LevelUpSystem.Instance().ShowDiamondsBox(diamondCost))
		{
			JobManager.Instance().CompleteJob(currentJobID,false,false,true);
		}else
		{
			AnalayticManager.lastTransactionLocationGems = "JobSpeedup" + currentJobID.ToString();
		}
		
		// A job still waiting (the speed-up not bought) shows no alert.
		alertObject.SetActive(currentJob.jobState == Job.JobState.Normal);
	}
	
	void CloseButton(object sender, System.EventArgs e)
	{
		// The job starts waiting now; UpdateUI(true) below sets lastTime again in the same frame.
		currentJob.lastTime = Time.time;
		currentJob.jobState = Job.JobState.Waiting;
		JobManager.Instance().tabAlertObject.SetActive(false);
		alertObject.SetActive(false);
		JobManager.Instance().CompleteJob(currentJobID,false,true,true);
		UpdateUI(true);
	}

	void CompleteButton(object sender, System.EventArgs e)
	{	
		// When HasCompletedJob returns true, it has already lit the panel alert and cleared the
		// tab alert.
		if(HasCompletedJob())
		{
		   if(CheckLastCrop())
			{ 
				// Prompt a message to ask player if he/she wants to cross out crop if he/she does this job the crop will be zero.
				AVMsgBox.Show("Warning Last Crop", "Are you sure you want to use last crop?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {
											   if(response == AVMsgBoxResponse.YES)
													{
													   JobManager.Instance().CompleteJob(currentJobID,true,false,false);
													}							 
			   });
			}else
				{
					JobManager.Instance().CompleteJob(currentJobID,true,false,false);
				}
			
			
		}else if(JobManager.Instance().airPlane.currentState == AirPlane.PlaneState.ReadyForFly)
		{
			// Gem price for the shortfall only, per item type: needing 5 with 2 held at 3 gems
			// each adds 9, and a surplus adds nothing.
			int gemCost = 0;
			int objectAmount0 = currentJob.objectType0Max - ObjectAmounts.Instance().GetObject(currentJob.objectType0);
			int objectAmount1 = currentJob.objectType1Max - ObjectAmounts.Instance().GetObject(currentJob.objectType1);
			if(objectAmount0 > 0)
			{
				gemCost += ObjectValues.Instance().GetGemCost(currentJob.objectType0) * objectAmount0;
			}
			if(objectAmount1 > 0)
			{
				gemCost += ObjectValues.Instance().GetGemCost(currentJob.objectType1) * objectAmount1;			
			}
			
			if(CheckLastCrop())
			{ 
				AVMsgBox.Show("Warning Last Crop", "Are you Sure?", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {
					if(response == AVMsgBoxResponse.YES)
						{
							BuyRemainingItem(gemCost);
						}
				});
			}else
				{
					BuyRemainingItem(gemCost);
				}
			
		}else
			{
				AVMsgBox.Show("Plane Away","Wait for Plane to Arrive");
			}
	}
	
	/// <summary>
	/// Asks to confirm the gem purchase, then reads the plane state again when YES arrives, because
	/// it can change while the dialog is open.
	/// </summary>
	void BuyRemainingItem(int gemCost)
	{
		AVMsgBox.Show("Buy Remaining", "Buy Remaining Items to Complete? Cost " + gemCost.ToString() + " Gems", AVMsgBoxType.YES_NO, delegate(AVMsgBoxResponse response) {
			if(response == AVMsgBoxResponse.YES)
			{
				if(JobManager.Instance().airPlane.currentState == AirPlane.PlaneState.ReadyForFly)
				{
					if(LevelUpSystem.Instance().ShowDiamondsBox(gemCost))
					{
						JobManager.Instance().CompleteJob(currentJobID,true,false,true);
					}else
					{
						AnalayticManager.lastTransactionLocationGems = "JobRemainingItems" + currentJobID.ToString();
					}
				}else
					{
						AVMsgBox.Show("Plane Away","Wait for Plane to Arrive");
					}
			}
			
		});
	}
	
	/// <summary>
	/// Both requirements must be met. On success it also changes both alerts, so calling it has
	/// side effects.
	/// </summary>
	public  bool HasCompletedJob()
	{
			if(ObjectAmounts.Instance().GetObject(currentJob.objectType0) < currentJob.objectType0Max)
			{
				return false;
			}
			if(ObjectAmounts.Instance().GetObject(currentJob.objectType1) < currentJob.objectType1Max)
			{
				return false;
			}
				
			JobManager.Instance().tabAlertObject.SetActive(false);
			alertObject.SetActive(true);
			return true;
		
	}
	
	public void UpdateUI(bool resetTime)
	{
		bool object0FinalIsGreen = false;
		bool object1FinalIsGreen = false;
		
		objectCollectText0.text = ObjectAmounts.Instance().GetObject(currentJob.objectType0) + " / " + currentJob.objectType0Max;
		objectCollectText1.text = ObjectAmounts.Instance().GetObject(currentJob.objectType1) + " / " + currentJob.objectType1Max;

		// Text turns green once the held amount reaches the required amount, such as 3 / 3 or 4 /
		// 3, and stays white below it.
		if(currentJob.objectType0Max > ObjectAmounts.Instance().GetObject(currentJob.objectType0))
		{
			objectCollectText0.color = (new Color(1,1,1));
		}else
		{
			object0FinalIsGreen = true;
			objectCollectText0.color = (new Color(0,1,0));
		}
		
		if(currentJob.objectType1Max > ObjectAmounts.Instance().GetObject(currentJob.objectType1))
		{
			objectCollectText1.color = (new Color(1,1,1));
		}else
		{
			object1FinalIsGreen = true;
			objectCollectText1.color = (new Color(0,1,0));
		}

		objectCollectSprite0.SetSprite(ObjectValues.Instance().GetSpriteName(currentJob.objectType0));
		objectCollectSprite1.SetSprite(ObjectValues.Instance().GetSpriteName(currentJob.objectType1));
		rewardValueText0.text = currentJob.xpRewardAmount.ToString();
		rewardValueText1.text = currentJob.coinRewardAmount.ToString();
		
		if(currentJob.jobState == Job.JobState.Waiting)
		{
			normalObject.SetActive(false);
			waitingObject.SetActive(true);
		}else
		{

			normalObject.SetActive(true);
			waitingObject.SetActive(false);	
		}
		
		if(resetTime)
		{
			currentJob.lastTime = Time.time;
		}
		
		// The alert shows only when both counts are met and the job is not waiting.
		if(object0FinalIsGreen && object1FinalIsGreen && currentJob.jobState == Job.JobState.Normal)
		{
			alertObject.SetActive(true);
		}else
		{
		   alertObject.SetActive(false);	
		}
		UpdateDynamicUI();
	}
	
	public void UpdateDynamicUI()
	{
		if(currentJob.jobState == Job.JobState.Waiting)
		{
			float timeSpent = (float)(Time.time - currentJob.lastTime);
			if( timeSpent < GlobalConstants.jobWaitTime)
			{
				speedupCost.text = ObjectValues.Instance().GetDiamondSpeedUpCost((float)GlobalConstants.jobWaitTime-timeSpent).ToString();
				timeLeft.text = TimeCalculator.GetDayHourSecTime((float)GlobalConstants.jobWaitTime-timeSpent);
			}else
			{
				// The wait is over, so the job returns to Normal before UpdateUI(true) runs. The
				// UpdateDynamicUI call inside UpdateUI then skips this branch and does not
				// recurse, and resetting lastTime marks the new start.
				JobManager.Instance().tabAlertObject.SetActive(true);
				alertObject.SetActive(true);
				currentJob.jobState = Job.JobState.Normal;
				UpdateUI(true);
			}
			
			
		}
	}
}
