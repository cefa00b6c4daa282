/*
 * Gives the rest of the scene one access point to the brush. Start stores this component in the
 * static Instance, finds the scene objects named TeethBase and LiveGrush, and gives TeethBase a
 * back-reference to this component. The other members forward settings and shutdown to LiveGrush,
 * and skip the call when LiveGrush was not found. Button-wait state goes to one registered
 * callback, and tooth updates go out through the static OnToothUpdate event.
 */
using FenraRix;
using System;
using UnityEngine;

namespace FenraRix
{
	public class GrushAPIScript : MonoBehaviour 
	{

		public enum TeethOrder
		{
			LeftToRight,
			RightToLeft
		}

		public delegate void ToothUpdateAction(ToothUpdateScript toothUpdate);
		static public event ToothUpdateAction OnToothUpdate;

		static GrushAPIScript _instance;

		static public GrushAPIScript Instance { get { return _instance; } }

		// Use this for initialization
		void Start () 
		{
			_instance = this;
			var teethBaseGO = GameObject.Find("TeethBase");
			if (teethBaseGO != null)
			{
				TeethBase = teethBaseGO.GetComponent<TeethBaseScript>();
				TeethBase.GrushAPI = this;
			}

			var liveGrushGO = GameObject.Find("LiveGrush");
			if (liveGrushGO != null)
			{
				LiveGrush = liveGrushGO.GetComponent<LiveGrushScript>();
			}
		}

		Action<bool> _waitingForButtonCallback = null;
		public void SetWaitingForButtonCallback (Action<bool> action)
		{
			_waitingForButtonCallback = action;
		}

		/// <summary>
		/// Reports the waiting state to the callback last passed to SetWaitingForButtonCallback; if
		/// none was set, the call does nothing.
		/// </summary>
		public void WaitingForButton (bool waiting)
		{
			if (_waitingForButtonCallback != null)
			{
				_waitingForButtonCallback (waiting);
			}
		}

		public bool GameIsReady 
		{
			set { if (LiveGrush != null) LiveGrush.GameIsReady = value; }
		}

		/// <summary>
		/// If LiveGrush was not found, nothing is called and action never runs.
		/// </summary>
		public void Shutdown (Action action, bool deinitalize = false)
		{
			if (LiveGrush != null)
			{
				LiveGrush.Shutdown (() => 
					{
						if (action != null)
							action();
					}, deinitalize);
			}
		}
			
		// Update is called once per frame
		void Update () 
		{
			
		}

		public TeethBaseScript TeethBase;
		public LiveGrushScript LiveGrush;

		/// <summary>
		/// Unlike the LiveGrush members, this does not check for null, so TeethBase must have been
		/// found in Start.
		/// </summary>
		public void SetTeethOrder (TeethOrder order)
		{
			TeethBase.SetTeethOrder (order);
		}

		public void TriggerToothUpdate (ToothUpdateScript toothUpdate)
		{
			if (OnToothUpdate != null)
			{
				OnToothUpdate (toothUpdate);
			}
		}

		public bool ManualSwitchUpperLower 
		{
			get { return LiveGrush != null ? LiveGrush.ManualUpperLowerChange : false; } 
			set { if (LiveGrush != null) LiveGrush.ManualUpperLowerChange = value; }
		}

		public bool SwitchUpperLower
		{
			set { if (LiveGrush != null) LiveGrush.SwitchUpperLower = value; }
		}
	}
}
