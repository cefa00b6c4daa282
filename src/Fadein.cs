using UnityEngine;

public class Fadein : MonoBehaviour {
		public UnityEngine.UI.Image logo;
		private Color tempcolor;
		// Use this for initialization
		void Start () {
				logo = GetComponent<UnityEngine.UI.Image>();
				tempcolor = logo.color;
		}
		
		// Update is called once per frame
		void Update () {
				// Alpha rises by 1/15 per second and stops once it reaches 0.5, which takes 7.5
				// seconds when starting from zero.
				if (tempcolor.a < 0.5f) {
						tempcolor.a += Time.deltaTime / 15f;
						logo.color = tempcolor;
				}
		}
}
