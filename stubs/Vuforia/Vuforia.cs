// Stand-in for Vuforia, the AR camera kit: image targets (TrackableBehaviour) whose status the host
// changes with `found` and `lost`, the device camera and the object tracker. While tracked, a target
// holds the pose that the scene gave it.
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status { UNKNOWN, NOT_FOUND, DETECTED, TRACKED, EXTENDED_TRACKED }

		public string mTrackableName = string.Empty;
		readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
		Status status = Status.NOT_FOUND;
		Vector3 scenePosition;
		Quaternion sceneRotation;

		public string TrackableName { get { return mTrackableName; } }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (!handlers.Contains(handler)) handlers.Add(handler);
		}

		void Awake()
		{
			scenePosition = transform.position;
			sceneRotation = transform.rotation;
		}

		void Update()
		{
			if (IsTracked) HoldPose();
		}

		bool IsTracked { get { return status == Status.DETECTED || status == Status.TRACKED || status == Status.EXTENDED_TRACKED; } }

		void HoldPose()
		{
			transform.position = scenePosition;
			transform.rotation = sceneRotation;
		}

		/// <summary>The host's camera sees the target (TRACKED) or loses it (NOT_FOUND); a stopped tracker sees nothing.</summary>
		public void SetStatus(Status newStatus)
		{
			if (!ObjectTracker.instance.IsActive)
			{
				Player.Output.WriteLine("[tracker] stopped: " + name + " is not seen");
				return;
			}
			Status previous = status;
			status = newStatus;
			if (IsTracked) HoldPose();
			foreach (ITrackableEventHandler handler in handlers.ToArray())
			{
				try { handler.OnTrackableStateChanged(previous, newStatus); }
				catch (System.Exception e) { Messages.LogException(e); }
			}
		}
	}

	public abstract class Tracker
	{
		public bool IsActive { get; protected set; } = true;
	}

	public class ObjectTracker : Tracker
	{
		internal static ObjectTracker instance = new ObjectTracker();

		public bool Start()
		{
			if (!IsActive) Player.Output.WriteLine("[tracker] started");
			IsActive = true;
			return true;
		}

		public void Stop()
		{
			if (IsActive) Player.Output.WriteLine("[tracker] stopped");
			IsActive = false;
		}
	}

	public class TrackerManager
	{
		public static TrackerManager Instance { get; } = new TrackerManager();

		public T GetTracker<T>() where T : Tracker { return ObjectTracker.instance as T; }
	}

	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }
		public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
		public enum CameraDeviceMode { MODE_DEFAULT, MODE_OPTIMIZE_SPEED, MODE_OPTIMIZE_QUALITY }

		public static CameraDevice Instance { get; } = new CameraDevice();

		CameraDirection direction = CameraDirection.CAMERA_DEFAULT;

		/// <summary>The device camera focuses in every mode.</summary>
		public bool SetFocusMode(FocusMode mode) { return true; }

		public CameraDirection GetCameraDirection() { return direction; }

		public bool Init(CameraDirection cameraDirection)
		{
			direction = cameraDirection;
			Player.Output.WriteLine("[camera] " + cameraDirection);
			return true;
		}

		/// <summary>
		/// Deinit, Start, Stop and SelectVideoMode here do nothing and report success, while
		/// Vuforia's CameraDevice really releases, starts, stops or reconfigures the camera and can
		/// return false.
		/// </summary>
		public bool Deinit() { return true; }

		public bool Start() { return true; }

		public bool Stop() { return true; }

		public bool SelectVideoMode(CameraDeviceMode mode) { return true; }
	}

	public static class VuforiaUnity
	{
		public enum VuforiaHint { HINT_MAX_SIMULTANEOUS_IMAGE_TARGETS, HINT_MAX_SIMULTANEOUS_OBJECT_TARGETS }

		/// <summary>
		/// Every hint and value is accepted with true and nothing is applied, whereas Vuforia's
		/// SetHint applies the hint to the running engine.
		/// </summary>
		public static bool SetHint(VuforiaHint hint, int value) { return true; }
	}
}
