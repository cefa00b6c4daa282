/*
 * Static helpers that decode big-endian byte packets into quaternion components, measure how far a
 * quaternion twists a vector around an axis, and turn that twist into a direction on the XZ plane.
 * Axis is the main consumer: it rounds an SDK quaternion, compares it with the previous
 * components, and gets its angle from FindQuaternionTwist, which builds its reference vectors
 * through FindOrthonormals and CreateRotation. All state lives in the caller's ref variables, so
 * the same variables must be passed on every call for jump detection and stick mode to carry over.
 */
using UnityEngine;
using System;

namespace FenraRix
{
	public class HelperClass {

		public static void BytesToQuaternionDoubles (byte[] bytes, out double q0, out double q1, out double q2, out double q3) {
			q0 = 0.0;
			q1 = 0.0;
			q2 = 0.0;
			q3 = 0.0;
			
			// Arrays shorter than 16 bytes leave all four components at zero; only the first 16
			// bytes are read, four per component.
			if (bytes.Length >= 16) {
				// Dividing by 2^30 reads each value as fixed point with 30 fractional bits, so
				// bytes 40 00 00 00 give 2^30 / 2^30 = 1.0.
				q0 = HelperClass.GetBigEndianDouble(bytes, 0)/Math.Pow(2, 30);
				q1 = HelperClass.GetBigEndianDouble(bytes, 4)/Math.Pow(2, 30);
				q2 = HelperClass.GetBigEndianDouble(bytes, 8)/Math.Pow(2, 30);
				q3 = HelperClass.GetBigEndianDouble(bytes, 12)/Math.Pow(2, 30);
			}
		}

		public static double GetBigEndianDouble (byte[] bytes, int offset) {
			double value = 0.0;
			// The shift is done on an int, so a top byte of 0x80 or more gives a negative term and
			// the sum is the signed 32-bit two's complement value.
			value += (bytes[offset    ]) << 24;
			value += (bytes[offset + 1]) << 16;
			value += (bytes[offset + 2]) << 8;
			value += (bytes[offset + 3]);
			
			return value;
		}

		public static float FindQuaternionTwist(Quaternion q, Vector3 axis , bool drawLines = true) 
		{    
			// Vector3 is a struct, so normalizing here does not change the caller's axis.
			axis.Normalize();
			
			// Create the orthogonal axes -- one with the same direction as the
			// normalized quaternion axis, and 2 others
			Vector3 orthonormal1, orthonormal2;
			FindOrthonormals(axis, out orthonormal1, out orthonormal2);
			
			// Draw original orthonormals
			if (drawLines) {
				Debug.DrawLine(Vector3.zero, orthonormal1 * 10, Color.red);
				Debug.DrawLine(Vector3.zero, orthonormal2 * 10, Color.yellow);
			}
			// Find a transformed axis
			Vector3 transformed = q * orthonormal1;
			if (drawLines) Debug.DrawLine(Vector3.zero, transformed * 10, Color.blue);
			
			// Project this vector into plane 1
			Vector3 direction1 = transformed - Vector3.Dot(transformed, axis) * axis;
			direction1.Normalize();

			if (drawLines) Debug.DrawLine(Vector3.zero, direction1 * 10, Color.green);
			
			// Find the angle between the direction and Axis1
			float angle = Mathf.Acos(Vector3.Dot(orthonormal1, direction1));
			
			// Check the angle direction
			Vector3 cross = Vector3.Cross(orthonormal1, direction1);
			// Acos only returns 0 to pi, so the sign of the cross product along the axis supplies
			// the direction, giving a result from -pi to pi radians.
			if (Vector3.Dot(axis, cross) < 0)
				angle = -angle;
			
			return angle;
		}
		
		// Creates a rotation which rotates angle degrees around axis
		private static Matrix4x4 CreateRotation(Vector3 direction, float angle)
		{
			return Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(angle, direction), Vector3.one);
		}
		
		// Finds two normalized orthogonal vectors
		public static void FindOrthonormals(Vector3 normal, out Vector3 orthonormal1, out Vector3 orthonormal2)
		{
			// This needs to be a matrix, because it is the only way to transform
			// directions in Unity3.5
			Matrix4x4 rotation1 = CreateRotation(Vector3.right, 90);
			Matrix4x4 rotation2 = CreateRotation(Vector3.up, 90);
			
			// Start with a vector that is orthogonal to normal
			orthonormal1 = rotation1 * normal;
			// Check this vector is not parallel to normal
			float d = Vector3.Dot(normal, orthonormal1);
			// When the normal lies near the x axis, turning it about x barely moves it, so the y
			// rotation is used instead.
			if (Mathf.Abs(d) > 0.6f)
			{
				orthonormal1 = rotation2 * normal;
			}
			orthonormal1.Normalize();
			
			// The cross products make both outputs orthogonal to the normal even when the starting
			// vector was only roughly so.
			orthonormal1 = Vector3.Cross(normal, orthonormal1);
			orthonormal1.Normalize();
			orthonormal2 = Vector3.Cross(normal, orthonormal1);
			orthonormal2.Normalize();
		}

		public static float UpTwistDegrees(Quaternion rotation)
		{
			return Mathf.Rad2Deg * FindQuaternionTwist(rotation, Vector3.up, true);
		}
		
		public static Vector3 Axis(Quaternion rotation, Quaternion sdkqua, ref double LastProductx, ref double LastProducty, ref double LastProductz, ref double LastProductw, ref float counter, float XScale, float ZScale, ref bool BigJump, ref bool stickMode, ref float stickAngle, ref float lastAngle)
		{ 
			// Rounding to three decimals damps small sensor noise before the jump test.
			double x = Math.Round(sdkqua.x, 3);
			double y = Math.Round(sdkqua.y, 3);
			double z = Math.Round(sdkqua.z, 3);
			double w = Math.Round(sdkqua.w, 3);
			double xP = x - LastProductx;
			double zP= z - LastProductz;
			double xxP = xP * xP;
			double zzP = zP * zP;

			float sqrtX = Mathf.Sqrt((float)xxP);
			float sqrtZ = Mathf.Sqrt((float)zzP);
			

			if(sqrtX > 0.08f || sqrtZ > 0.08f)
			{
				BigJump = true;
			}

				
			if(BigJump){
				// While flagged, the counter drains by frame time and is reset to 0.5 seconds once
				// it runs out.
				counter -= Time.deltaTime;
				if(counter <= 0.0f)
				{
					BigJump = false;
					counter = 0.5f;
				}
				
			} 
			
			
				float value = Mathf.Rad2Deg * HelperClass.FindQuaternionTwist(rotation, Vector3.up);
				
				// Folds the twist into -90..90, so 131 becomes -49 and -131 becomes 49.
				if(Mathf.Abs(value) > 90)
				{
					// for example , input angle is 131 degrees , we need to subtract 180 degrees from it
					float sign = 1;
					if(value > 0) sign = -1;
					
					value = (180 - Mathf.Abs(value))*sign;
				}
				


				// Shifts the range to 0..180, so -49 becomes 139.
				value = 90-value;


				if(stickMode){

					if(stickAngle == 0.01f ){

                        // Stick mode ends for any value below 120 or a large x/z jump.
                        if(value >= stickAngle && value < 90 || value < 120 || sqrtX > 0.08f || sqrtZ > 0.08f) {
							stickMode = false;
						}
					} 
					else if(stickAngle == 179.99f){
							
						// Stick mode ends for any value above 60 or a large x/z jump.
						if(value <= stickAngle && value > 90 || value > 60 || sqrtX > 0.08f || sqrtZ > 0.08f) {
							stickMode = false;
						}
					}
				} 

				else {
					float compAngle = Mathf.Abs( Mathf.DeltaAngle(lastAngle, value) );
					
					// A swing of more than 100 degrees since the last call, without a jump, locks
					// the angle near 0 or 180.
					if(compAngle > 100 && !BigJump) {
						
						if(lastAngle >= 0 && lastAngle < 90 && sqrtX < 0.08f){
							stickAngle = 0.01f;
						}
						else if(lastAngle >= 90 && lastAngle < 180 && sqrtX < 0.08f){
							stickAngle = 179.99f;
						}
						stickMode = true;
						
					}
					
				}
				
				// lastAngle stores the measured angle rather than the locked stickAngle.
				lastAngle = value;
				LastProductw = w;
				LastProductx = x;
				LastProducty = y;
				LastProductz = z;
				
			value  = (stickMode)? stickAngle : value;
			
				value *= Mathf.Deg2Rad;
				// A value of 90 degrees gives (0, 0, ZScale).
				return new Vector3(XScale *Mathf.Cos(value) , 0.0f , ZScale*Mathf.Sin(value));
		}
		
	}
}
