/*
 * Wiggles the brush object from motion input. A strong accelerometer reading starts side-to-side
 * motion on x, and enough summed rotation starts up-and-down motion on y. Each trigger arms a 0.8
 * second timer. While it runs, Update moves the object toward the target and reverses the target
 * on reaching it, and when it expires that axis is reset to 0.
 */
using UnityEngine;

public class BrushMovementScript : MonoBehaviour
{
	private const float _xOffset = 0.5f;
	private const float _yOffset = 1.0f;
	private const float _xSpeed = 10f;
	private const float _ySpeed = 10f;
	private float _xTimeout = 0f;
	private float _yTimeout = 0f;
	private float _currentXTarget = 0;
	private float _currentYTarget = 0;
	private float _rotationTime;
	private float _totalAngle;
	public void UpdateAccelerometerData(double dy)
	{
		if (dy > 0.28f)
		{
			// A trigger during a running wiggle only extends the timer and keeps the current
			// direction.
			if(_xTimeout == 0f)
				_currentXTarget = _xOffset;
			_xTimeout = 0.8f;
		}
	}
	public void UpdateRotationData(float angle)
	{
		_totalAngle += angle;
		_rotationTime += Time.deltaTime;
		// Angles are summed over windows of at least 0.2 seconds; more than 35 degrees in one
		// window triggers the y wiggle, and the sums restart either way.
		if (_rotationTime >= 0.2f)
		{
			if (_totalAngle > 35f)
			{
				if(_yTimeout == 0f)
					_currentYTarget = _yOffset;
				_yTimeout = 0.8f;
			}
			_totalAngle = 0f;
			_rotationTime = 0f;
		}
	}
	void Update()
	{
		_xTimeout -= Time.deltaTime;
		if (_xTimeout > 0)
		{
			if (_currentXTarget != 0)
			{
				var position = transform.localPosition;
				if (_currentXTarget < 0)
					position.x -= _xOffset * Time.deltaTime * _xSpeed;
				else
					position.x += _xOffset * Time.deltaTime * _xSpeed;
				if (Mathf.Abs(position.x) >= Mathf.Abs(_currentXTarget))
				{
					position.x = _currentXTarget;
					_currentXTarget = -_currentXTarget;
				}
				transform.localPosition = position;
			}
		}
		else
		{
			_xTimeout = 0;
			_currentXTarget = 0;
			var position = transform.localPosition;
			position.x = 0;
			transform.localPosition = position;
		}

		_yTimeout -= Time.deltaTime;
		if (_yTimeout > 0)
		{
			if (_currentYTarget != 0)
			{
				var position = transform.localPosition;
				if (_currentYTarget < 0)
					position.y -= _yOffset * Time.deltaTime * _ySpeed;
				else
					position.y += _yOffset * Time.deltaTime * _ySpeed;
				if (Mathf.Abs(position.y) >= Mathf.Abs(_currentYTarget))
				{
					position.y = _currentYTarget;
					_currentYTarget = -_currentYTarget;
				}
				transform.localPosition = position;
			}
		}
		else
		{
			_yTimeout = 0;
			_currentYTarget = 0;
			var position = transform.localPosition;
			position.y = 0;
			transform.localPosition = position;
		}
	}
}
