using UnityEngine;

/// <summary>
/// The hand of a tree's menu: dragged over the fruit, which TreeBuilding picks where the hand is.
/// </summary>
public class TreeHand : DragButton
{
	void Start()
	{
		DragStart();
	}

	void Update()
	{
		DragUpdate();
	}
}
