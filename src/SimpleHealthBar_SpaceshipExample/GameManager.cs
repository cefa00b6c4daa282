/*
 * Runs a small arcade loop as a scene-wide singleton. It spawns asteroids and health pickups on
 * timed coroutines just outside the camera view, spawns debris and explosions when other code
 * asks, keeps the score, and fades in a game-over screen. Start launches both spawn coroutines,
 * which loop while spawning is true. ShowDeathScreen clears that flag and starts the fade, and
 * from then on hasLost stops ModifyScore from changing the score. Other scripts reach all of this
 * through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleHealthBar_SpaceshipExample {
	public class GameManager : MonoBehaviour {
		private static GameManager instance;
		public static GameManager Instance {
			get {
				return instance;
			}
		}
		[Header("Prefabs")]
		public GameObject astroidPrefab;
		public GameObject debrisPrefab;
		public GameObject explosionPrefab;
		public GameObject healthPickupPrefab;

		[Header("Score")]
		public Text scoreText;
		public Text finalScoreText;
		int score = 0;

		[Header("Game Over")]
		public Image gameOverScreen;
		public Text gameOverText;
		bool hasLost = false;

		bool spawning = true;
		[Header("Spawning")]
		public float spawnTimeMin = 5.0f;
		public float spawnTimeMax = 10.0f;
		public int startingAsteroids = 2;

		public float healthSpawnTimeMin = 15.0f;
		public float healthSpawnTimeMax = 20.0f;

		// Scores
		public int asteroidPoints = 50;
		public int debrisPoints = 10;

		// Health
		public int asteroidHealth = 100;
		public int debrisHealth = 20;

        /// <summary>
        /// The newest manager always wins: an older active instance has its whole GameObject
        /// destroyed before this one is stored.
        /// </summary>
        private void Awake() {
            // Singletons
            if (instance != null) {
                if (instance.gameObject.activeInHierarchy) {
                    Debug.LogWarning("There are multiple instances of the Game Manager script. Removing the old manager from the scene.");
                    Destroy(instance.gameObject);
                }
                instance = null;
            }
            instance = this.GetComponent<GameManager>();
        }
        
        void Start() {
			StartCoroutine("SpawnTimer");
			StartCoroutine("SpawnHealthTimer");
			UpdateScoreText();
		}


        /// <summary>
        /// Because the wait comes before the spawn, clearing spawning mid-wait still lets one last
        /// pickup appear before the loop exits.
        /// </summary>
        IEnumerator SpawnHealthTimer() {
			while (spawning) {
                yield return new WaitForSeconds(Random.Range(healthSpawnTimeMin, healthSpawnTimeMax));
                SpawnHealthPickup();
            }
		}

		/// <summary>
		/// Picks the edge by which axis of a random point in the unit circle is larger. For
		/// example, (0.6, -0.3) with orthographic size 10 and aspect 1.6 gives x = +20.8 (30% past
		/// the right edge) and z = -3.6. The launch velocity -pos.normalized * 1000 then points
		/// back toward the origin.
		/// </summary>
		void SpawnHealthPickup() {
        
            Vector2 randomPos = Random.insideUnitCircle;
            Vector3 pos = Vector3.zero;

            // Spawn the the obstacle
            if (Mathf.Abs(randomPos.x) > Mathf.Abs(randomPos.y)) {
                pos = new Vector3(Mathf.Sign(randomPos.x) * Camera.main.orthographicSize * Camera.main.aspect * 1.3f, 0f, randomPos.y * Camera.main.orthographicSize * 1.2f);
            }
            else {
                pos = new Vector3(randomPos.x * Camera.main.orthographicSize * Camera.main.aspect * 1.3f, 0f, Mathf.Sign(randomPos.y) * Camera.main.orthographicSize * 1.2f);

            }

            GameObject pickup = Instantiate(healthPickupPrefab, pos, Quaternion.Euler(90, 0, 0));
            pickup.GetComponent<HealthPickupController>().Setup(-pos.normalized * 1000f);
        }
		/// <summary>
		/// After a half-second delay, startingAsteroids appear at once, then one more after each
		/// random interval between spawnTimeMin and spawnTimeMax.
		/// </summary>
		IEnumerator SpawnTimer() {
			yield return new WaitForSeconds(0.5f);

			for (int i = 0; i < startingAsteroids; i++) {
				SpawnAsteroid();
			}

			while (spawning) {
                yield return new WaitForSeconds(Random.Range(spawnTimeMin, spawnTimeMax));
				SpawnAsteroid();
			}

		}

		/// <summary>
		/// Uses the same edge placement as SpawnHealthPickup, plus a random rotation and spin.
		/// Health and maxHealth are both set to asteroidHealth, so each asteroid starts full.
		/// </summary>
		void SpawnAsteroid() {
			// Set the spawn position
			Vector2 randomPos = Random.insideUnitCircle;
			Vector3 pos = Vector3.zero;

			// Spawn the the obstacle
			if (Mathf.Abs(randomPos.x) > Mathf.Abs(randomPos.y)) {
                pos = new Vector3(Mathf.Sign(randomPos.x) * Camera.main.orthographicSize * Camera.main.aspect * 1.3f, 0f, randomPos.y * Camera.main.orthographicSize * 1.2f);
			} else {
				pos = new Vector3(randomPos.x * Camera.main.orthographicSize * Camera.main.aspect * 1.3f, 0f, Mathf.Sign(randomPos.y) * Camera.main.orthographicSize * 1.2f);
                
			}

            GameObject asteroid = Instantiate(astroidPrefab, pos, Quaternion.Euler(Random.value * 360, Random.value * 360, Random.value * 360));
			asteroid.GetComponent<AsteroidController>().Setup(-pos.normalized * 1000f, Random.insideUnitSphere * Random.Range(500f, 1500f));
            asteroid.GetComponent<AsteroidController>().health = asteroidHealth;
            asteroid.GetComponent<AsteroidController>().maxHealth = asteroidHealth;
		}

        public void SpawnDebris(Vector3 pos) {
            // Random.Range with ints excludes the upper bound, so this yields 3 to 5 pieces.
            int debrisCount = Random.Range(3, 6);
            for (int i = 0; i < debrisCount; i++) {
                // Spreads pieces evenly around the y axis: with 4 pieces the angles are 0, 90, 180
                // and 270 degrees, each vector 1500 long.
                Vector3 dir = Quaternion.Euler(0f, i * 360f / debrisCount, 0f) * Vector3.forward * 300f * 5f;

                // Each piece starts up to 5 units out along its direction and moves at half that
                // vector (750).
                GameObject debris = Instantiate(debrisPrefab, pos + dir.normalized * Random.Range(0f, 5f), Quaternion.Euler(0, Random.value * 180, 0));
                debris.transform.localScale = new Vector3(Random.Range(.25f, .5f), Random.Range(.25f, .5f), Random.Range(.25f, .5f));
                debris.GetComponent<AsteroidController>().Setup(dir / 2f, Random.insideUnitSphere * Random.Range(500f, 1500f));
                debris.GetComponent<AsteroidController>().health = debrisHealth;
                debris.GetComponent<AsteroidController>().maxHealth = debrisHealth;
            }
        }

        public void SpawnExplosion(Vector3 pos) {
            GameObject explosion = Instantiate(explosionPrefab, pos, Quaternion.identity);
            // The explosion object removes itself one second after spawning.
            Destroy(explosion, 1f);

        }

		public void ShowDeathScreen() {

            // Fade in the death image and text
            if (!hasLost) {
                hasLost = true;
            }
            gameOverScreen.gameObject.SetActive(true);
            // Clearing spawning ends both spawn loops after their current wait.
            StartCoroutine("FadeDeathScreen");
            spawning = false;
		}

		IEnumerator FadeDeathScreen() {
            // Wait just to make sure the player has become aware they were hit
			yield return new WaitForSeconds(0.5f);

            // Final Score text
			finalScoreText.text = "Final Score\n" + score;

            // Set the colors
			Color imageColor = gameOverScreen.color;
            Color textColor = gameOverText.color;
            Color finalScoreTextColor = finalScoreText.color;

            // Get the colors that the score and game over text fade in to
            for (float t = 0f; t < 1f; t += Time.deltaTime * 3) {
                imageColor.a = Mathf.Lerp(0f, .75f, t);
                textColor.a = Mathf.Lerp(0, 1, t);
                finalScoreTextColor.a = Mathf.Lerp(0, 1, t);

                // Actually change the alpha
                gameOverScreen.color = imageColor;
                gameOverText.color = textColor;
                finalScoreText.color = finalScoreTextColor;

                // Wait for one frame
                yield return null;
            }

            // Make sure the colors are correct
            imageColor.a = 0.75f;
			textColor.a = 1f;
            finalScoreTextColor.a = 1f;
			gameOverScreen.color = imageColor;
            gameOverText.color = textColor;
            finalScoreText.color = finalScoreTextColor;

        }
        /// <summary>
        /// Any type other than "Asteroid" or "Debris", including the default empty string, scores 5
        /// points.
        /// </summary>
        public void ModifyScore(string scoreType = "") {
            if (hasLost) {
                return;
            }

            int scoreAmount = 5;

            if (scoreType == "Asteroid") {
                scoreAmount = asteroidPoints;
            } else if (scoreType == "Debris") {
                scoreAmount = debrisPoints;
            }
            // Shot debris, wow
            // Points for killing a big astroid, awesome

            score += scoreAmount;

            // Update the score
            UpdateScoreText();

        }

        private void UpdateScoreText() {
            scoreText.text = score.ToString();
        }



    }
}
