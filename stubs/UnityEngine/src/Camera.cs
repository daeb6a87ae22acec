// Stands in for the Unity engine: cameras keep their settings and projection; nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags { SolidColor, Depth }

	public class Camera : Behaviour
	{
		Matrix4x4? projection;
		float? fixedAspect;
		const float fieldOfView = 60;

		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000;
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; }

		/// <summary>The width over height of its part of the screen, unless set.</summary>
		public float aspect
		{
			get { return fixedAspect ?? Screen.width * rect.width / (Screen.height * rect.height); }
			set { fixedAspect = value; }
		}

		/// <summary>A perspective of the field of view, aspect and clip planes, unless set.</summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (projection.HasValue) return projection.Value;
				float f = 1 / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), n = nearClipPlane, r = farClipPlane;
				var m = new Matrix4x4();
				m[0, 0] = f / aspect;
				m[1, 1] = f;
				m[2, 2] = -(r + n) / (r - n);
				m[2, 3] = -2 * r * n / (r - n);
				m[3, 2] = -1;
				return m;
			}
			set { projection = value; }
		}

		public void ResetProjectionMatrix() { projection = null; }

		/// <summary>The ray from the camera along its view; what it hits is up to the host (Physics.UnderPointer).</summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }

		/// <summary>0..1 across the camera's view, z the distance in front of it.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Rotate(Quaternion.Inverse(transform.rotation), position - transform.position);
			var clip = projectionMatrix.MultiplyPoint(new Vector3(local.x, local.y, -local.z));
			return new Vector3(clip.x / 2 + 0.5f, clip.y / 2 + 0.5f, local.z);
		}
	}
}
