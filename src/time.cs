using UnityEngine;
using UnityEngine.UI;
using FenraRix;

// The round clock of the monster game: cooldown shows the share of the round left, from
// MonsterObject's countdown (TotalTime from GobrushButton.brushtime down to 0).
public class time : MonoBehaviour
{
    public Image cooldown;
    public MonsterObject monster;
    public bool half;

    void OnEnable()
    {
        half = false;
    }

    void Start()
    {
        if (monster == null)
        {
            monster = FindObjectOfType<MonsterObject>();
        }
    }

    void Update()
    {
        // Only while the round runs. After the last monster CountDown empties the clock.
        if (monster != null && monster.started && monster.TotalTime2 > 0)
        {
            cooldown.fillAmount = Mathf.Clamp01(monster.TotalTime / monster.TotalTime2);
        }
    }

    // The monsters reached the second half (the 13th surface, where the brush switches jaw).
    public void GameHalf()
    {
        half = true;
    }
}
