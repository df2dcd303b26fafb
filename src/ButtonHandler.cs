using UnityEngine;
using System;

public delegate void ButtonHandlerClickCustom(int buttonID);
public delegate void ButtonHandlerReleaseCustom(int buttonID);
public delegate void ButtonHandlerRelease(object sender, EventArgs e);
public delegate void ButtonHandlerHolding(object sender, EventArgs e);

/// <summary>
/// A button: the BoxCollider on this object. Pressing on it raises the click events, keeping it
/// pressed raises the hold event every frame, and releasing on it raises the release events. The
/// custom events pass buttonHandlerID, so one handler can serve a row of buttons.
/// </summary>
public class ButtonHandler : MonoBehaviour
{
	public int buttonHandlerID;

	public event EventHandler buttonClickEvent;
	public event ButtonHandlerRelease buttonReleaseEvent;
	public event ButtonHandlerHolding buttonHoldEvent;
	public event ButtonHandlerClickCustom buttonClickEventCustom;
	public event ButtonHandlerReleaseCustom buttonReleaseEventCustom;

	private bool isPressed = false;

	bool IsPointerOver()
	{
		RaycastHit hit;
		return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f) && hit.collider.gameObject == gameObject;
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0) && IsPointerOver()){
			isPressed = true;
			if(buttonClickEvent != null)
				buttonClickEvent(this, EventArgs.Empty);
			if(buttonClickEventCustom != null)
				buttonClickEventCustom(buttonHandlerID);
		}else if(isPressed && Input.GetMouseButton(0)){
			if(buttonHoldEvent != null)
				buttonHoldEvent(this, EventArgs.Empty);
		}

		if(isPressed && Input.GetMouseButtonUp(0)){
			isPressed = false;
			if(IsPointerOver()){
				if(buttonReleaseEvent != null)
					buttonReleaseEvent(this, EventArgs.Empty);
				if(buttonReleaseEventCustom != null)
					buttonReleaseEventCustom(buttonHandlerID);
			}
		}
	}

	void OnDisable()
	{
		isPressed = false;
	}
}
