/*
 * Decodes a byte array into four quaternion components and keeps them as doubles for the angle
 * properties. It also stores them as a Unity Quaternion, built from q0 to q3 in x, y, z, w order,
 * and derives yaw, pitch and roll from the doubles.
 */
namespace FenraRix
{
	public class GrushQuaternion
	{
		double _q0;
		double _q1;
		double _q2;
		double _q3;

		public UnityEngine.Quaternion Quaternion;

		public GrushQuaternion (byte[] bytes)
		{
			HelperClass.BytesToQuaternionDoubles( bytes, out _q0, out _q1, out _q2, out _q3);
			Quaternion = new UnityEngine.Quaternion((float)_q0, (float)_q1, (float)_q2, (float)_q3);
		}

		public string QValuesString 
		{ 
			get { return string.Format ("q0: {0}, q1: {1}, q2: {2}, q3: {3}", _q0, _q1, _q2, _q3); }
		}

		public float Yaw
		{
			get 
			{
				// Each angle multiplies radians by 57.3, which is about 180/π, so the results are
				// in degrees.
				return (float)(UnityEngine.Mathf.Atan2((float)(2 * _q1 * _q2 - 2 * _q0 * _q3), (float)(-2 * _q1 * _q1 - 2 * _q3 * _q3 + 1))*57.3);
			}
		}

		public float Pitch
		{
			get 
			{
				return (float)(UnityEngine.Mathf.Asin((float)(2*_q2*_q3 + 2*_q0*_q1))*57.3);
			}
		}

		public float Roll
		{
			get 
			{
				return (float)(-UnityEngine.Mathf.Atan2((float)(2 * _q1 * _q3 - 2 * _q0 * _q2), (float)(1 - 2 * _q1 * _q1 - 2 * _q2 * _q2))*57.3);
			}
		}

	}
}
