/*
 * Collects an animal's produce by dragging while the animal is in its Collection state. The first
 * hold frame where the drag point falls inside the small or big sprite's box makes one collection
 * attempt for that press. The attempt succeeds only if the barn can take the animal's food amount;
 * otherwise the barn upgrade prompt is offered.
 */
using UnityEngine;

public class AnimalCollect : DragButton
{
	public Animal animal;
	public tk2dSprite sprite;
	public tk2dSprite bigSprite;
	
	bool hasCollectedItem = false;
	
	BarnBuilding barnBuilding;
	
	MapController mapController;
	
	protected override void OnButtonClick()
	{
		// Cleared on each new press, so one press makes at most one attempt. A failed attempt with
		// a full barn also counts, so the upgrade prompt appears once per press.
		hasCollectedItem = false;
		shouldScaleSprite = false;
	}
	
	protected override void OnButtonHold ()
	{
		if(animal.animalState == Animal.AnimalStates.Collection)
		{
			Vector3 checkPosition = dragSprite.transform.position;
			Vector3 spritePos = sprite.transform.position;
			Vector3 spriteSize = sprite.scale/mapController.scaleValue;
			
			if(spriteSize.x < 0) spriteSize.x = -spriteSize.x;
			
			if(checkPosition.x >= spritePos.x-spriteSize.x/2 && checkPosition.x <= spritePos.x+spriteSize.x/2
			&& checkPosition.y >= spritePos.y-spriteSize.y/2 && checkPosition.y <= spritePos.y+spriteSize.y/2
			&& !hasCollectedItem) 
			{
				CollectObject();
				hasCollectedItem = true;
			}
			
			checkPosition = dragSprite.transform.position;
			spritePos = bigSprite.gameObject.transform.position;
			spriteSize = bigSprite.scale/mapController.scaleValue;
			
			if(checkPosition.x >= spritePos.x-spriteSize.x/2 && checkPosition.x <= spritePos.x+spriteSize.x/2
			&& checkPosition.y >= spritePos.y-spriteSize.y/2 && checkPosition.y <= spritePos.y+spriteSize.y/2
			&& !hasCollectedItem) 
			{
				CollectObject();
				hasCollectedItem = true;
			}
		}
	}
	
	protected override void OnButtonExit ()
	{
		
	}
	
	void CollectObject ()
	{
		if(barnBuilding.canAddProduce(animal.foodAmount))
		{
			animal.CollectItem();
			animal.Collect();
		}else{
			if(!AVMsgBox.IsShowingDialog ()) 
			{
				TileMenus.Instance().BarnSiloAskToUpgrade(true);
			}
		}
	}
	
	void Start ()
	{
		// Requires a scene object named Barn carrying a BarnBuilding. mapController is also cached
		// here because OnButtonHold divides by its scaleValue.
		barnBuilding = GameObject.Find("Barn").GetComponent<BarnBuilding>();
		mapController = MapController.Instance();
		
		DragStart();
	}
	
	void Update ()
	{
		DragUpdate();
	}
}
