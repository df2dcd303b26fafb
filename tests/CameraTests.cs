using UnityEngine;
using UnityStandIn;
using Xunit;

public class CameraTests
{
	// Two HUD buttons at the screen's left and right (a level-1 farm opens neither).
	const string left = "Panel(Hud)/Buttons/MissionsButton", right = "Panel(Hud)/Buttons/OptionsButton";

	static Vector3 Cam { get { return Camera.main.transform.position; } }

	[Fact]
	public void ADragPansAndGlidesWithinTheMapAScrollZoomsWithinTheLimitsAndATileMenuDrawsTheCamera()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(1);
		Vector3 start = Cam;
		// The level-up popup holds the camera still.
		loop.Drag(left, right);
		Assert.Equal(start, Cam);
		Farm.ClosePopups(loop);

		const string shop = "Panel(Map)/Farm/ShopBuilding/";
		loop.Tap(shop + "MapObjects/MapSprite");
		Vector2 center = GameObject.Find(shop + "MapObjects/CenterCamera").transform.position;
		float far = Vector2.Distance(center, Cam);
		loop.Wait(2);
		Assert.True(Vector2.Distance(center, Cam) < far / 4);

		// Dragging right across the screen pans the camera left, closing the menu; it glides on
		// after the release and stops inside the map's left edge, x = 0.
		float before = Cam.x;
		loop.Drag(left, right);
		float released = Cam.x;
		Assert.True(released < before - 1);
		Assert.Null(GameObject.Find(shop + "Menu"));
		loop.Wait(1);
		Assert.True(Cam.x < released);
		loop.Drag(left, right);
		loop.Wait(1);
		Assert.InRange(Cam.x, 0.001f, 0.1f);

		for(int i = 0; i < 8; i++){
			loop.Scroll(1);
		}
		Assert.Equal(MoveController.maxZoomLevel, GameObject.Find("Panel(Map)").transform.localScale.x);
		for(int i = 0; i < 16; i++){
			loop.Scroll(-1);
		}
		Assert.Equal(MoveController.minZoomLevel, GameObject.Find("Panel(Map)").transform.localScale.x);
		Farm.NoExceptions();
	}
}
