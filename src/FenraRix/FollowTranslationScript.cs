/*
 * Sets this object's local position each frame through HelperClass.Axis, using the followed
 * LiveGrushScript's rotation and game quaternion. The running state Axis needs is carried between
 * frames in the ref fields. A timer grows on each frame where world x equals the value stored at
 * the end of the previous Update. Once it reaches one second, the stick and jump flags are cleared
 * and the object is moved to the origin.
 */
using UnityEngine;


namespace FenraRix
{
    public class FollowTranslationScript : MonoBehaviour
    {


        public LiveGrushScript FollowTransform;

        public GameObject monster;

        public MonsterObject Surface;
        public int[] monsterIDs;
        public int monsterID =0;
        public int i = 0;

        public float XScale = 10.0f;
        public float ZScale = 8.0f;

        public     float y1;

        public float _lastAngle = 0;
        private float _stickAngle;
        public bool _stickMode;

        private bool _watchForJump;

        public double LastX;
        public double LastW;
        public double LastY;
        public double LastZ;

        public float TimeCounter;
        public bool BigJump = false;

		float Lastxpos;
		 public float timer;
		
        void Start()
        {
            transform.rotation = Quaternion.identity;

            if (FollowTransform != null)
            {
                y1 = HelperClass.UpTwistDegrees(FollowTransform.transform.rotation);
            }
        }

        void Update()
        {
			// The timer is reset only when it fires, not when x differs, so matching frames add up
			// over time.
			if(Lastxpos == transform.position.x)
			{
				timer += Time.deltaTime;
			}
			if(timer >=1.0f)
			{
				_stickMode = false;
				BigJump = false;
				transform.position = Vector3.zero;
				timer = 0;
			}
			
            if (FollowTransform != null)
            {
                transform.localPosition = HelperClass.Axis(FollowTransform.transform.rotation, FollowTransform.GameQuaternion, ref LastX, ref LastY, ref LastZ, ref LastW, ref TimeCounter, XScale, ZScale, ref BigJump, ref _stickMode, ref _stickAngle, ref _lastAngle);
                Lastxpos = transform.position.x;
            }

        }
    }
}
