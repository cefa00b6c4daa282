/*
 * Runs the brushing round with a single monster object that hops along a fixed sequence of tooth
 * surfaces, instead of spawning one monster per surface. After Start has built SurfaceList and
 * paused behind the start screen, the first monster appears when the brush button is pushed, space
 * is pressed, or StartWithFirstMonster is called. Tooth updates set currentActive; Update then
 * runs the 4-second countdown and the attack effects. When time runs out or a replacement is
 * requested, UpdateCurrentPosition records a score factor for the surface just left and moves on.
 * At the end of the list it calls eventController.LastMonsterGone, and the OnLastMonsterGone
 * handler shows the winning box and pauses.
 */
using System.Collections.Generic;
using FenraRix;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FenraRix {
public class MonsterObject_Touch : MonoBehaviour {
	public LiveGrushScript liveGrush;
	/// <summary>
	/// Set the first time the brush button counts as pushed, so Update places the first monster
	/// only once.
	/// </summary>
	private bool started = false;

	public Visibility startDemoScreen;
	public Visibility startScreen;
	public PauseTheGameScript pauseGame;
	public Visibility winningBox;

	public List<Visibility> monsterTypeList;

	/// <summary>
	/// The look shown for the current monster, one entry of monsterTypeList.
	/// </summary>
	private Visibility currentMonster;
	public GameObject monsterSplatCoinPrefab;

	private MonsterAnimator monsterAnimator;

	public IncreaseWhenMonsterKill increaseMonsterKill;
	public LifeBarMonsterScript lifeBarMonster;
	List<ToothSurfaceScript> SurfaceList;
	List<string> theOrder;
	/// <summary>
	/// Surfaces that InitializeSurfaceList drops before it shuffles.
	/// </summary>
	public List<ToothSurfaceScript> removeList;
	Dictionary<string, int> toothIdentifierDictonary;
	public TeethBaseScript teethBase;
	public EventController eventController;
	public SoundController SoundController;

	public DataCenterScript dataCenter;

	/// <summary>
	/// Index into SurfaceList of the monster's surface; -1 until the first advance.
	/// </summary>
	int currentSurface = -1;
	public bool demo = true;

	/// <summary>
	/// Seconds of brushing needed per surface. currentTime counts down from this and is reset only
	/// when the monster moves.
	/// </summary>
	private float timeGoal = 4f;
	private float currentTime;
	private bool currentActive;

	public ParticleSystem stars;
	public ParticleSystem lightning;
	public ParticleSystem twoX;

	/// <summary>
	/// Start sets 1 for Chinese, 2 for English and 3 for Japanese. Otherwise the serialized value
	/// stays, and no voice is played unless it is 1, 2 or 3.
	/// </summary>
	public int language;

	void OnEnable () {
		GrushAPIScript.OnToothUpdate += OnToothUpdate;
		EventController.OnMonsterReplace += OnMonsterReplace;
		EventController.OnLastMonsterGone += OnLastMonsterGone;
	}

	void OnDisable () {
		GrushAPIScript.OnToothUpdate -= OnToothUpdate;
		EventController.OnMonsterReplace -= OnMonsterReplace;
		EventController.OnLastMonsterGone -= OnLastMonsterGone;
	}

	void Start () {
		if (Application.systemLanguage.ToString () == "ChineseSimplified" || Application.systemLanguage.ToString () == "Chinese") //because some people use Chinese some people use ChineseSimplified
		{
			language = 1;

		} else if (Application.systemLanguage.ToString () == "English") {
			language = 2;
		} else if (Application.systemLanguage.ToString () == "Japanese") {
			language = 3;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep; // keep the screen awake so bluetooth keeps running

		SurfaceList = new List<ToothSurfaceScript> ();
		monsterAnimator = this.GetComponentInChildren<MonsterAnimator> ();
		theOrder = new List<string> {
			"Eo",
			"Co",
			"Ao",
			"Ab",
			"Bi",
			"Di",
			"Fi",
			"Go",
			"Io",
			"Ib",
			"Ji",
			"Hi",
			"Ni",
			"Li",
			"Kb",
			"Ko",
			"Mo",
			"Oo",
			"Qo",
			"So",
			"Tb",
			"Ti",
			"Qi",
			"Oi"
		};

		if (demo) {
			InitializeSurfaceListFromGivenList ();
			pauseGame.PauseTheGame ();
			startScreen.MakeVisible ();
		} else {
			pauseGame.PauseTheGame ();
			startScreen.MakeVisible ();
			InitializeSurfaceListFromGivenList ();
		}
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Space)) {
			Debug.Log ("space key was pressed");
			UpdateCurrentPosition ();
		}
		// ButtonPushed is polled every frame; the started flag stops later frames from advancing
		// again.
		if (liveGrush.ButtonPushed && started == false) {
			started = true;
			UpdateCurrentPosition ();

		}
		// The timer runs only while the latest tooth update was an Enter on the monster's
		// surface.
		if (currentActive) {
			// Each active frame runs the countdown and keeps the effects and attack sound going;
			// any inactive frame stops the particles.
			ActiveTimer ();
			MonsterAttacked ();
		} else {
			MonsterNotAttacked ();
		}
	}

	/// <summary>
	/// Pre-fills one null per theOrder entry, then places each child surface of teethBase at its
	/// ID's index. Unlisted IDs are ignored, and for duplicate IDs the later surface wins. For
	/// example, "Ab" lands at index 3.
	/// </summary>
	void InitializeSurfaceListFromGivenList () {

		foreach (string toothID in theOrder) {
			SurfaceList.Add (null);
		}

		ToothSurfaceScript[] temp = teethBase.GetComponentsInChildren<ToothSurfaceScript> ();
		if (temp != null) {
			foreach (ToothSurfaceScript surface in temp) {
				string surfaceID = FindSurfaceID (surface);

				if (theOrder.Contains (surfaceID)) {
					SurfaceList[theOrder.IndexOf (surfaceID)] = surface;
				}
			}
		}
	}

	/// <summary>
	/// A null surface gives "NA", which is not in theOrder.
	/// </summary>
	string FindSurfaceID (ToothSurfaceScript surface) {
		if (surface == null) {
			return "NA";
		}

		string currentID = surface.Tooth.Identifier;
		currentID += FindPlacement (surface);
		return currentID;
	}

	string FindPlacement (ToothSurfaceScript newSurface) {
		if (newSurface.Identifier == ToothSurfaceScript.Position.Biting) { // if it is the biting surface
			return "b";
		} else if (newSurface.Identifier == ToothSurfaceScript.Position.Inside) {
			return "i";
		} else {
			return "o";
		}
	}

	/// <summary>
	/// Alternative list builder. It takes every surface under teethBase, drops the removeList
	/// entries and shuffles the rest into random order. List.Remove drops one match and ignores
	/// entries that are not present. It replaces SurfaceList rather than filling it.
	/// </summary>
	void InitializeSurfaceList () {
		SurfaceList = new List<ToothSurfaceScript> ();
		ToothSurfaceScript[] temp = teethBase.GetComponentsInChildren<ToothSurfaceScript> (); /// gets all the toothsurfaces
		if (temp != null) {
			foreach (ToothSurfaceScript surface in temp) {
				SurfaceList.Add (surface);
			}
			foreach (ToothSurfaceScript surface in removeList) {
				SurfaceList.Remove (surface);
			}
			ShuffleSurface (SurfaceList);
		}
	}

	void ShuffleSurface (List<ToothSurfaceScript> tmpSurfaceList) {
		// Fisher-Yates shuffle algorithm
		for (int i = tmpSurfaceList.Count - 1; i > 0; i--) {

			// Pick random element to swap.
			int j = Random.Range (0, i + 1); // x inclusive, y exclusive

			// Swap.
			ToothSurfaceScript tmp = tmpSurfaceList[i];
			tmpSurfaceList[i] = tmpSurfaceList[j];
			tmpSurfaceList[j] = tmp;
		}
	}

	/// <summary>
	/// Records the surface being left, by ID, with a factor based on the time spent on it.
	/// </summary>
	void ReportTime () {
		int factor = FindFactor ();
		string nameID = FindSurfaceID (SurfaceList[currentSurface]);
		dataCenter.AddGrushSessionData (nameID, factor);
	}

	/// <summary>
	/// Turns the seconds spent on the surface into tenths and buckets them: under 0.1 s gives 1,
	/// 0.1 s to under 0.3 s gives 2, and anything longer gives 3. For example, currentTime 3.85
	/// gives floor(1.5) = 1, so the result is 2. A timed-out surface, with currentTime below 0,
	/// always gives 3.
	/// </summary>
	int FindFactor () {
		int factor = Mathf.FloorToInt((timeGoal-currentTime)*10);
		if (factor < 1) {
			return 1;
		} else if (factor < 3) {
			return 2;
		} else {
			return 3;
		}
	}

	/// <summary>
	/// The fraction passed on is time left over timeGoal, so 1 s left gives 0.25. A deltaTime of 0
	/// while paused freezes the countdown.
	/// </summary>
	void ActiveTimer () {
		currentTime -= Time.deltaTime;
		if (currentTime < 0) {
			TimesUp ();
		} else {
			TimerActive ();
		}

		eventController.MonsterAttacked (currentTime / timeGoal);
	}

	/// <summary>
	/// The splat comes first, at the monster's current position, because UpdateCurrentPosition then
	/// moves this object to the next surface.
	/// </summary>
	void TimesUp () {
		ExplodeAndCoin ();
		UpdateCurrentPosition ();
		this.SoundController.playKillSound ();
	}

	void TimerActive () {

	}

	void ExplodeAndCoin () {
		Instantiate (monsterSplatCoinPrefab, this.transform.position, Quaternion.identity);
	}

	/// <summary>
	/// Only sets the flag that Update reads each frame.
	/// </summary>
	public void OnToothUpdate (ToothUpdateScript toothUpdate) {
		// Any other update, whether a different surface or a type other than Enter, stops
		// the attack.
		if (checkIfSameToothPlacement (toothUpdate) && toothUpdate.Type == ToothUpdateScript.UpdateType.Enter) {
			currentActive = true;
		} else {
			currentActive = false;
		}
	}

	/// <summary>
	/// A replacement advances like a kill, including the ReportTime call for the surface being
	/// left, but plays laughter instead of the kill sound.
	/// </summary>
	void OnMonsterReplace () {
		UpdateCurrentPosition ();
		this.SoundController.PlayMonsterLaughter ();
	}

	/// <summary>
	/// Same steps as OnMonsterReplace, used to place the first monster.
	/// </summary>
	public void StartWithFirstMonster () {
		UpdateCurrentPosition ();
		this.SoundController.PlayMonsterLaughter ();
	}

	/// <summary>
	/// Reports the surface being left, which is skipped before any surface has been shown. If the
	/// cursor is already on the last index it calls LastMonsterGone; otherwise it moves on. The two
	/// tests exclude each other, so the cursor never passes the end.
	/// </summary>
	public void UpdateCurrentPosition () {
		if (currentSurface != -1) {
			ReportTime ();
		}

		if (currentSurface == SurfaceList.Count - 1) {

			eventController.LastMonsterGone ();

		}

		if (currentSurface < SurfaceList.Count - 1) {
			ChangePosistion ();
		}
	}

	/// <summary>
	/// Moves this object to the next surface and resets its state. The previous look is hidden
	/// before a random new one is shown, so if the same entry is picked again it ends up visible.
	/// currentActive is cleared, so the brush must send a fresh Enter for the new surface.
	/// </summary>
	void ChangePosistion () {
		currentSurface++;
		// Index 12, the 13th entry ("Ni"), switches the brush between upper and lower.
		if (currentSurface == 12) {
			ChangeBrushPosition ();
		}
		Debug.Log (currentSurface);
		this.transform.position = SurfaceList[currentSurface].transform.position;
		eventController.NewMonsterPlacement (SurfaceList[currentSurface]);
		monsterAnimator.Arriving ();

		if (currentMonster != null) {
			currentMonster.MakeInvisible ();
		}
		currentMonster = monsterTypeList[Random.Range (0, monsterTypeList.Count)];
		currentMonster.MakeVisible ();
		// The life bar receives the index of the chosen look.
		lifeBarMonster.ChangeMonster (monsterTypeList.IndexOf (currentMonster));

		currentActive = false;
		currentTime = timeGoal;

		PlayVoiceIfNecessary ();
	}

	public void ChangeBrushPosition ()
	{
		liveGrush.SwitchUpperLower = true;
	}

	public void ChangeManualUpperLowerChange () {
		liveGrush.ManualUpperLowerChange = !liveGrush.ManualUpperLowerChange;

	}

	/// <summary>
	/// Each language maps the same ID pairs to its own clip index range: 13–23, 1–11 and 25–35.
	/// </summary>
	void PlayVoiceIfNecessary () {
		string ID = FindSurfaceID (SurfaceList[currentSurface]);
		if (language == 1) { //Chinese
			if (ID == "Ab" || ID == "Bb") {
				this.SoundController.playVoice (13);
			} else if (ID == "Ai" || ID == "Bi") {
				this.SoundController.playVoice (14);
			} else if (ID == "Go" || ID == "Ho") {
				this.SoundController.playVoice (15);
			} else if (ID == "Ib" || ID == "Jb") {
				this.SoundController.playVoice (16);
			} else if (ID == "Ii" || ID == "Ji") {
				this.SoundController.playVoice (17);
			} else if (ID == "Mi" || ID == "Ni") {
				this.SoundController.playVoice (18);
			} else if (ID == "Kb" || ID == "Lb") {
				this.SoundController.playVoice (19);
			} else if (ID == "Ko" || ID == "Lo") {
				this.SoundController.playVoice (20);
			} else if (ID == "Ro" || ID == "Qo") {
				this.SoundController.playVoice (21);
			} else if (ID == "Sb" || ID == "Tb") {
				this.SoundController.playVoice (22);
			} else if (ID == "Si" || ID == "Ti") {
				this.SoundController.playVoice (23);
			}
		} else if (language == 2) { //English
			if (ID == "Ab" || ID == "Bb") {
				this.SoundController.playVoice (1);
			} else if (ID == "Ai" || ID == "Bi") {
				this.SoundController.playVoice (2);
			} else if (ID == "Go" || ID == "Ho") {
				this.SoundController.playVoice (3);
			} else if (ID == "Ib" || ID == "Jb") {
				this.SoundController.playVoice (4);
			} else if (ID == "Ii" || ID == "Ji") {
				this.SoundController.playVoice (5);
			} else if (ID == "Mi" || ID == "Ni") {
				this.SoundController.playVoice (6);
			} else if (ID == "Kb" || ID == "Lb") {
				this.SoundController.playVoice (7);
			} else if (ID == "Ko" || ID == "Lo") {
				this.SoundController.playVoice (8);
			} else if (ID == "Ro" || ID == "Qo") {
				this.SoundController.playVoice (9);
			} else if (ID == "Sb" || ID == "Tb") {
				this.SoundController.playVoice (10);
			} else if (ID == "Si" || ID == "Ti") {
				this.SoundController.playVoice (11);
			}
		}else if (language == 3){ //Japanese
			if (ID == "Ab" || ID == "Bb") {
				this.SoundController.playVoice (25);
			} else if (ID == "Ai" || ID == "Bi") {
				this.SoundController.playVoice (26);
			} else if (ID == "Go" || ID == "Ho") {
				this.SoundController.playVoice (27);
			} else if (ID == "Ib" || ID == "Jb") {
				this.SoundController.playVoice (28);
			} else if (ID == "Ii" || ID == "Ji") {
				this.SoundController.playVoice (29);
			} else if (ID == "Mi" || ID == "Ni") {
				this.SoundController.playVoice (30);
			} else if (ID == "Kb" || ID == "Lb") {
				this.SoundController.playVoice (31);
			} else if (ID == "Ko" || ID == "Lo") {
				this.SoundController.playVoice (32);
			} else if (ID == "Ro" || ID == "Qo") {
				this.SoundController.playVoice (33);
			} else if (ID == "Sb" || ID == "Tb") {
				this.SoundController.playVoice (34);
			} else if (ID == "Si" || ID == "Ti") {
				this.SoundController.playVoice (35);
			}
		}
	}

	string[] splitToothUpdate (ToothUpdateScript toothUpdate) {
		string tmp = toothUpdate.ToString();
		char separator = '-';

		return tmp.Split(separator);
	}

	bool checkIfSameToothPlacement (ToothUpdateScript toothUpdate) {
		// Compares the surface object itself, not its ID. Before the first monster no surface matches.
		if (currentSurface != -1 && toothUpdate.ToothSurface == SurfaceList[currentSurface]) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Hides the monster and clears currentActive so Update stops the effects, then pauses time.
	/// </summary>
	void OnLastMonsterGone () {
		winningBox.MakeVisible ();
		currentMonster.MakeInvisible ();
		currentActive = false;
		pauseGame.PauseTheGame ();
	}

	/// <summary>
	/// The isPlaying checks stop the particle systems from restarting each frame; the attack sound
	/// call is made every frame.
	/// </summary>
	void MonsterAttacked () {
		if (!stars.isPlaying) {
			stars.Play ();
		}
		if (!lightning.isPlaying) {
			lightning.Play ();
		}
		this.SoundController.AttackingSound ();
	}

	void MonsterNotAttacked () {
		if (stars.isPlaying) {
			stars.Stop ();
		}
		if (lightning.isPlaying) {
			lightning.Stop ();
		}
	}
}

}
