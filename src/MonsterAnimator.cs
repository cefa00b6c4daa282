using UnityEngine;

// The monster's animation: Arriving plays the arrival state on the monster's Animator.
public class MonsterAnimator : MonoBehaviour
{
    private Animator anim;

    public void Arriving()
    {
        // MonsterScript calls this from its Start, which may run before this object's Start.
        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }
        if (anim != null)
        {
            anim.Play("Arriving");
        }
    }
}
