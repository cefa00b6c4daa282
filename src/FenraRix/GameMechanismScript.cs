 /*
  * Declares an empty component in the FenraRix namespace, with no members.
  */
 using UnityEngine;

namespace FenraRix{
	public class GameMechanismScript : MonoBehaviour {


	}
}
