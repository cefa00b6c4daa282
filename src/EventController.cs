/*
 * Acts as a central publish-subscribe hub. It declares static events for monster placement, hits,
 * attacks, death, replacement, the last monster leaving, pausing, game start and window
 * visibility. A matching public method raises each event with its arguments. Because the events
 * are static, listeners subscribe on the class itself, while callers need an instance of this
 * component to fire them.
 */
using UnityEngine;
using FenraRix;

public class EventController : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Passes listeners the tooth surface chosen for the new monster placement.
    /// </summary>
    public delegate void NewMonsterPlacementAction (ToothSurfaceScript newsurface);
    public static event NewMonsterPlacementAction OnNewMonsterPlacement;

	public delegate void MonsterHitAction();
	public static event MonsterHitAction OnMonsterHit;

	/// <summary>
	/// Listeners receive a health value as a float.
	/// </summary>
	public delegate void MonsterAttackedAction (float health);
	public static event MonsterAttackedAction OnMonsterAttacked;

    public delegate void MonsterDeathAction ();
    public static event MonsterDeathAction OnMonsterDeath;

    public delegate void MonsterReplaceAction ();
    public static event MonsterReplaceAction OnMonsterReplace;

    public delegate void PauseGameAction (bool pause);
    public static event PauseGameAction OnPauseGame;

    public delegate void StartGameAction (GrusherData theGrusher);
    public static event StartGameAction OnStartGame;

    public delegate void MakeWindowVisibleAction (string windowID);
    public static event MakeWindowVisibleAction OnMakeWindowVisible;

    public delegate void LastMonsterGoneAction ();
    public static event LastMonsterGoneAction OnLastMonsterGone;


    public void NewMonsterPlacement (ToothSurfaceScript newSurface) {
        // An event with no subscribers is null, and invoking it would throw a
        // NullReferenceException; every raiser below makes the same check, so firing an event
        // nobody listens to does nothing.
        if (OnNewMonsterPlacement != null) {
            OnNewMonsterPlacement (newSurface);
        }
    }

    public void MonsterDeath () {
        if (OnMonsterDeath != null) {
            OnMonsterDeath ();
        }
    }

    public void MonsterReplace () {
        if (OnMonsterReplace != null) {
            OnMonsterReplace ();
        }
    }

    public void MonsterHit () {
        if (OnMonsterHit != null) {
            OnMonsterHit ();
        }
    }

    public void MonsterAttacked (float health) {
        if (OnMonsterAttacked != null) {
            OnMonsterAttacked (health);
        }
    }

    public void PauseGame (bool pause) {
        if(OnPauseGame != null) {
            OnPauseGame(pause);
        }
    }

    public void StartGame (GrusherData theGrusher) {
        if (OnStartGame != null) {
            OnStartGame (theGrusher);
        }
    }

    public void MakeWindowVisible (string windowID) {
        if (OnMakeWindowVisible != null) {
            OnMakeWindowVisible (windowID);
        }
    }

    public void LastMonsterGone () {
        if (OnLastMonsterGone != null) {
            OnLastMonsterGone ();
        }
    }
}
