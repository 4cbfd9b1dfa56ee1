// Stand-in for UnityEngine.Camera with real projection (perspective and orthographic):
// ScreenPointToRay, WorldToScreenPoint, ScreenToWorldPoint; Camera.main by the MainCamera tag.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public float depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		Matrix4x4? customProjection;

		/// <summary>The first enabled camera of an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection.HasValue) return customProjection.Value;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
			set { customProjection = value; }
		}

		/// <summary>World to view space: the camera looks down -Z of its view space.</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f));
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		Matrix4x4 ViewProjection { get { return projectionMatrix * worldToCameraMatrix; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Matrix4x4 inverse = ViewProjection.inverse;
			float x = 2f * position.x / Screen.width - 1f, y = 2f * position.y / Screen.height - 1f;
			Vector3 near = inverse.MultiplyPoint(new Vector3(x, y, -1f));
			Vector3 far = inverse.MultiplyPoint(new Vector3(x, y, 1f));
			return new Ray(near, far - near);
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 ndc = ViewProjection.MultiplyPoint(position);
			float depthInFront = -worldToCameraMatrix.MultiplyPoint3x4(position).z;
			return new Vector3((ndc.x + 1f) * 0.5f * Screen.width, (ndc.y + 1f) * 0.5f * Screen.height, depthInFront);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Ray ray = ScreenPointToRay(position);
			Vector3 forward = transform.forward;
			if (orthographic)
			{
				float along = Vector3.Dot(ray.origin - transform.position, forward);
				return ray.origin + forward * (position.z - along);
			}
			float cos = Vector3.Dot(ray.direction, forward);
			return transform.position + ray.direction * (position.z / cos);
		}

		/// <summary>There is no renderer: rendering draws nothing.</summary>
		public void Render() { }
	}
}
