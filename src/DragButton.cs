using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the drag tools. Pressing on this button's collider starts a drag (OnButtonClick), the
/// drag sprite then follows the pointer while it is held (OnButtonHold every frame), and releasing
/// ends it (OnButtonExit) and puts the sprite back. A subclass ends a drag early by clearing
/// isHolding. Subclasses call DragStart from Start and DragUpdate from Update.
/// </summary>
public class DragButton : MonoBehaviour
{
	public tk2dSprite dragSprite;
	[HideInInspector]
	public bool isHolding = false;
	public bool shouldScaleSprite = true;

	private Vector3 dragStartPosition;
	private Vector3 dragStartScale;
	private bool isDragging = false;

	protected virtual void OnButtonClick() {}
	protected virtual void OnButtonHold() {}
	protected virtual void OnButtonExit() {}

	public void DragStart()
	{
		dragStartPosition = dragSprite.transform.localPosition;
		dragStartScale = dragSprite.transform.localScale;
	}

	public void DragUpdate()
	{
		if(Input.GetMouseButtonDown(0) && !isHolding){
			RaycastHit hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f) && hit.collider.gameObject == gameObject){
				isHolding = true;
				isDragging = true;
				TileMenus.isHoldingDragButton = true;
				dragSprite.gameObject.SetActive(true);
				FollowPointer();
				OnButtonClick();
			}
		}

		if(isHolding){
			// The map stays still under a drag.
			MoveController.isScrolling = true;
			FollowPointer();
			if(Input.GetMouseButton(0)){
				OnButtonHold();
			}else{
				isHolding = false;
				OnButtonExit();
			}
		}

		// The drag is over, whether by release or by the subclass: the sprite goes back.
		if(isDragging && !isHolding){
			EndDrag();
		}
	}

	// A tool whose press closes its own menu (the scenery tools, the bug net) keeps its drag until
	// release: the tile menus' manager runs it while the button is switched off.
	void OnDisable()
	{
		if(isHolding){
			TileMenus.Instance().StartCoroutine(HiddenDrag());
		}else if(isDragging){
			EndDrag();
		}
	}

	IEnumerator HiddenDrag()
	{
		do{
			yield return null;
			DragUpdate();
		}while(isDragging && !gameObject.activeInHierarchy);
	}

	void EndDrag()
	{
		isDragging = false;
		TileMenus.isHoldingDragButton = false;
		dragSprite.transform.localPosition = dragStartPosition;
		dragSprite.transform.localScale = dragStartScale;
	}

	// Keeps the sprite's depth; over the map it takes the map's zoom when shouldScaleSprite is set.
	void FollowPointer()
	{
		Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		dragSprite.transform.position = new Vector3(pointer.x, pointer.y, dragSprite.transform.position.z);
		if(shouldScaleSprite){
			dragSprite.transform.localScale = dragStartScale * MapController.GetScaleZoomRaw();
		}
	}
}
