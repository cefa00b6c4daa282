/*
 * Drives a connection indicator made of gray, blue and red icon objects through the State
 * property. Setting State to a new value shows the icon for that state and, for Connecting and
 * LostCommunications, arms a one-second timer. Update counts the timer down and toggles the blue
 * or red icon each second, so those two states blink.
 */
using UnityEngine;

public class BluetoothIndicatorScript : MonoBehaviour
{
	public enum States
	{
		None, Disconnect, Connecting, Connected, LostCommunications
	}

	private float _timeout;
	public GameObject GrayIcon;
	public GameObject BlueIcon;
	public GameObject RedIcon;
	private States _state;

	public States State
	{
		get { return _state; }
		set
		{
			// Assigning the current state again does nothing, so it neither resets the icons nor
			// restarts the blink timer.
			if (_state != value)
			{
				_state = value;
				// If any icon is unassigned, the state still changes but no icon or timer is
				// touched.
				if(GrayIcon != null && BlueIcon != null && RedIcon != null)
				{
					switch (_state)
					{
						case States.None:
							GrayIcon.SetActive(false);
							BlueIcon.SetActive(false);
							RedIcon.SetActive(false);
							_timeout = 0f;
							break;
						case States.Disconnect:
							GrayIcon.SetActive(true);
							BlueIcon.SetActive(false);
							RedIcon.SetActive(false);
							_timeout = 0f;
							break;
						case States.Connecting:
							GrayIcon.SetActive(false);
							BlueIcon.SetActive(true);
							RedIcon.SetActive(false);
							_timeout = 1f;
							break;
						case States.Connected:
							GrayIcon.SetActive(false);
							BlueIcon.SetActive(true);
							RedIcon.SetActive(false);
							_timeout = 0f;
							break;
						case States.LostCommunications:
							GrayIcon.SetActive(false);
							BlueIcon.SetActive(false);
							RedIcon.SetActive(true);
							_timeout = 1f;
							break;
					}
				}
			}
		}
	}

	// Use this for initialization
	void Start()
	{
		// A blinking state set before Start keeps its timer.
		if (_state != States.Connecting && _state != States.LostCommunications)
			_timeout = 0f;
	}

	// Update is called once per frame
	void Update()
	{
		if (_timeout > 0f)
		{
			_timeout -= Time.deltaTime;
			if (_timeout <= 0f)
			{
				_timeout = 1f;
				if (State == States.Connecting)
					BlueIcon.SetActive(!BlueIcon.activeSelf);
				else
					RedIcon.SetActive(!RedIcon.activeSelf);
			}
		}
	}
}
