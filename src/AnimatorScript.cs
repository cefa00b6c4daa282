using UnityEngine;
using GUIAnimator;

public class AnimatorScript : MonoBehaviour {
    private Animator anim;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// anim is cached in Start, so calling this earlier finds it null.
    /// </summary>
    public void PlayAnimation(string animation)
    {
        anim.Play(animation);
    }
}
