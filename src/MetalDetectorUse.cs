using UnityEngine;

/// <summary>
/// The metal detector, dragged from its open menu onto the map: let go there, it finds an item (a
/// sand pile) while the round has tries left, and the round's last find starts the wait.
/// </summary>
public class MetalDetectorUse : DragButton
{
	public MetalDetectorMenu metalDetector;

	private bool isUsing;

	protected override void OnButtonClick()
	{
		isUsing = metalDetector.isMenuOpen && !metalDetector.isWaiting;
	}

	protected override void OnButtonExit()
	{
		// Let go on the detector itself, it was a tap.
		if(isUsing && RaycastManager.hitObject != gameObject)
		{
			GameObject newObject = (GameObject)Instantiate(Resources.Load("Buildings/SandPile"));
			newObject.transform.parent = metalDetector.transform;
			newObject.transform.position = new Vector3(dragSprite.transform.position.x, dragSprite.transform.position.y, metalDetector.transform.position.z);
			newObject.transform.localScale = new Vector3(1.5f, 1.5f, 1);
			SandPile sandPile = newObject.GetComponent<SandPile>();
			sandPile.GenerateReward(metalDetector.totalItemsFound);
			SaveSystem.Instance().sandPiles.Add(sandPile);
			metalDetector.AddItemFound();
			if(metalDetector.itemsFound >= GlobalConstants.maxItemsPerGo)
			{
				metalDetector.FinishedCollecting();
			}
			SaveSystem.Instance().SaveGame();
		}
	}

	void Start()
	{
		DragStart();
	}

	void Update()
	{
		DragUpdate();
	}
}
