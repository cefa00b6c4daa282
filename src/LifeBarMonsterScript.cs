using UnityEngine;
using UnityEngine.UI;

// The current monster's life bar: one bar per monster type (MonsterObject.monsterTypeList order),
// only the current one shown, its fill following the health EventController.OnMonsterAttacked sends.
public class LifeBarMonsterScript : MonoBehaviour
{
    public Image[] lifeBars;
    private Image current;

    void OnEnable()
    {
        EventController.OnMonsterAttacked += OnMonsterAttacked;
    }

    void OnDisable()
    {
        EventController.OnMonsterAttacked -= OnMonsterAttacked;
    }

    public void ChangeMonster(int monsterType)
    {
        for (int i = 0; i < lifeBars.Length; i++)
        {
            lifeBars[i].gameObject.SetActive(i == monsterType);
        }
        current = monsterType >= 0 && monsterType < lifeBars.Length ? lifeBars[monsterType] : null;
        if (current != null)
        {
            current.fillAmount = 1;
        }
    }

    // health is the share of the kill time left, 1 down to 0 (below 0 on the killing frame).
    void OnMonsterAttacked(float health)
    {
        if (current != null)
        {
            current.fillAmount = Mathf.Clamp01(health);
        }
    }
}
