using UnityEngine;
using System.Text;

/// <summary>
/// The level-up popup (LevelUpSystem.levelUpObject): the new level and what it unlocks. Closing
/// it moves the popup queue on.
/// </summary>
public class LevelUpPopup : MonoBehaviour
{
	public ButtonHandler closeButton;
	public tk2dTextMesh levelLabel;
	public tk2dTextMesh unlockedLabel;

	void Awake()
	{
		closeButton.buttonReleaseEventCustom += Close;
	}

	void OnEnable()
	{
		int level = LevelUpSystem.Instance().currentLevel;
		levelLabel.text = "Level " + level;
		StringBuilder unlocked = new StringBuilder();
		foreach(MapController.ObjectTypes type in ObjectValues.Instance().GetLevelPopupList(level - 1)){
			if(unlocked.Length > 0){
				unlocked.Append(", ");
			}
			unlocked.Append(ObjectValues.Instance().GetObjectName(type));
		}
		unlockedLabel.text = unlocked.ToString();
	}

	public void Close(int buttonID)
	{
		gameObject.SetActive(false);
		ForegroundMenus.Instance().isPopupOpen = false;
		ForegroundMenus.Instance().NextMenu();
	}
}
