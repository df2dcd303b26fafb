/*
 * Checks that the scene's animation scripts place their objects by their formulas, each evaluated
 * at the current Time.time. The formulas cover a HUD arrow, alert scaling, a world arrow's bob,
 * and a shop alert's pop-in. They also cover a fading warning, the barn's jump, the build menu's
 * tab pulse and label, the plane's shadow, and a flower insect's flight. Each object is reached
 * through the scene path, the tutorial, or a singleton.
 */
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class MotionTests
{
	static void Near(Vector3 expected, Vector3 actual)
	{
		// Vectors are compared within 0.001 units, and the message shows both values.
		Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void TheSceneMotionScriptsMoveTheirObjectsByTheirFormulas()
	{
		PlayerLoop loop = Farm.Start(Farm.NewFolder());
		loop.Wait(1);
		Farm.ClosePopups(loop);
		// Level 2 points the tutorial arrow at the build button and marks the button's alert.
		LevelUpSystem.Instance().addXp(ObjectValues.Instance().GetXpForLevel(1));
		loop.Wait(1);
		Farm.ClosePopups(loop);
		loop.Wait(0.3f);
		float t = Time.time;
		BobUpDownRelative arrow = GameObject.Find("Panel(Hud)/Buttons/BuildButton/ArrowHUD").GetComponent<BobUpDownRelative>();
		Vector3 right = arrow.transform.right;
		// The x offset is ten times the bob amount and y one times it, both scaled by sin(t *
		// speed).
		Near(new Vector3(right.x * arrow.bobAmount * 10, right.y * arrow.bobAmount, 0) * Mathf.Sin(t * arrow.speed), arrow.transform.localPosition);
		ScalePingPingAnimation alert = GameObject.Find("Panel(Hud)/Buttons/BuildButton/Alert").GetComponent<ScalePingPingAnimation>();
		// The factor 0.5 + 0.5 * sin maps the sine into 0 to 1 between the start and end scales.
		Near(Vector3.Lerp(alert.startScale, alert.endScale, 0.5f + 0.5f * Mathf.Sin(t * alert.scaleSpeed)), alert.transform.localScale);
		// The world arrow bobs; a shop alert pops in over 0.1 s.
		BobUpDown arrowWorld = Object.FindObjectOfType<TutorialManager>().arrowWorld.GetComponentInChildren<BobUpDown>();
		// It rests on its parent, which the tutorial moves.
		Vector3 arrowRest = Vector3.zero;
		arrowWorld.gameObject.SetActive(true);
		Bounce shopAlert = SceneMap.shopBuilding.alert.GetComponent<Bounce>();
		shopAlert.gameObject.SetActive(true);
		// Both alert scales are multiplied by the map zoom, so it is read at the moment the alert
		// is shown.
		float shown = Time.time, zoom = MapController.GetScaleZoom();
		loop.Wait(0.04f, 0.02f);
		t = Time.time;
		Near(arrowRest + new Vector3(0, arrowWorld.bobAmount * Mathf.Sin(t * arrowWorld.speed), 0), arrowWorld.transform.localPosition);
		// The pop-in runs over 0.1 s, so the scale is lerped by the elapsed fraction (t - shown) /
		// 0.1.
		Assert.Equal(Mathf.Lerp(shopAlert.scaleSmall * zoom, shopAlert.scaleTarget * zoom, (t - shown) / 0.1f), shopAlert.transform.localScale.x, 3);
		loop.Wait(0.2f);
		Assert.Equal(shopAlert.scaleTarget * zoom, shopAlert.transform.localScale.x, 3);

		// A locked detector's warning rises and fades out.
		loop.Tap("Panel(Map)/MetalDetector/MapSprite");
		loop.Wait(0.2f);
		MoveFade fade = GameObject.Find("UnlockWarningObj").GetComponent<MoveFade>();
		Vector3 from = fade.transform.position;
		float alpha = fade.GetComponent<tk2dTextMesh>().color.a;
		loop.Wait(0.5f);
		Near(from + fade.moveDirection * 0.5f, fade.transform.position);
		// After 0.5 s the text has moved by half its direction and lost 0.5 / fadeTime of its
		// alpha.
		Assert.Equal(alpha - 0.5f / (float)fade.fadeTime, fade.GetComponent<tk2dTextMesh>().color.a, 3);
		loop.Wait((float)fade.fadeTime);
		Assert.False(fade.gameObject.activeSelf);

		// The barn's sprite jumps while its menu opens, and is back when it closes.
		const string barn = "Panel(Map)/Farm/BarnBuilding/";
		loop.Tap(barn + "MapObjects/MapSprite");
		loop.Wait(0.5f);
		Transform sprite = GameObject.Find(barn + "MapObjects/MapSprite").transform, rest = GameObject.Find(barn + "MapObjects/JumpBase").transform;
		// With jump = 0.22 the expected rise is 0.22 * sin(0.704) * 0.2, about 0.028 above the
		// rest point.
		float jump = 0.055f * 4;
		Assert.Equal(rest.position.y + jump * Mathf.Sin(jump * 3.2f) * 0.2f, sprite.position.y, 3);
		loop.Tap(barn + "MapObjects/MapSprite");
		Near(rest.position, sprite.position);

		// The build menu's tab alerts pulse, and build mode's label flies in from above the screen.
		loop.Tap("Panel(Hud)/Buttons/BuildButton");
		loop.Wait(0.1f);
		ScalingAnimation tab = Object.FindObjectOfType<ScalingAnimation>();
		t = Time.time;
		// The tab pulse uses a tangent with the animation's offset time, taken as 1 minus the 0.5
		// + 0.5 * factor.
		Near(Vector3.Lerp(tab.startScale, tab.endScale, 1 - (0.5f + 0.5f * Mathf.Tan(t * tab.scaleSpeed + tab.offsetTime))), tab.transform.localScale);
		loop.Tap("Panel(Hud)/Menus/BuildMenu/List0/Content/FeedBuilding");
		shown = Time.time;
		loop.Wait(0.2f);
		MovePoints label = GameObject.Find("Panel(Hud)/Buttons/BuildModeLabel").GetComponent<MovePoints>();
		// The label moves from localPosition0 to localPosition1 over moveTime, so after another
		// 0.2 s it rests at the end.
		Near(Vector3.Lerp(label.localPosition0, label.localPosition1, (Time.time - shown) / (float)label.moveTime), label.transform.localPosition);
		loop.Wait(0.2f);
		Near(label.localPosition1, label.transform.localPosition);
		loop.Tap("Panel(Hud)/Buttons/BuildCancelButton");

		// The plane's shadow keeps under the plane as it flies.
		AirPlane plane = JobManager.Instance().airPlane;
		plane.FlyAway();
		loop.Wait(1);
		Transform shadow = GameObject.Find("Panel(Map)/Plane/PlaneShadow").transform;
		Assert.NotEqual(plane.planeBase.position, plane.transform.position);
		// The shadow stays 0.9 below the plane on z while the plane flies.
		Near(plane.transform.position + new Vector3(0, 0, 0.9f), shadow.position);

		// A flower's insect flies about it.
		SaveTests.Place("FlowerBee", MapController.ObjectTypes.Flower, true, 24, 24);
		// Sixty-one seconds lets the flower produce its insect.
		loop.Wait(61, 1);
		InsectFlying insect = Object.FindObjectOfType<InsectFlying>();
		// The private randomOffset is read by reflection because the flight formula shifts time by
		// it and y by its negative.
		float offset = (float)typeof(InsectFlying).GetField("randomOffset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(insect), time = Time.time + offset;
		Near(new Vector3(Mathf.Sin(time) * insect.flyDistance, Mathf.Cos(Mathf.Cos(time)) * insect.flyDistance - offset, -0.3f), insect.transform.localPosition);
		Farm.NoExceptions();
	}
}
