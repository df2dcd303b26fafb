/*
 * Forwards a tutorial-advance request to the assigned next button, passing zero.
 */
using UnityEngine;

public class TutorialObject : MonoBehaviour {
		
	public TutorialNextButton nextButton;

	public void NextTutorial(){
		nextButton.NextTutorial(0);
	}
}
