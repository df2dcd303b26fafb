/*
 * Holds the description label, amount label and sprite of one chest reward row.
 */
using UnityEngine;

public class ChestGUIRewardItem : MonoBehaviour {

	public tk2dTextMesh descriptionLabel;

	public tk2dTextMesh amountLabel;

	public tk2dSprite rewardSprite;

	public void SetObject(int rewardType, string description, int amount) {
	}

}
