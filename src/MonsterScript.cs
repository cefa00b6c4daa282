/*
 * A spawned monster that shows one randomly chosen look and plays its arrival animation on Start;
 * dieMonster leaves a splat-coin prefab at its position and destroys the object.
 */
using System.Collections.Generic;

using UnityEngine;


public class MonsterScript : MonoBehaviour
{

    public Visibility monsterType;
    public List<Visibility> monsterTypeList;

    public GameObject monsterSplatCoinPrefab;

    private MonsterAnimator monsterAnimator;

    void Start()
    {
        monsterAnimator = this.GetComponentInChildren<MonsterAnimator>();
        giveMonsterType();
    }

    private void giveMonsterType()
    {
        // With int arguments Random.Range excludes the upper bound, so any index can be picked; an
        // empty list makes the lookup fail.
        monsterType = monsterTypeList[Random.Range(0, monsterTypeList.Count)];
        monsterType.MakeVisible();
        monsterAnimator.Arriving();
    }

    public void giveNewPosition(Vector3 newPosition)
    {
        this.transform.position = newPosition;
    }

    public void dieMonster()
    {
        ExplodeAndCoin();

        Destroy(gameObject);
    }

    void ExplodeAndCoin()
    {
        Instantiate(monsterSplatCoinPrefab, this.transform.position, Quaternion.identity);
    }
}
