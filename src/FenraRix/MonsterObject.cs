/*
 * Runs a timed tooth-brushing game in which a monster walks a fixed sequence of 24 tooth surfaces
 * and is killed once the player brushes its surface long enough. Start builds SurfaceList in
 * theOrder's sequence from the surfaces under teethBase. Tooth updates from GrushAPIScript set
 * currentActive, and each active frame counts currentTime down until TimesUp calls
 * UpdateCurrentPosition. That method reports the finished surface through ReportTime and
 * DataFinalize before ChangePosistion advances currentSurface. Update separately times the whole
 * session from the button press, switches to the lower teeth at half time and finishes at zero.
 * OnLastMonsterGone posts the session totals and shows the winning scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace FenraRix
{
	public class MonsterObject : MonoBehaviour
	{
		/// <summary>
		/// Seconds left in the session: replaced by gobrush.brushtime when the button is first
		/// pushed, then reduced every frame by minusTotal.
		/// </summary>
		public float TotalTime = 120f;
		/// <summary>
		/// The session length as it was at the start, kept so Update can find the halfway point at
		/// TotalTime2 / 2.
		/// </summary>
		public float TotalTime2 = 120f;
		public GameLogic gamelogic;
		public GobrushButton gobrush;
		/// <summary>
		/// Set once the half-time switch to the lower teeth has run, so that switch happens only
		/// once per session.
		/// </summary>
		public bool islow = false;
		/// <summary>
		/// Set by Update when time runs out or by OnLastMonsterGone; it stops the session timer and
		/// blocks a restart from the button.
		/// </summary>
		public bool isfinish = false;
		public GameObject[] Brushs;
		public GameObject[] BrushChoices;

		/// <summary>
		/// Number of surfaces reported so far; DataFinalize picks its pair of tooth ids by this
		/// count and then increments it.
		/// </summary>
		public int TeethCount = 0;

		public LiveGrushScript liveGrush;
		public bool started = false;
		
		public Visibility startDemoScreen;
		public Visibility startScreen;
		public PauseTheGameScript pauseGame;
		public Visibility winningBox;
		public FollowTranslationScript Translation;
		
		public List<Visibility> monsterTypeList;
		/// <summary>
		/// The one entry of monsterTypeList shown now; it is hidden before the next one is picked.
		/// </summary>
		private Visibility currentMonster;

		public GameObject monsterSplatCoinPrefab;
		
		private MonsterAnimator monsterAnimator;

		public IncreaseWhenMonsterKill increaseMonsterKill;
		public LifeBarMonsterScript lifeBarMonster;
		
		public time TimerSetting;
		
		public List<ToothSurfaceScript> SurfaceList;
		List<ToothSurfaceScript> _SurfaceList;

		/// <summary>
		/// The 24 surface ids in the order the monster visits them; an id's index here is its
		/// surface's index in SurfaceList.
		/// </summary>
		List<string> theOrder;
		
		public List<ToothSurfaceScript> removeList;
		
		Dictionary<string,int> toothIdentifierDictonary;
		
		public TeethBaseScript teethBase;
		
		public bool demo = true;
		/// <summary>
		/// Index into SurfaceList of the monster's surface: -1 before the first monster, 0 to 23
		/// during play, and 24 once OnLastMonsterGone has run.
		/// </summary>
		public int currentSurface = -1;
		/// <summary>
		/// Seconds of matching brushing needed to kill one monster; currentTime counts down from
		/// this value.
		/// </summary>
		float timeGoal = 4f;
		float currentTime;
		
		public EventController eventController;
		public SoundController SoundController;
		
		/// <summary>
		/// True while the latest tooth update is an Enter on the monster's surface; each frame it
		/// picks between the kill timer and the idle timer.
		/// </summary>
		public bool currentActive = false;
		
		public DataCenterScript dataCenter;
		
		public ParticleSystem stars;
		public ParticleSystem lightning;
		public ParticleSystem twoX;
		public ParticleSystem AppearEffect;

		public ParticleSystem Firework;
		public ParticleSystem Firework1;
		public ParticleSystem Firework2;
		public ParticleSystem Firework3;

		/// <summary>
		/// Seconds spent not brushing the target, added every inactive frame; TimesUp reads it and
		/// sets it back to zero.
		/// </summary>
		public float NoActiveTime = 0;
		/// <summary>
		/// Set by TimesUp to 3 minus the idle time when that is at most 3.1, e.g. 1.2 idle seconds
		/// give 1.8; otherwise the previous value stays.
		/// </summary>
		public float KillTime = 0;
		/// <summary>
		/// Taken once when the component is created, so the time and data id of every record posted
		/// in this session come from the same moment.
		/// </summary>
		public System.DateTime curTime = System.DateTime.Now;
		
		public GameObject music;
		public Visibility Congradulation;
		
		public Camera degreecam;
		public GameObject Horizontal;
		/// <summary>
		/// Read from PlayerPrefs in Start; 1 shows degreecam, and any other value, including 0 for
		/// a missing key, hides it.
		/// </summary>
		public int DegreeOn;
		public int HorizontalOn;

		public GameObject WinningScene;
		public Text FinalScore;
		/// <summary>
		/// Seconds counted while the session runs; EventUpdate truncates it to whole seconds.
		/// </summary>
		public float Gameduration = 0;
		
		/* 1 = Chinese, 2 = English, 3 = Japanese, 4 = Spanish */
		public int language = 0;
		
		/// <summary>
		/// Called from OnEnable so that each enable starts a fresh session; TotalTime2,
		/// SurfaceList, NoActiveTime and KillTime keep their values.
		/// </summary>
		void Reset()
		{
			islow = false;
			isfinish = false;
			// Clears the lower-teeth flag on the shared LiveGrush instance as well as the local
			// islow.
			GrushAPIScript.Instance.LiveGrush.IsLower = false;
			this.TotalTime = 120f;
			TeethCount = 0;
			started = false;
			currentSurface = -1;
			timeGoal = 4f;
			currentActive = false;
			this.Gameduration = 0;
		}
		/// <summary>
		/// Each subscription here has a matching removal in OnDisable, so a disabled object
		/// receives no events and repeated enables do not add duplicate handlers.
		/// </summary>
		void OnEnable()
		{
			Reset ();

			GrushAPIScript.OnToothUpdate += OnToothUpdate;
			EventController.OnMonsterReplace += OnMonsterReplace;
			EventController.OnLastMonsterGone += OnLastMonsterGone;
		}



		void OnDisable()
		{
			GrushAPIScript.OnToothUpdate -= OnToothUpdate;
			EventController.OnMonsterReplace -= OnMonsterReplace;
			EventController.OnLastMonsterGone -= OnLastMonsterGone;
		}

		/// <summary>
		/// The surface list must be built here before anything calls UpdateCurrentPosition, because
		/// ChangePosistion indexes SurfaceList directly.
		/// </summary>
		void Start () 
		{
			// get the system language and save it
			if ("ChineseSimplified" == Application.systemLanguage.ToString() || "Chinese" == Application.systemLanguage.ToString())
			{
				this.language = 1; // Chinese
			}
			else if ("English" == Application.systemLanguage.ToString())
			{
				this.language = 2;
			}
			else if ("Japanese" == Application.systemLanguage.ToString())
			{
				this.language = 3;
			}
			else if ("Spanish" == Application.systemLanguage.ToString())
			{
				this.language = 4;
			}

			// Keeps the device screen on for the whole game.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Brushs[0].gameObject.SetActive(true);
			// Starts empty; InitializeSurfaceListFromGivenList then fills one slot per entry of
			// theOrder.
			SurfaceList = new List<ToothSurfaceScript>();
			
			monsterAnimator = GetComponentInChildren<MonsterAnimator>();
			theOrder = new List<string>(new string[] {
				"E_outside","C_outside","A_outside","A_up",
				"B_inside","D_inside","F_inside","G_outside",
				"I_outside","I_up","J_inside","H_inside","N_inside",
				"L_inside","K_up","K_outside","M_outside","O_outside",
				"Q_outside","S_outside","T_up","T_inside","Q_inside",
				"O_inside"
			});
			
			// The flags for the two optional on-screen aids are read from PlayerPrefs.
			DegreeOn = PlayerPrefs.GetInt ("DegreeOn");
			HorizontalOn = PlayerPrefs.GetInt ("HorizontalOn");

			if (DegreeOn == 1) 
			{
				degreecam.gameObject.SetActive(true);
			}
			else 
			{
				degreecam.gameObject.SetActive(false);
			}

			if(HorizontalOn == 1)
			{
				Horizontal.gameObject.SetActive(true);
			}
			else
			{
				Horizontal.gameObject.SetActive(false);
			}

			// Both branches build the surface list; only the demo branch also pauses the game and
			// shows the start screen.
			if(demo){
				InitializeSurfaceListFromGivenList();
				pauseGame.PauseTheGame();
				startScreen.MakeVisible();
			}else{
				InitializeSurfaceListFromGivenList();
			}
		}
		/// <summary>
		/// Per frame, in this order: debug key, session start, session timer, half-time switch,
		/// session end, then the kill or idle timer.
		/// </summary>
		void Update()
		{
			// The space key moves the monster on by hand, like a kill but without the coin and
			// sound.
			if (Input.GetKeyDown ("space"))
			{
				Debug.Log("space key was pressed");
				UpdateCurrentPosition();
			}
			// The session starts on the first button push, e.g. brushtime 90 gives TotalTime 90
			// and a half-time switch at 45.
			if(liveGrush.ButtonPushed && !started && !isfinish)
			{
				started = true;
					TotalTime = gobrush.brushtime;
					TotalTime2 = TotalTime;
				
			}
			if(started && !isfinish)
			{	
				this.Gameduration +=Time.deltaTime;
				minusTotal();
			}
			// Runs once per session, e.g. with TotalTime2 at 120 it fires on the first frame with
			// TotalTime at or below 60.
			if(TotalTime <= TotalTime2 / 2 && !islow)
			{
				
				this.islow = true;
				liveGrush.IsLower = true;
				gamelogic.upperUpdaload();
				gamelogic.transparentUpper();
				gamelogic.recoverLower();
				// The hint is chosen by the system language directly and not by the language
				// field: Chinese for either Chinese setting, English for all others.
				if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese"){
					gamelogic.updateHint("请刷下牙部分");
				}
				else{
					gamelogic.updateHint("Please brush lower area");
				}
			}
			// The isfinish flag set inside this block keeps the end of the session from running
			// twice.
			if(TotalTime <= 0 && !isfinish)
			{
				gamelogic.recoverUpper();
				
				this.isfinish = true;
				Debug.Log("game finish!!");
				// An exception from updateEvent is swallowed, so the upload and the summary below
				// still run.
				try {
					gamelogic.updateEvent();	
				}
				catch(Exception)
				{}
				
				gamelogic.lowerUpload();
				// The summary reads back the session's time and teeth the two calls above store.
				gamelogic.OpenOverbrush();
			}
			// Only one of the two timers advances in a frame, so the kill time and the idle time
			// never overlap.
			if(currentActive)
			{
				ActiveTimer();
				MonsterAttacked();
			}
			else
			{
				MonsterNotAttacked();
				NoActiveTimer();
			}
			
		}
		
	/// <summary>
	/// TotalTime can drop below zero by up to one frame's delta, which is why the end check uses
	/// &lt;= 0.
	/// </summary>
	private void minusTotal()
	{
		TotalTime -=Time.deltaTime;
	}
	/// <summary>
	/// Fills 24 null slots first, then puts each surface under teethBase at its id's index in
	/// theOrder. Ids not in theOrder are ignored, a listed id with no surface stays null, and a
	/// second surface with the same id overwrites the first. For example, the outside face of tooth
	/// E has the id "E_outside" and goes to index 0.
	/// </summary>
	void InitializeSurfaceListFromGivenList()
	{
		foreach (String s in theOrder){SurfaceList.Add(null);}
		ToothSurfaceScript[] tmpSurfaceList = teethBase.GetComponentsInChildren<ToothSurfaceScript>();
		if(tmpSurfaceList != null)
		{
			foreach(ToothSurfaceScript surface in tmpSurfaceList)
			{
				string id = FindSurfaceID(surface);
				if(theOrder.Contains(id)){
					SurfaceList[theOrder.IndexOf(id)] = surface;
				}
			}
		}
	}
	/// <summary>
	/// Builds ids such as "E_outside" from the tooth identifier plus the placement suffix; a null
	/// surface gives "NA", which matches no id in theOrder.
	/// </summary>
	string FindSurfaceID(ToothSurfaceScript surface)
	{
		if(surface == null)
		{
			return "NA";
		}
		string ID = surface.Tooth.Identifier;
		ID += FindPlacement(surface);
		return ID;
	}
	
	/// <summary>
	/// Biting gives "_up", Inside gives "_inside", and every other position gives "_outside".
	/// </summary>
	string FindPlacement(ToothSurfaceScript newSurface){
		if(newSurface.Identifier == ToothSurfaceScript.Position.Biting){return "_up";}
		else if(newSurface.Identifier == ToothSurfaceScript.Position.Inside){return "_inside";}
		else{ return "_outside";}
	}
	/// <summary>
	/// Builds the list from every surface under teethBase minus removeList, then puts it in random
	/// order instead of theOrder's order.
	/// </summary>
	void InitializeSurfaceList()
	{
		SurfaceList = new List<ToothSurfaceScript>();
		ToothSurfaceScript[] tmpSurfaceList = teethBase.GetComponentsInChildren<ToothSurfaceScript>();
		if(tmpSurfaceList != null)
		{
			foreach(ToothSurfaceScript surface in tmpSurfaceList)
			{
				SurfaceList.Add(surface);				
			}
			foreach(ToothSurfaceScript removeSurface in removeList)
			{
				SurfaceList.Remove(removeSurface);
			}
			
			ShuffleSurface(SurfaceList);
		}
	}
	/// <summary>
	/// Fisher–Yates shuffle in place; the integer Random.Range excludes its upper bound, so i + 1
	/// lets element i stay put. With 3 items, i = 2 picks from 0 to 2, then i = 1 picks from 0 to
	/// 1.
	/// </summary>
	void ShuffleSurface(List<ToothSurfaceScript> tmpSurfaceList)
	{
		for(int i = tmpSurfaceList.Count-1;i>0;i--)
		{
			int randomPosition = UnityEngine.Random.Range(0,i+1);
			ToothSurfaceScript temp = tmpSurfaceList[i];
			tmpSurfaceList[i] = tmpSurfaceList[randomPosition];
			tmpSurfaceList[randomPosition] = temp;
		}
	}
	/// <summary>
	/// Reads SurfaceList[currentSurface], so it must run before ChangePosistion increments the
	/// index.
	/// </summary>
	void ReportTime()
	{
		int factor = FindFactor();
		String teethPosition = FindSurfaceID(SurfaceList[currentSurface]);
		UnityEngine.Debug.Log(teethPosition + factor.ToString());
		DataFinalize(teethPosition,factor,TeethCount);
		// The data centre names surfaces by tooth and o, i or b (e.g. "Eo", "Ab").
		dataCenter.AddGrushSessionData(teethPosition.Replace("_outside","o").Replace("_inside","i").Replace("_up","b"),factor);
	}
		
		/// <summary>
		/// The two tooth ids written are chosen by TeethCount, e.g. count 3 gives "A_up" and
		/// "B_up". A count above 23 leaves both ids empty.
		/// </summary>
		private void DataFinalize(string Id,int factor,int teeth)
		{
			string t_tooth_id1="";
			string t_tooth_id2="";
			if(TeethCount==0)
			{
				t_tooth_id1="E_outside";
				t_tooth_id2="F_outside";
			}
			else if(TeethCount==1)
			{
				t_tooth_id1="C_outside";
				t_tooth_id2="D_outside";
			}
			else if(TeethCount==2)
			{
				t_tooth_id1="A_outside";
				t_tooth_id2="B_outside";
			}
			else if(TeethCount==3)
			{
				t_tooth_id1="A_up";
				t_tooth_id2="B_up";
			}
			else if(TeethCount==4)
			{
				t_tooth_id1="A_inside";
				t_tooth_id2="B_inside";
			}
			else if(TeethCount==5)
			{
				t_tooth_id1="C_inside";
				t_tooth_id2="D_inside";
			}
			else if(TeethCount==6)
			{
				t_tooth_id1="E_inside";
				t_tooth_id2="F_inside";
			}
			else if(TeethCount==7)
			{
				t_tooth_id1="G_outside";
				t_tooth_id2="H_outside";
			}
			else if(TeethCount==8)
			{
				t_tooth_id1="I_outside";
				t_tooth_id2="J_outside";
			}
			else if(TeethCount==9)
			{
				t_tooth_id1="I_up";
				t_tooth_id2="J_up";
			}
			else if(TeethCount==10)
			{
				t_tooth_id1="J_inside";
				t_tooth_id2="I_inside";
			}
			else if(TeethCount==11)
			{
				t_tooth_id1="G_inside";
				t_tooth_id2="H_inside";
			}
			else if(TeethCount==12)
			{
				t_tooth_id1="N_inside";
				t_tooth_id2="M_inside";
			}
			else if(TeethCount==13)
			{
				t_tooth_id1="L_inside";
				t_tooth_id2="K_inside";
			}
			else if(TeethCount==14)
			{
				t_tooth_id1="K_up";
				t_tooth_id2="L_up";
			}
			else if(TeethCount==15)
			{
				t_tooth_id1="K_outside";
				t_tooth_id2="L_outside";
			}
			else if(TeethCount==16)
			{
				t_tooth_id1="M_outside";
				t_tooth_id2="N_outside";
			}
			else if(TeethCount==17)
			{
				t_tooth_id1="O_outside";
				t_tooth_id2="P_outside";
			}
			else if(TeethCount==18)
			{
				t_tooth_id1="Q_outside";
				t_tooth_id2="R_outside";
			}
			else if(TeethCount==19)
			{
				t_tooth_id1="S_outside";
				t_tooth_id2="T_outside";
			}
			else if(TeethCount==20)
			{
				t_tooth_id1="S_up";
				t_tooth_id2="T_up";
			}
			else if(TeethCount==21)
			{
				t_tooth_id1="T_inside";
				t_tooth_id2="S_inside";
			}
			else if(TeethCount==22)
			{
				t_tooth_id1="Q_inside";
				t_tooth_id2="R_inside";
			}
			else if(TeethCount==23)
			{
				t_tooth_id1="O_inside";
				t_tooth_id2="P_inside";
			}
			// The data id is GrusherId followed by the curTime digits, so both records of a pair,
			// and every surface of the session, share it.
			string t_uid = curTime.Year.ToString() + curTime.Month + curTime.Day + curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
			string brushTime = curTime.Year + "-" + curTime.Month + "-" + curTime.Day + "@" + curTime.Hour
							+ ":" + curTime.Minute + ":" + curTime.Second;
			// Each record is key|value pairs joined by commas; both records carry the same
			// duration factor.
			string t_data = "t_toooth_id|" + t_tooth_id1 + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + 		
					",t_brush_tooth_time|" + brushTime + ",t_brush_tooth_duration|" + factor + 
					",t_data_id|" + SceneInfoSync.Instance.GrusherId + t_uid;
			string t_data2 = "t_toooth_id|" + t_tooth_id2 + ",t_grusher_id|" + SceneInfoSync.Instance.GrusherId + 		
					",t_brush_tooth_time|" + brushTime + ",t_brush_tooth_duration|" + factor + 
					",t_data_id|" + SceneInfoSync.Instance.GrusherId + t_uid;
			BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data",t_data);
			BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_data",t_data2);
			UnityEngine.Debug.Log(t_data);
			UnityEngine.Debug.Log(t_data2);
			// Incremented after posting, so the next report uses the next pair of ids.
			TeethCount ++;
		}

	/// <summary>
	/// Converts the seconds brushed, timeGoal minus currentTime, into tenths. A normal kill ends
	/// with currentTime just below zero, e.g. (4 - (-0.02)) * 10 = 40, giving 3. A skip by the
	/// space key at 3.85 gives 1, so 2, and at 4.0 gives 0, so 1.
	/// </summary>
	int FindFactor()
	{
		int tenthsBrushed = Mathf.FloorToInt((timeGoal-currentTime) * 10);
		if(tenthsBrushed < 1)
		{
			return 1;
		}
		else if (tenthsBrushed < 3)
		{
			return 2;
		}
		else 
		{
			return 3;
		}
	}
	void NoActiveTimer()
	{
		NoActiveTime+=Time.deltaTime;
	}
	/// <summary>
	/// Hands eventController the fraction of the kill time left, e.g. 1 of 4 seconds gives 0.25.
	/// After a kill, ChangePosistion has already reset currentTime to timeGoal, so the new monster
	/// reports 1. On the last surface nothing resets it, so the value is negative.
	/// </summary>
	void ActiveTimer()
	{
		currentTime -= Time.deltaTime;
		if(currentTime < 0)
		{
			TimesUp();
		}
		else
		{
			TimerActive();
		}
		eventController.MonsterAttacked(currentTime/timeGoal);
	}
	/// <summary>
	/// Kill order: update the idle bookkeeping, drop a coin at the old position, then move on
	/// (which also reports the surface), then play the kill sound.
	/// </summary>
	void TimesUp()
	{
		//refresh no active time
		if(NoActiveTime <= 3.1f)
		{
			KillTime = 3f - NoActiveTime;
		}
		this.NoActiveTime = 0;
		
		
		ExplodeAndCoin();
		UpdateCurrentPosition();
		this.SoundController.playKillSound();
	}
	void TimerActive()
	{
		//Do nothing
	}
	void ExplodeAndCoin()
	{
		// The coin appears at the monster's current position, before UpdateCurrentPosition moves
		// it.
		Instantiate(monsterSplatCoinPrefab, this.transform.position, Quaternion.identity);
	}
	
	/// <summary>
	/// Every update sets currentActive again, so a Leave or a different surface stops the kill
	/// timer at once. The currentSurface &lt; 24 check keeps it false after OnLastMonsterGone.
	/// </summary>
	public void OnToothUpdate(ToothUpdateScript toothUpdate)
	{
		//convert toothUpdate to match position
		if(checkIfSameToothPlacement(toothUpdate) 
			&& toothUpdate.Type == ToothUpdateScript.UpdateType.Enter
			&& currentSurface < 24
          )
		{
			currentActive = true;
		}
		else{currentActive = false;}
	}
	
	void OnMonsterReplace()
	{
		UpdateCurrentPosition();
		//Sound in monster start
		this.SoundController.PlayMonsterLaughter();
	}
	/// <summary>
	/// Called with currentSurface at -1, UpdateCurrentPosition skips the report and moves the
	/// monster to index 0.
	/// </summary>
	public void StartWithFirstMonster()
	{
		UpdateCurrentPosition();
		this.SoundController.PlayMonsterLaughter();
	}

	
	/// <summary>
	/// Before the first monster (-1) nothing is reported. At the last index (23 with 24 surfaces),
	/// the surface is reported and LastMonsterGone is called, but ChangePosistion is not, because
	/// 23 &lt; 23 fails. At any other index, the surface is reported and the monster moves on.
	/// </summary>
	public void UpdateCurrentPosition()
	{
		//Update data center before moving
		if(currentSurface != -1)
		{
			ReportTime();
		}
		//If last surface kill and end
		if(currentSurface==(SurfaceList.Count-1))
		{
			eventController.LastMonsterGone();
		}
		if(currentSurface < SurfaceList.Count-1)
		{
			ChangePosistion();
		}
	}
	
	void ChangePosistion()
	{
		if(currentSurface == Translation.monsterID && Translation.i < Translation.monsterIDs.Length-1)
		{
		}

		// At index 12 the monster has passed the first twelve surfaces of theOrder, which is where
		// the brush side and the timer switch to the second half.
		currentSurface ++;

		if(currentSurface == 12)
		{
			ChangeBrushPosition();
			TimerSetting.GameHalf();
		}

		UnityEngine.Debug.Log(currentSurface);
		// Moves the monster onto the new surface, then tells eventController about the new
		// placement.
		this.transform.position = SurfaceList[currentSurface].transform.position;
		eventController.NewMonsterPlacement(SurfaceList[currentSurface]);
		if(!AppearEffect.isPlaying)
		{
			AppearEffect.Play();
		}
		monsterAnimator.Arriving();
		// The previous monster is hidden before a random pick. The pick can land on the same
		// entry, which is then shown again.
		if(currentMonster != null)
		{
			currentMonster.MakeInvisible();
		}
		//Set current monster
		currentMonster = monsterTypeList[UnityEngine.Random.Range(0,monsterTypeList.Count)];
		currentMonster.MakeVisible();
		// The life bar receives the picked entry's index in monsterTypeList.
		lifeBarMonster.ChangeMonster(monsterTypeList.IndexOf(currentMonster));
		// Each new monster starts inactive with the full timeGoal, so brushing must begin again on
		// the new surface.
		currentActive = false;
		currentTime = timeGoal;
		
		PlayVoiceIfNecessary();
	}

	public void ChangeBrushPosition()
	{
		// Called by ChangePosistion when the monster reaches index 12.
		liveGrush.SwitchUpperLower = true;
	}
	
	public void ChangeManualUpperLowerChange()
	{
		liveGrush.ManualUpperLowerChange = !liveGrush.ManualUpperLowerChange;
	}
	
	/// <summary>
	/// Plays a spoken clip only while the music object is active and language is 1 to 4. Both teeth
	/// of a pair share one clip. The clip blocks are English 1–11, Chinese 13–23, Japanese 25–35
	/// and Spanish 37–47, all in the same order. For example, "Ab" gives 1 in English and 37 in
	/// Spanish. Surfaces not listed, such as "Eo", play nothing.
	/// </summary>
	void PlayVoiceIfNecessary()
	{
		// The clips go by tooth and o, i or b (e.g. "Ab"), as the data centre names surfaces.
		string teethPosition = FindSurfaceID(SurfaceList[currentSurface]).Replace("_outside","o").Replace("_inside","i").Replace("_up","b");
		if (music.active == true)
		{
			if (this.language == 1) // Chinese
			{
				if ("Ab" == teethPosition || "Bb" == teethPosition)
				{
					this.SoundController.playVoice(13);
				}
				else if ("Ai" == teethPosition || "Bi" == teethPosition)
				{
					this.SoundController.playVoice(14);
				}
				else if ("Go" == teethPosition || "Ho" == teethPosition)
				{
					this.SoundController.playVoice(15);
				}
				else if ("Ib" == teethPosition || "Jb" == teethPosition)
				{
					this.SoundController.playVoice(16);
				}
				else if ("Ii" == teethPosition || "Ji" == teethPosition)
				{
					this.SoundController.playVoice(17);
				}
				else if ("Mi" == teethPosition || "Ni" == teethPosition)
				{
					this.SoundController.playVoice(18);
				}
				else if ("Kb" == teethPosition || "Lb" == teethPosition)
				{
					this.SoundController.playVoice(19);
				}
				else if ("Ko" == teethPosition || "Lo" == teethPosition)
				{
					this.SoundController.playVoice(20);
				}
				else if ("Ro" == teethPosition || "Qo" == teethPosition)
				{
					this.SoundController.playVoice(21);
				}
				else if ("Sb" == teethPosition || "Tb" == teethPosition)
				{
					this.SoundController.playVoice(22);
				}
				else if ("Si" == teethPosition || "Ti" == teethPosition)
				{
					this.SoundController.playVoice(23);
				}
			}
			else if (this.language == 2)
			{
				if ("Ab" == teethPosition || "Bb" == teethPosition)
				{
					this.SoundController.playVoice(1);
				}
				else if ("Ai" == teethPosition || "Bi" == teethPosition)
				{
					this.SoundController.playVoice(2);
				}
				else if ("Go" == teethPosition || "Ho" == teethPosition)
				{
					this.SoundController.playVoice(3);
				}
				else if ("Ib" == teethPosition || "Jb" == teethPosition)
				{
					this.SoundController.playVoice(4);
				}
				else if ("Ii" == teethPosition || "Ji" == teethPosition)
				{
					this.SoundController.playVoice(5);
				}
				else if ("Mi" == teethPosition || "Ni" == teethPosition)
				{
					this.SoundController.playVoice(6);
				}
				else if ("Kb" == teethPosition || "Lb" == teethPosition)
				{
					this.SoundController.playVoice(7);
				}
				else if ("Ko" == teethPosition || "Lo" == teethPosition)
				{
					this.SoundController.playVoice(8);
				}
				else if ("Ro" == teethPosition || "Qo" == teethPosition)
				{
					this.SoundController.playVoice(9);
				}
				else if ("Sb" == teethPosition || "Tb" == teethPosition)
				{
					this.SoundController.playVoice(10);
				}
				else if ("Si" == teethPosition || "Ti" == teethPosition)
				{
					this.SoundController.playVoice(11);
				}
			}
			else if (this.language == 3)
			{
				if ("Ab" == teethPosition || "Bb" == teethPosition)
				{
					this.SoundController.playVoice(25);
				}
				else if ("Ai" == teethPosition || "Bi" == teethPosition)
				{
					this.SoundController.playVoice(26);
				}
				else if ("Go" == teethPosition || "Ho" == teethPosition)
				{
					this.SoundController.playVoice(27);
				}
				else if ("Ib" == teethPosition || "Jb" == teethPosition)
				{
					this.SoundController.playVoice(28);
				}
				else if ("Ii" == teethPosition || "Ji" == teethPosition)
				{
					this.SoundController.playVoice(29);
				}
				else if ("Mi" == teethPosition || "Ni" == teethPosition)
				{
					this.SoundController.playVoice(30);
				}
				else if ("Kb" == teethPosition || "Lb" == teethPosition)
				{
					this.SoundController.playVoice(31);
				}
				else if ("Ko" == teethPosition || "Lo" == teethPosition)
				{
					this.SoundController.playVoice(32);
				}
				else if ("Ro" == teethPosition || "Qo" == teethPosition)
				{
					this.SoundController.playVoice(33);
				}
				else if ("Sb" == teethPosition || "Tb" == teethPosition)
				{
					this.SoundController.playVoice(34);
				}
				else if ("Si" == teethPosition || "Ti" == teethPosition)
				{
					this.SoundController.playVoice(35);
				}
			}
			else if (this.language == 4)
			{
				if ("Ab" == teethPosition || "Bb" == teethPosition)
				{
					this.SoundController.playVoice(37);
				}
				else if ("Ai" == teethPosition || "Bi" == teethPosition)
				{
					this.SoundController.playVoice(38);
				}
				else if ("Go" == teethPosition || "Ho" == teethPosition)
				{
					this.SoundController.playVoice(39);
				}
				else if ("Ib" == teethPosition || "Jb" == teethPosition)
				{
					this.SoundController.playVoice(40);
				}
				else if ("Ii" == teethPosition || "Ji" == teethPosition)
				{
					this.SoundController.playVoice(41);
				}
				else if ("Mi" == teethPosition || "Ni" == teethPosition)
				{
					this.SoundController.playVoice(42);
				}
				else if ("Kb" == teethPosition || "Lb" == teethPosition)
				{
					this.SoundController.playVoice(43);
				}
				else if ("Ko" == teethPosition || "Lo" == teethPosition)
				{
					this.SoundController.playVoice(44);
				}
				else if ("Ro" == teethPosition || "Qo" == teethPosition)
				{
					this.SoundController.playVoice(45);
				}
				else if ("Sb" == teethPosition || "Tb" == teethPosition)
				{
					this.SoundController.playVoice(46);
				}
				else if ("Si" == teethPosition || "Ti" == teethPosition)
				{
					this.SoundController.playVoice(47);
				}
			}
		}
	}
	
	string[] splitToothUpdate(ToothUpdateScript toothUpdate)
	{
		string updateString = toothUpdate.ToString();
		char deliminator = '-';
		return updateString.Split(deliminator);
	}
	
	/// <summary>
	/// Most targets accept only the same id. The inside targets B, J, L and T also accept the
	/// neighbouring tooth's inside face (A, I, K and S). Any target outside this chain gives false.
	/// </summary>
	bool checkIfSameToothPlacement(ToothUpdateScript toothUpdate)
	{
		string a_surfaceID = FindSurfaceID(toothUpdate.ToothSurface);
		string b_currentSurfaceID = string.Empty;
		// At index -1 before the first monster, or 24 after the last, the target id stays empty,
		// so every update gives false.
		if (this.SurfaceList != null && currentSurface >= 0 && currentSurface < SurfaceList.Count)
		{
			b_currentSurfaceID = FindSurfaceID(SurfaceList[currentSurface]);
		}
		UnityEngine.Debug.Log(b_currentSurfaceID);
		
		if(b_currentSurfaceID == "B_inside")
		{
			// For B_inside the brushed surface is compared to the target object itself rather than
			// by id.
			if(toothUpdate.ToothSurface == SurfaceList[currentSurface] || a_surfaceID == "A_inside")
			{return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "E_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "C_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "A_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "A_up")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "D_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "F_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "G_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "I_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "I_up")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "J_inside")
		{
			if(a_surfaceID == b_currentSurfaceID || a_surfaceID == "I_inside"){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "H_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "N_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "L_inside")
		{
			if(a_surfaceID == b_currentSurfaceID || a_surfaceID == "K_inside"){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "K_up")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "K_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "M_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "O_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "Q_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "S_outside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "T_up")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "T_inside")
		{
			if(a_surfaceID == b_currentSurfaceID || a_surfaceID == "S_inside"){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "Q_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else if(b_currentSurfaceID == "O_inside")
		{
			if(a_surfaceID == b_currentSurfaceID){return true;}
			else{return false;}
		}
		else{return false;}
		
	}
	
		/// <summary>
		/// Waits four seconds, then hides the congratulation box; OnLastMonsterGone starts it by
		/// name.
		/// </summary>
		private IEnumerator waitThreeSeconds()
		{
			yield return new WaitForSeconds(4);
			Congradulation.MakeInvisible();
		}
	/// <summary>
	/// Clearing started stops Gameduration, isfinish blocks a restart from the button, and
	/// currentSurface 24 keeps OnToothUpdate from setting currentActive again.
	/// </summary>
	void OnLastMonsterGone()
	{
		UnityEngine.Debug.Log("aaaa");
		started = false;
		isfinish = true;
		this.currentSurface = 24;
		this.currentActive = false;
		// Any exception from EventUpdate, e.g. int.Parse on a non-numeric score text, is caught
		// and printed, so the win screen below still appears.
		try {
			EventUpdate();	
		}
		catch(Exception)
		{
			MonoBehaviour.print("No Update");
			}
		
		currentMonster.MakeInvisible();
		Debug.Log (currentActive);
		Congradulation.MakeVisible();

		//display final score
        this.WinningScene.gameObject.SetActive(true);
		try{
		// The score label is found by a fixed path of child indices; if the hierarchy lacks those
		// children, GetChild throws and the copy is skipped.
		WinningScene.transform.GetChild (7).GetChild (2).GetChild(4).GetComponent<Text>().text = FinalScore.text;
		}
		catch(Exception) {}
	
		this.SoundController.WinSound();
		// Each firework is started only if it is not already playing.
		if(!Firework.isPlaying)
		{
			Firework.Play();
		}
		if(!Firework1.isPlaying)
		{
			Firework1.Play();
		}
		if(!Firework2.isPlaying)
		{
			Firework2.Play();
		}
		if(!Firework3.isPlaying)
		{
			Firework3.Play();
		}

		StartCoroutine("waitThreeSeconds");
	}
	/// <summary>
	/// Posts three things: the session event record, the new total score (also saved to PlayerPrefs
	/// under GrusherId + "TotalScore"), and the new shop gold.
	/// </summary>
	void EventUpdate()
	{
		
		int timeInterval = 1;
		string t_uid = curTime.Year.ToString() + curTime.Month + curTime.Day + 
				curTime.Hour + ":" + curTime.Minute + ":" + curTime.Second;
		// Hours 0 to 12 give interval 1 and hours 13 to 23 give 2, e.g. hour 12 gives 1 and hour
		// 13 gives 2.
		if(curTime.Hour <= 12)
		{
			timeInterval = 1;
		}
		else
		{
			timeInterval = 2;
		}

		// The cast truncates, e.g. 95.8 seconds are posted as 95.
		int tempduration = (int)Gameduration;
		string t_data1 = "t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_brush_tooth_event_duration|" + tempduration + ",t_point|" + FinalScore.text+
			",t_brush_tooth_event_time_interval|" +timeInterval + 
			",t_brush_tooth_event_time|" + curTime.Year + "-" + curTime.Month + "-" + curTime.Day + "@" + curTime.Hour + ":" + curTime.Minute + ":" + 
				curTime.Second + ",t_data_id|" + SceneInfoSync.Instance.GrusherId + t_uid;
		// The game name is added as a separate field after the data id.
		t_data1 = t_data1 + ",t_brush_tooth_game_name|" + "牙城堡";
		BackServer.GetInstance().PostToServer_Insert("t_brush_tooth_event",t_data1);
		UnityEngine.Debug.Log(t_data1);

		// The session score is added to the stored total, e.g. 300 + 45 = 345.
		int totalscore = SceneInfoSync.Instance.totalScore + int.Parse(FinalScore.text);
		UnityEngine.Debug.Log("new total score is " + totalscore);
		// update leaderboard data
		string t_data3 = "t_grusher_id|" + SceneInfoSync.Instance.GrusherId + ",t_total_point|" + totalscore;
		UnityEngine.PlayerPrefs.SetInt(SceneInfoSync.Instance.GrusherId + "TotalScore",totalscore);
		BackServer.GetInstance().PostToServer_Update("updateTotalPoint",t_data3);



		// Gold is increased the same way: the shop's gold string plus the session score. The
		// current toothbrush and avatar are sent back unchanged.
		int newshopgold = int.Parse(ShopItem.GetInstance().t_UserGold) + int.Parse(FinalScore.text);
		string t_data4 = "t_grusher_id|" + SceneInfoSync.Instance.GrusherId + 
							",grusher_gold|" + newshopgold +
							",t_toothbrush|" + ShopItem.GetInstance().t_Toothbrush +
							",t_gameavatar|" + ShopItem.GetInstance().t_Avatar;
		
		UnityEngine.Debug.Log("shopinfo"+t_data4);
		BackServer.GetInstance().PostToServer_Update("updateShopGold",t_data4);
}
	
	/// <summary>
	/// The stars are started only when they are not already playing, so they do not restart every
	/// frame; AttackingSound is called on every active frame.
	/// </summary>
	void MonsterAttacked()
	{
		if(!stars.isPlaying)
		{
			stars.Play();
		}
		this.SoundController.AttackingSound();
	}
	
	/// <summary>
	/// Stops the stars on the first inactive frame after an attack.
	/// </summary>
	void MonsterNotAttacked()
	{
		if(stars.isPlaying)
		{
			stars.Stop();
		}
	}
	
	
	
}
}
