/*
 * Copies the followed LiveGrushScript's local rotation each frame and mirrors this object's y
 * position between an upper and a lower half. A flip comes either from a manual switch request on
 * the followed object or from the pitch lying in a range that depends on the current half.
 * Afterwards the sign of y is forced to match the followed object's IsLower.
 */
using UnityEngine;

namespace FenraRix
{
	public class FollowRotationScript : MonoBehaviour
	{
		public LiveGrushScript FollowTransform;

		public MonsterObject monster;
		private int Count;
		public bool timeToSwtich2;
		public bool timeToSwtich3;
	
		void Start()
		{	if (FollowTransform != null)
			{
				transform.rotation = FollowTransform.transform.localRotation;
			}
		}

		bool IsLower
		{
			get
			{
				return transform.localPosition.y < 0;
			}
		}


		void Update()
		{
			if (FollowTransform != null)
			{
				transform.rotation = FollowTransform.transform.localRotation;

				var pitch = transform.localEulerAngles.x;

				bool flip;
				if (FollowTransform.ManualUpperLowerChange)
				{
					flip = FollowTransform.SwitchUpperLower;
					// The request is cleared once read, so one request causes one flip.
					FollowTransform.SwitchUpperLower = false;
				}
				else
				{
					flip = (transform.localPosition.y > 0f && pitch >= 230 && pitch <= 300)
						|| 	(transform.localPosition.y < 0 && pitch >= 50 && pitch <= 130);
				}
				if (flip || timeToSwtich2 || timeToSwtich3)
				{
					var position = transform.localPosition;
					position.y = -position.y;
					transform.localPosition = position;
					
				}

				if (IsLower != FollowTransform.IsLower)
				{
					var position = transform.localPosition;
					position.y = !FollowTransform.IsLower ? Mathf.Abs(position.y) : -Mathf.Abs(position.y);
					transform.localPosition = position;
				}
			}
		}
	}
}
