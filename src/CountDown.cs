using UnityEngine;
using System;
using FenraRix;

public class CountDown : MonoBehaviour {

	private bool active;					// Will the countdown work?
	private bool prePauseActive;

	public MonsterObject theMonster;		// Set this to the monster object it is bound to in the Editor
    public EventController eventController;
    public time ClockOver;

    /// <summary>
    /// Each tooth surface gets 7 seconds before the monster moves on.
    /// </summary>
    private float timeGoal = 7;
    private float currentTime;				// Count down
    public SoundController soundcontroller;

	public NumberField seconds;			// Points to two NumberFields to display the time and feedback
	public NumberField tenthsSeconds;

	public GameObject image;
	public GameObject bg;
	private int currentSec;
	private int currentTenths;
    public ParticleSystem AppearEffect;


	void OnEnable()
	{
		EventController.OnNewMonsterPlacement += OnNewMonsterPlacement;
		EventController.OnPauseGame += OnPauseGame;
		EventController.OnLastMonsterGone += OnLastMonsterGone;
	}



	void OnDisable()
	{
		EventController.OnNewMonsterPlacement -= OnNewMonsterPlacement;
		EventController.OnPauseGame -= OnPauseGame;
		EventController.OnLastMonsterGone -= OnLastMonsterGone;
	}


	void Start () {
	}

	void Update () {
		// Number keys 0, 1 and 2 ready-and-start, pause and resume the timer, for testing in the
		// Editor.
		if (Input.GetKey(KeyCode.Alpha0))
		{
			ReadyTimer();
			StartTheTimer();
		}
		if (Input.GetKey(KeyCode.Alpha1))
		{
			PauseTimer();
		}
		if (Input.GetKey(KeyCode.Alpha2))
		{
			StartTheTimer();
		}

		if (active == true)
		{
			CountingDown();
		}
	}


	void StartTheTimer()
	{
		active = true;
	}




	void ReadyTimer()
	{
		currentTime = timeGoal;
		UpdateTimer();
		active = false;
	}




	void OnNewMonsterPlacement(ToothSurfaceScript input)
	{
		ReadyTimer();
		//If the time is not 0, we want to resume counting the timer.
		if (Time.timeScale != 0)
		{
			StartTheTimer();
		}
	}



	void PauseTimer()
	{
		active = false;
	}



	void CountingDown()
	{
		currentTime -= Time.deltaTime;
		
		// Once below zero TimesUp runs every frame until a new placement readies the timer again.
		if (currentTime < 0)
		{
			TimesUp();
		}
		else
		{
			UpdateTimer();
		}
	}



	void UpdateTimer()
	{
		tenthsSeconds.SetNumber(0);
		image.SetActive (true);

	}



	//Time's up!  Great job! Move the monster to the next tooth surface.
	void TimesUp()
	{
        if(!AppearEffect.isPlaying)
            AppearEffect.Play();
        eventController.MonsterReplace();

        soundcontroller.playKillSound();

	}



	void OnPauseGame(bool pause)
	{
		if (pause == true)
		{
			// Remembers whether the timer ran so unpausing restores that state instead of always
			// starting.
			prePauseActive = active;
			active = false;
		}
		else
		{
			active = prePauseActive;
		}
	}



	void OnLastMonsterGone ()
	{
		ReadyTimer();
        ClockOver.cooldown.fillAmount = 0;
    }

}
