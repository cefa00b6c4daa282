using UnityEngine;

// Referenced by the monster games as an Inspector field only.
public class IncreaseWhenMonsterKill : MonoBehaviour
{
}
