using UnityEngine;

public class TutorialNextButton : MonoBehaviour {

	public ButtonHandler nextTutorialButton;
	public GameObject tutorialMenu;
	public TutorialManager.TutorialType tutorialID;
	public bool shouldLaunchTutorialManager=true;

	public bool hasSkipped;

	private string hitName;

	void Start()
	{
		nextTutorialButton.buttonReleaseEventCustom+=NextTutorial;
	}

	public void NextTutorial(int buttonID)
	{
		Debug.Log("Called Next "+buttonID+" Skip "+hasSkipped);

		// hasSkipped is never reset here, so a second release does nothing and the completion
		// steps run at most once per instance.
		if(!hasSkipped)
		{
			hasSkipped = true;
			// Closed first: the next menu or objective may open another popup.
			// The saved key is the name of tutorialObjects at the enum's index, so the enum order
			// must match that list.
			string tutorialCompletedID = TutorialManager.Instance().tutorialObjects[(int)tutorialID].name;
			PlayerPrefs.SetInt(tutorialCompletedID,1);
			tutorialMenu.SetActive(false);
			ForegroundMenus.Instance().isPopupOpen = false;
			ForegroundMenus.Instance().NextMenu();
			if(shouldLaunchTutorialManager)
			{
				TutorialManager.Instance().TutorialCompleteEvent(tutorialID);
			}
			//special case for brush cow tutorial
			if(tutorialID == TutorialManager.TutorialType.CowBrush)
			{
				Animal[] allAnimals = FindObjectsOfType<Animal>();
				for(int a=0;a<allAnimals.Length;a++)
				{
					// Only the first animal whose parent's name contains "Cow" is put into the
					// Brush state.
					if(allAnimals[a].transform.parent.name.Contains("Cow"))
					{
						allAnimals[a].SetState(Animal.AnimalStates.Brush);
						allAnimals[a].lastTime = Time.time;
						break;
					}
				}
			}
		}

	}
}
