using UnityEngine;

/// <summary>
/// Once touched by a trigger, flies toward a fixed point and is destroyed on arrival with a sound.
/// </summary>
public class CoinCollected : MonoBehaviour {

    public Vector3 target;
    public float speed;
    bool isMoving;
    public AudioSource GoldSound;

	// Use this for initialization
	void Start () {

        target = new Vector3(-10, 0, 30);
        GoldSound = GetComponentInChildren<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	    
        if (isMoving)
        {
            // Exact equality works because MoveTowards lands exactly on the target once the
            // remaining distance is within one step.
            if(transform.position == target)
            {
                // The sound is taken off the coin so that it plays to its end, and goes then.
                GoldSound.transform.parent = null;
                GoldSound.Play();
                Destroy(GoldSound.gameObject, GoldSound.clip.length);
                // Destroy takes effect after this frame, so the move below still runs once more.
                Destroy(gameObject);
            }

            float step = speed * Time.deltaTime;

            transform.position = Vector3.MoveTowards(transform.position, target, step);
        }
            
	}

    void OnTriggerEnter(Collider other)
    {
        isMoving = true;
    }
}
