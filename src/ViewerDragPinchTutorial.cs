/*
 * Plays a scripted demonstration on the viewer. SetStage picks a movement, and each frame Update
 * feeds the matching drag, pinch or position match to the viewer until the stage changes.
 */
using UnityEngine;

public class ViewerDragPinchTutorial : MonoBehaviour 
{
	public Viewer viewer;

	private MovementType currentMoveType = MovementType.None;
	public GameObject positionMatchTarget;
	public float speed = 5f;

	void Update()
	{
		if (currentMoveType == MovementType.DragLeft)
		{
			// The delta is applied every frame with no time scaling, so a speed of 5 passes 5 each
			// frame.
			viewer.DragMove(Vector2.zero, new Vector2(-speed, 0f), false);
		}
		else if (currentMoveType == MovementType.DragRight)
		{
			viewer.DragMove(Vector2.zero, new Vector2(speed, 0f), false);
		}
		else if (currentMoveType == MovementType.ZoomIn)
		{
			viewer.PinchMove(-speed);
		}
		else if (currentMoveType == MovementType.ZoomOut)
		{
			viewer.PinchMove(speed);
		}
		else if (currentMoveType == MovementType.MatchPosition)
		{
			// The target's world position is turned into a screen point through the UI camera
			// before it is passed.
			viewer.DragMove(UICamera.mainCamera.WorldToScreenPoint(positionMatchTarget.transform.position), Vector2.zero, true);
		}
	}

	public void SetStage(int _stage)
	{
		// Stages 0 to 4 map in order to the enum values after None; any other value stops the
		// movement.
		if (_stage == 0)
		{
			currentMoveType = MovementType.DragLeft;
		}
		else if (_stage == 1)
		{
			currentMoveType = MovementType.DragRight;
		}
		else if (_stage == 2)
		{
			currentMoveType = MovementType.ZoomIn;
		}
		else if (_stage == 3)
		{
			currentMoveType = MovementType.ZoomOut;
		}
		else if (_stage == 4)
		{
			currentMoveType = MovementType.MatchPosition;
		}
		else
		{
			currentMoveType = MovementType.None;
		}
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public enum MovementType
	{
		None,
		DragLeft,
		DragRight,
		ZoomIn,
		ZoomOut,
		MatchPosition
	}
}
