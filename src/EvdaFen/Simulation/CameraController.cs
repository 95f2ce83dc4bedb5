using System;
using UnityEngine;

namespace EvdaFen.Simulation
{
	/// <summary>
	/// Orbits the camera around a target point on the floor. Callers set the ideal target,
	/// distance, pitch and yaw; each LateUpdate moves the camera part of the way there. The target
	/// stays inside MoveArea and the distance between MinDistance and MaxDistance. A one-finger
	/// drag pans, and a tap is passed on to Tap.
	/// </summary>
	public class CameraController : MonoBehaviour
	{
		/// <summary>
		/// The last one to wake.
		/// </summary>
		public static CameraController Instance { get; private set; }

		public bool AllowPanning = true;
		public bool AllowZooming = true;
		public bool AllowPitching = true;
		public bool AllowYawing = true;

		public float InitialPitch = 45f;
		public float InitialYaw;
		public float PitchSensitivity = 10f;
		public float MinDistance = 5f;
		public float MaxDistance = 20f;

		/// <summary>
		/// How fast the camera closes on the ideal values, per second.
		/// </summary>
		private const float Smoothing = 8f;

		/// <summary>
		/// Added to the target point, so the camera looks a little past it.
		/// </summary>
		public Vector3 TargetOffset;

		/// <summary>
		/// The floor area the target stays in; null leaves it free.
		/// </summary>
		public BoxCollider MoveArea;

		public float IdealPitch { get; set; }
		public float IdealYaw { get; set; }
		public float IdealDistance { get; set; }
		public Vector3 IdealPosition { get; set; }

		public float Distance { get; private set; }

		private float Pitch;
		private float Yaw;
		private Vector3 Position;

		/// <summary>
		/// Raised with the new distance whenever it changes.
		/// </summary>
		public event Action<UnityEngine.Object, float> Zooming;

		/// <summary>
		/// Raised with the target's move whenever it moves.
		/// </summary>
		public event Action<UnityEngine.Object, Vector3> Panning;

		public event Action<RenraVex.Gesture> Tap;

		protected virtual void Awake()
		{
			Instance = this;
			Pitch = IdealPitch = InitialPitch;
			Yaw = IdealYaw = InitialYaw;
			Distance = IdealDistance = Mathf.Clamp((MinDistance + MaxDistance) * 0.5f, MinDistance, MaxDistance);
		}

		/// <summary>
		/// Sets the target; immediately also moves the camera there in this frame.
		/// </summary>
		public void FlyTo(Vector3 position, bool immediately = false)
		{
			IdealPosition = position;
			if (immediately)
			{
				IdealPosition = Clamp(IdealPosition);
				Position = IdealPosition;
			}
		}

		protected virtual void LateUpdate()
		{
			IdealDistance = Mathf.Clamp(IdealDistance, MinDistance, MaxDistance);
			IdealPosition = Clamp(IdealPosition);

			var t = Mathf.Clamp(Time.deltaTime * Smoothing, 0f, 1f);
			Pitch += (IdealPitch - Pitch) * t;
			Yaw += (IdealYaw - Yaw) * t;

			var distance = Distance + (IdealDistance - Distance) * t;
			if (distance != Distance)
			{
				Distance = distance;
				if (Zooming != null)
					Zooming(this, Distance);
			}

			var position = Position + (IdealPosition - Position) * t;
			if (position != Position)
			{
				var move = position - Position;
				Position = position;
				if (Panning != null)
					Panning(this, move);
			}

			var rotation = Quaternion.Euler(Pitch, Yaw, 0f);
			transform.rotation = rotation;
			transform.position = Position + TargetOffset - rotation * Vector3.forward * Distance;
		}

		private Vector3 Clamp(Vector3 position)
		{
			if (MoveArea == null)
				return position;
			var bounds = MoveArea.bounds;
			position.x = Mathf.Clamp(position.x, bounds.min.x, bounds.max.x);
			position.z = Mathf.Clamp(position.z, bounds.min.z, bounds.max.z);
			return position;
		}

		private void OnTap(RenraVex.Gesture gesture)
		{
			if (Tap != null)
				Tap(gesture);
		}

		/// <summary>
		/// Moves the target against the finger, in the camera's yaw.
		/// </summary>
		private void OnDrag(DragGesture gesture)
		{
			if (!AllowPanning || gesture.State != GestureRecognitionState.InProgress)
				return;
			var move = Quaternion.Euler(0f, Yaw, 0f) * new Vector3(-gesture.DeltaMove.x.Centimeters(), 0f, -gesture.DeltaMove.y.Centimeters());
			IdealPosition += move;
		}
	}
}
