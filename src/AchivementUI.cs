/*
 * Shows one achievement's title, description, reward, object sprite, progress bar and stars, and
 * passes a collect tap back to the owning achievement list. The achievement, list and slot ID
 * fields are hidden from the inspector, so other code must assign them before UpdateUI or
 * UpdateDynamicUI runs. UpdateUI fills the fixed text and the completed look. UpdateDynamicUI
 * recomputes progress, raises the collect prompt and lights stars. CollectReward reports the
 * completion to the list and then redraws from the same achievement object.
 */
using UnityEngine;
using System;

public class AchivementUI : MonoBehaviour {

    public AchivementList.AchivementType achivementType;

    [HideInInspector]
    public Achivement achivement;

    [HideInInspector]
    public AchivementList achivementList;

    [HideInInspector]
    public int currentAchivementID;

    //Achivement info
    public tk2dTextMesh achivementTitle;
    public tk2dTextMesh achivementDescription;

    public tk2dSprite rewardType;
    public tk2dTextMesh rewardValue;

    public tk2dSprite objectSprite;

    public tk2dUIProgressBar progressScroll;
    public tk2dTextMesh progressLabel;

    public ButtonHandler collectButton;

    public GameObject completedObject;

    public GameObject[] starObjects;

    void Awake()
    {
        // Hooked in Awake, so the handler is in place before the first tap reaches the button.
        collectButton.buttonReleaseEvent += CollectReward;
    }

    private void CollectReward(object sender,System.EventArgs e)
    {
        // The list is told first, so the reward, sprite and progress read on the following lines
        // reflect whatever state CompletedAchivement leaves in the achievement.
        achivementList.CompletedAchivement(achivement.achivementID, currentAchivementID);
        //Reward the user!
        rewardType.SetSprite(ObjectValues.Instance().GetSpriteName(achivement.GetRewardType()));
        rewardValue.text = achivement.GetRewardAmount().ToString();
        objectSprite.SetSprite(ObjectValues.Instance().GetSpriteName(achivement.objectType));
        // Hides the collect prompt. UpdateDynamicUI turns it back on only if progress again
        // reaches 1.
        completedObject.SetActive(false);
        UpdateDynamicUI();

        SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.MISSION_ACHIEVEMENT_COMPLETE);
    }

    //Updates the Static UI
    public void UpdateUI()
    {
        achivementTitle.text = achivement.name;
        achivementDescription.text = achivement.description;
        rewardType.SetSprite(ObjectValues.Instance().GetSpriteName(achivement.GetRewardType()));
        rewardValue.text = achivement.GetRewardAmount().ToString();
        objectSprite.SetSprite(ObjectValues.Instance().GetSpriteName(achivement.objectType));

        // A completed achievement shows a full bar and "Completed" and hides the reward sprite and
        // amount. Nothing in this class shows those two objects again.
        if (achivement.hasCompleted) {
            Debug.Log("Achievement completed  " + achivement.hasCompleted + " on level " + achivement.currentLevel);
            progressScroll.Value = 1.0f;
            progressLabel.text = "Completed";
            rewardType.gameObject.SetActive(false);
            rewardValue.gameObject.SetActive(false);
        }
    }

    //Updates the Dynamic UI
    public void UpdateDynamicUI()
    {
        if (!achivement.hasCompleted)
        {
            float totalBase = achivement.GetObjectAmounts();
            float totalNow = achivement.objectsCollected;
            // Float division gives the bar fraction: 30 of 50 gives 0.6. A total of 0 gives
            // Infinity, which passes the check below, or NaN when nothing is collected, which
            // fails it.
            float progress = totalNow / totalBase;
            
            progressScroll.Value = progress;
            progressLabel.text = totalNow + " / " + totalBase;


            if (progress >= 1.0f)
            {
                MissionManager.Instance().SetAlertObject(true);
                int tabObjectInt = (int)achivementList.achivementType;
                // The tab index is the list's type value plus 2: a type value of 1 activates
                // tabObjects[3].
                MissionManager.Instance().tabObjects[tabObjectInt + 2].SetActive(true);
                progressLabel.text = "Tap to Collect!";
                completedObject.SetActive(true);
            }
        }

        // Lights one star per level, capped at the array length: level 5 with 3 stars lights all
        // 3. Stars are never switched off here.
        for (int i = 0; i < achivement.currentLevel; i++) {
            if (i < starObjects.Length)
            {
                starObjects[i].SetActive(true);
            }       
        }
    }

}
