/*
 * Turns raw accelerometer packets into a per-axis measure of how much the reading changes. Each
 * packet holds three big-endian values at offsets 0, 4 and 8, each divided by 2^16. The absolute
 * change of each axis from the previous packet is summed. About every 0.3 seconds, the sums
 * divided by the packet count are passed to the callback.
 */
using System;

namespace FenraRix
{
	public class GrushAccelerometer
	{
		private double _x, _y, _z;
		private double _dvDX, _dvDY, _dvDZ;
		private int _count;
		private float _totalTime;
		/// <summary>
		/// 9999 marks that there is no previous reading, so the first packet of a window only
		/// records its values and restarts the sums and count.
		/// </summary>
		private double _lastDX = 9999;
		private double _lastDY = 9999;
		private double _lastDZ = 9999;

		public Action<double, double, double> AccelerometerCallback;
		
		public GrushAccelerometer(Action<double, double, double> accelerometerCallback)
		{
			AccelerometerCallback = accelerometerCallback;
		}
		
		public void AddAccelerometerData(byte[] bytes)
		{
			double divisor = Math.Pow(2, 16);

			double dx = HelperClass.GetBigEndianDouble(bytes, 0) / divisor;
			double dy = HelperClass.GetBigEndianDouble(bytes, 4) / divisor;
			double dz = HelperClass.GetBigEndianDouble(bytes, 8) / divisor;

			var atdx = Math.Abs(dx);
			var atdy = Math.Abs(dy);
			var atdz = Math.Abs(dz);

			if (_lastDX == 9999)
			{
				_lastDX = atdx;
				_dvDX = 0;
				_count = 0;
			}
			else
			{
				_dvDX += Math.Abs(atdx - _lastDX);
				_lastDX = atdx;
			}
			if (_lastDY == 9999)
			{
				_lastDY = atdy;
				_dvDY = 0;
				_count = 0;
			}
			else
			{
				_dvDY += Math.Abs(atdy - _lastDY);
				_lastDY = atdy;
			}
			if (_lastDZ == 9999)
			{
				_lastDZ = atdz;
				_dvDZ = 0;
				_count = 0;
			}
			else
			{
				_dvDZ += Math.Abs(atdz - _lastDZ);
				_lastDZ = atdz;
			}

			_count++;
			_totalTime += UnityEngine.Time.deltaTime;
			if (_totalTime >= 0.3f)
			{
				_totalTime = 0;
				// Example: packets with |x| of 1.0, 1.2 and 1.1 sum to 0.2 + 0.1 = 0.3 over a
				// count of 3, giving 0.1.
				double output_x = _dvDX / _count;
				double output_y = _dvDY / _count;
				double output_z = _dvDZ / _count;
				_lastDX = 9999;
				_lastDY = 9999;
				_lastDZ = 9999;
				if (AccelerometerCallback != null)
				{
					AccelerometerCallback(output_x, output_y, output_z);
				}
			}
		}
	}
}
