// Stand-in for the AVMsgBox plug-in (a native message box). Show keeps the box open (title, text,
// type, callback) until the player loop answers it; IsShowingDialog is true meanwhile. Boxes shown
// while one is open wait their turn.
using System.Collections.Generic;
using UnityEngine;

public enum AVMsgBoxType { OK, YES_NO }

// The answers under every name the callers use: TileMenus takes RIGHT_BUTTON as Yes, and
// LevelUpSystem opens the buy menu on RESPONSE_NEGATIVE after "Would You Like to Buy More?".
public enum AVMsgBoxResponse
{
	NO = 0,
	YES = 1,
	Yes = YES,
	AVMSG_BOX_RESPONSE_YES = YES,
	RIGHT_BUTTON = YES,
	RESPONSE_NEGATIVE = YES,
}

public delegate void AVMsgBoxHandler(AVMsgBoxResponse response);

public class AVMsgBox
{
	public string title, text;
	public AVMsgBoxType type;
	public AVMsgBoxHandler handler;

	static readonly List<AVMsgBox> open = new List<AVMsgBox>();

	public static AVMsgBox Current { get { return open.Count > 0 ? open[0] : null; } }
	public static bool IsShowingDialog() { return open.Count > 0; }

	public static void Show(string title, string text) { Show(title, text, AVMsgBoxType.OK, null); }
	public static void Show(string title, string text, AVMsgBoxType type, AVMsgBoxHandler handler)
	{
		open.Add(new AVMsgBox { title = title, text = text, type = type, handler = handler });
		Debug.Log("AVMsgBox: " + title + " - " + text);
	}
	public static void Show(string title, string text, AVMsgBoxType type, AVMsgBoxHandler handler, Vector3 position)
	{
		Show(title, text, type, handler);
	}

	// The player's answer to the open box (an OK box takes either as OK).
	public static void Answer(bool yes)
	{
		AVMsgBox box = Current;
		if (box == null) return;
		open.RemoveAt(0);
		if (box.handler != null) box.handler(yes || box.type == AVMsgBoxType.OK ? AVMsgBoxResponse.YES : AVMsgBoxResponse.NO);
	}

	public static void CloseAll() { open.Clear(); }
}
