// Stand-in for FingerGestures: the static gesture events that the scripts subscribe to. The host's
// input raises them.
using UnityEngine;

public static class FingerGestures
{
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void FingerTapEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void PinchEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);

	public static event TapEventHandler OnTap;
	public static event TapEventHandler OnTwoFingerTap;
	public static event FingerTapEventHandler OnFingerTap;
	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerDownEventHandler OnFingerMove;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event PinchBeginEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEndEventHandler OnPinchEnd;

	// The host's input: one finger (index 0) or two.

	public static void FingerDown(Vector2 pos) { if (OnFingerDown != null) OnFingerDown(0, pos); }

	public static void FingerUp(Vector2 pos, float timeHeldDown) { if (OnFingerUp != null) OnFingerUp(0, pos, timeHeldDown); }

	public static void Tap(Vector2 pos)
	{
		if (OnFingerTap != null) OnFingerTap(0, pos);
		if (OnTap != null) OnTap(pos);
	}

	public static void TwoFingerTap(Vector2 pos) { if (OnTwoFingerTap != null) OnTwoFingerTap(pos); }

	public static void DragBegin(Vector2 pos, Vector2 start) { if (OnDragBegin != null) OnDragBegin(pos, start); }

	public static void DragMove(Vector2 pos, Vector2 delta)
	{
		if (OnFingerMove != null) OnFingerMove(0, pos);
		if (OnFingerDragMove != null) OnFingerDragMove(0, pos, delta);
		if (OnDragMove != null) OnDragMove(pos, delta);
	}

	public static void DragEnd(Vector2 pos) { if (OnDragEnd != null) OnDragEnd(pos); }

	public static void PinchBegin(Vector2 pos1, Vector2 pos2) { if (OnPinchBegin != null) OnPinchBegin(pos1, pos2); }

	public static void PinchMove(Vector2 pos1, Vector2 pos2, float delta) { if (OnPinchMove != null) OnPinchMove(pos1, pos2, delta); }

	public static void PinchEnd(Vector2 pos1, Vector2 pos2) { if (OnPinchEnd != null) OnPinchEnd(pos1, pos2); }
}
