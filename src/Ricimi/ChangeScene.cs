/*
 * Switches panels and scenes for the app's menus. Nearly every public method turns fixed entries
 * of the rects array on or off, so each index must keep pointing at the same panel in the
 * inspector. A few methods read or reset UI values through fixed child indices. Others load
 * scenes, either directly or by storing a target in Glob.loadScenename and loading the Loading
 * scene. The first instance to wake becomes the one GetInstance returns, and index 0 is switched
 * on together with many overlay panels (3, 7, 12, 13, 14) and off when they close.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
using System.IO;

namespace Ricimi
{
	public class ChangeScene : MonoBehaviour
	{
        public string sceneName = "teethOverviewScene";
		private string SetName = "SettingGame";
        private string homeName = "startUpScene";
        private string teethOverviewName = "LastGrushSessionView";
		private string histroy = "chartgraph";
		private string mm = "MM";
		private string game2d = "Game2d";
		/// <summary>
		/// Static, so every instance shares it; StartGame1 and EnterYachengbao both load this name.
		/// </summary>
		public static string gameName = "adultToothScene";
		private string touch ="touch_toothyCastleMainScene";
		private string member = "addNewMember";
		private string login = "log&Regis";
		private string gamescene = "GameScene";
		private string mainScene = "main";

		public Color backgroundColor = new Color(0.039215688f, 0.039215688f, 0.039215688f, 0.6f);

		public Rotate _rotate;
		public Visibility loading;
		public GameObject[] rects;
		public GameObject calenderscene;

		private Canvas m_canvas;
		private GameObject m_background;

		/// <summary>
		/// Set by the first instance's Awake and never cleared; a later instance only takes over
		/// once Unity's overloaded null check reports the stored one destroyed.
		/// </summary>
		private static ChangeScene _ChangeScene;

		void Awake()
		{
			if (_ChangeScene == null) {
				_ChangeScene = this;
			}
		}
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		public void ScrollToTop(){
			// GameObject.Find matches only active objects by name, so this needs an active object
			// called ParentalCenterScene with a ScrollRect below it, or the next line throws
			// NullReferenceException.
			ScrollRect scroll = GameObject.Find ("ParentalCenterScene").GetComponentInChildren<ScrollRect>();
			Debug.Log (scroll.name);
			// 1 is the top in vertical normalized position, 0 the bottom.
			scroll.verticalNormalizedPosition = 1f;
		}

		public void CloseProfile(){
			Debug.Log ("pressed");
			rects [12].SetActive (false);
			// Reads the level text through child 24, then 1, then 0 of the profile panel. GetChild
			// still works on the now inactive panel, but reordering that hierarchy changes which
			// Text is read.
			string level = rects [12].transform.GetChild (24).GetChild (1).GetChild(0).GetComponent <Text> ().text;

			UIManager.GetInstance ().SetDefaultLevel (level);
		}

		public void CloseSelf(int index){
			rects [index].SetActive (false);
		}

		public void openSelf(int index){
			rects [index].SetActive (true);
		}

		public void ChangeToChooseAvatar(){
			rects [24].SetActive (true);
		}
		public void BacktoProfile(){
			rects [24].SetActive (false);
		}

		public void ChangeToGrusherList(){
			rects [0].SetActive (true);
			rects [9].SetActive (true);
		}

		public void ChangeToParentalCenter(){
			// A userStatus of 0 opens panels 0 and 3; any other value opens panel 2 and calls
			// LogIn. Panel 9 is hidden either way.
			if (UserInfoManager.GetInstance().userStatus == 0) {
				rects [9].SetActive (false);
				rects [0].SetActive (true);
				rects [3].SetActive (true);
			}
			else {
				rects [9].SetActive (false);
				rects [2].SetActive (true);
				LoginTest.GetInstance().LogIn();
			}
		}

		public void BackToMainScene1(){
			rects [5].SetActive (false);
			rects [0].SetActive (false);
			rects [4].SetActive (false);
			rects [25].SetActive (false);
			rects [1].SetActive (true);
        }

		public void BackToMainScene(){
			rects [2].SetActive (false);
			rects [1].SetActive (true);
			rects [9].SetActive (true);
        }

		public void ChangeToFeedback(){
			rects [0].SetActive(true);
			rects [13].SetActive(true);
		}
		public void ChangToFind1(){
			rects [27].SetActive (true);
		}
		public void ChangeToFind2(){
			rects [28].SetActive (true);
		}
		public void FromFindtoMain(){
			rects [27].SetActive (false);
			rects [28].SetActive (false);
			rects[1].SetActive(true);
			rects[0].SetActive(false);
		}

		public void ChangeToDeviceInfo(){
			rects [0].SetActive(true);
			rects [14].SetActive(true);
		}
		public void ChangeToAddGrusher(){
			rects [0].SetActive (true);
			rects [7].SetActive (true);
		}

		public void ChangeToCalendar(){
			Debug.Log ("great!!!");
			calenderscene.SetActive (true);
		}

		public void DeleteGrusher(){
			rects [0].SetActive (true);
			rects [11].SetActive (true);
		}

		public void ChangeToProfile(){
			rects [0].SetActive(true);
			rects [12].SetActive(true);
		}

		public void CloseLogin(){
			rects [0].SetActive (false);
			rects [3].SetActive (false);
			rects [9].SetActive (true);
		}

		/// <summary>
		/// Sign-up panels 4 and 5 step back and forth with login panel 3: this method swaps 3 for
		/// 4, and CloseSignup1 swaps them back.
		/// </summary>
		public void ChangeToSignUp1(){
			rects [3].SetActive(false);
			rects [4].SetActive(true);
		}

		public void ChangeToParentalCenter_login(){
			rects [0].SetActive(false);
			rects [1].SetActive(false);
			rects [3].SetActive(false);
			rects [2].SetActive(true);
		}

		public void ChangeToSkip(){
			rects[3].SetActive(false);
			rects[10].SetActive(true);
		}

		public void CloseSignup1(){
			rects [4].SetActive (false);
			rects [3].SetActive (true);
		}

		public void ChangeToSignUp2(){
			rects [5].SetActive(true);
		}

		public void CloseFind1(){
			rects [27].SetActive (false);
			rects [3].SetActive (true);
		}

		public void CloseFind2(){
			rects [28].SetActive (false);
		}

		public void CloseSignup2(){
			rects [5].SetActive(false);
			rects [4].SetActive(true);
		}

		public void ChangeToAddGrusher1(){

			rects [4].SetActive(false);
			rects [5].SetActive(false);
			rects [7].SetActive(true);
		}

		public void ChangeToAddGrusher1FromAvatar(){
			
			rects [4].SetActive(false);
			rects [5].SetActive(false);
			rects [8].SetActive(false);
			rects [7].SetActive(true);
		}

		public void ChangeToUserAgreement(){
			rects [5].SetActive(false);
			rects [6].SetActive(true);
		}
		public void BackToSignup2(){
			rects [6].SetActive(false);
			rects [5].SetActive(true);
		}

		public void ReturnToSignup2(){
			rects [7].SetActive(false);
			rects [5].SetActive(true);
		}

		public void ChangeToAddGrusher2(){
			rects [8].SetActive(true);
			rects [26].SetActive(true);
		}

		public void ChangeToChooseAge(){
			rects [8].SetActive(true);
			rects [26].SetActive(false);
		}

		public void BackToAddGrusher1(){
			rects [8].SetActive(false);
			rects [7].SetActive(true);
		}

		public void ChangeToMainScene(){
			rects [8].SetActive(false);
			rects [0].SetActive(false);	
			rects [1].SetActive(true);
		}

		public void ContinueAddGrusher(){
			rects [8].SetActive(false);
			rects [7].SetActive(true);
		}

		public void CloseGrusherList(){
			rects [9].SetActive(false);
			rects [0].SetActive(false);	
			rects [1].SetActive(true);
		}

		public void AddGrusher(){
			rects [9].SetActive(false);
			rects [7].SetActive(true);
		}

		public void StartGame1(){
			// The scene loads whatever the Bluetooth state is.
			Debug.Log("Game.mBlueToothOpened"+Game.mBlueToothOpened);
			SceneManager.LoadSceneAsync(gameName);
		}
		public void StartGame2(){
			Debug.Log("Game.mBlueToothOpened"+Game.mBlueToothOpened);
			// Loads Doodle directly, without the Bluetooth check or state setup that EnterDafeiji
			// does for the same scene.
			SceneManager.LoadSceneAsync("Doodle");
		}
		public void EnterDafeiji(){
			// The game starts when Bluetooth is open or a game has been played before; setting
			// GamePlayed to 1 below means later calls skip the Bluetooth check. Otherwise panel 29
			// is shown.
			bool _opened=Game.mBlueToothOpened;
			if (_opened || UserInfoManager.GetInstance().GamePlayed == 1) {
				SceneInfoSync.Instance.gameMode = GameMode.Dafeiji;
				SceneInfoSync.Instance.childState = ChildState.Gaming;
				UserInfoManager.GetInstance ().gameState = GameState.Gaming;
				UserInfoManager.GetInstance ().GamePlayed = 1;
				// The target scene name is stored before the Loading scene is loaded
				// synchronously.
				Glob.loadScenename = "Doodle";
				SceneManager.LoadScene ("Loading");
			} 
			else {
				rects [29].SetActive (true);
			}
			// Written whether or not the scene loads: 2 marks this game as the last one for the
			// current grusherId, while EnterYachengbao writes 1.
			PlayerPrefs.SetInt ("LastGame"+SceneInfoSync.Instance.grusherId,2);
		}
		public void EnterYachengbao(){
			bool _opened=Game.mBlueToothOpened;
			if (_opened || UserInfoManager.GetInstance().GamePlayed == 1) {
				SceneInfoSync.Instance.gameMode=GameMode.Yachengbao;
				SceneInfoSync.Instance.childState = ChildState.Gaming;
				UserInfoManager.GetInstance ().gameState = GameState.Gaming;
				UserInfoManager.GetInstance ().GamePlayed = 1;
				Glob.loadScenename = gameName;
				SceneManager.LoadScene ("Loading");
			} 
			else {
				rects [29].SetActive (true);
			}
			PlayerPrefs.SetInt ("LastGame"+SceneInfoSync.Instance.grusherId,1);
		}

		public void CloseConfirm(){
			rects [10].SetActive (false);
			rects [3].SetActive (true);
		}

		public void ContinueRegister(){
			rects [10].SetActive (false);
			rects [4].SetActive (true);
		}

		public void StartGameWithGuest(){
			rects [10].SetActive (false);
			rects [9].SetActive (true);
		}



		public void BackToParentalCenterConfirm(){
			rects [11].SetActive(false);
			rects [0].SetActive(false);	
			rects [2].SetActive(true);
		}
		public void BackToParentalCenterFromDelAccount(){
			rects [25].SetActive (false);
			rects [0].SetActive (false);
			rects [2].SetActive (true);
		}
		public void BackToMainDelAccount(){
			rects [25].SetActive (false);
			rects [0].SetActive (false);
			rects [2].SetActive (false);
			rects [1].SetActive (true);
        }
		public void ReturnToParentalCenter(){
			rects[12].SetActive(false);
			rects[0].SetActive(false);	
			rects[2].SetActive(true);
		}
		public void MoveToParentalCenter(){
			rects [13].SetActive (false);
			rects [0].SetActive (false);	
			rects [2].SetActive (true);
		}
		public void GoToParentalCenter(){
			rects [14].SetActive (false);
			rects [0].SetActive (false);	
			rects [2].SetActive (true);
		}
		public void OpenParentalCenter(){
			// Clears the calendar data held by child 3 of panel 15 before hiding the panel.
			rects [15].transform.GetChild (3).GetComponent<CalendarController> ().ClearData ();
			rects [15].SetActive (false);
			rects [0].SetActive (false);	
			rects [2].SetActive (true);
		}
		public void OpenTracking(){
			// Panels 16 and 17 shown here are hidden again by backToDate, which also brings back
			// 15, 0 and 2.
			rects[16].SetActive (true);
			rects[17].SetActive (true);
			rects [15].SetActive (false);
			rects [0].SetActive (false);	
		}

		public void backToDate(){
			
			// Resets the selected day, the rotate flag and the two labels at children 6 and 7 of
			// panel 16 to "Time" before the panels swap back.
			calenderscene.transform.GetChild (3).GetComponent<CalendarController> ().selectedday = string.Empty;
			_rotate._datahas = false;
			rects [16].transform.GetChild (6).GetChild (0).GetComponent<Text> ().text = "Time";
			rects [16].transform.GetChild (7).GetChild (0).GetComponent<Text> ().text = "Time";
			rects [16].SetActive (false);
			rects [17].SetActive (false);
			rects [15].SetActive (true);

			rects [0].SetActive (true);	
			rects [2].SetActive (true);
		}

		public void Return(){
			// activeSelf reads panel 2's own flag and ignores its parents. With it on, panel 7 and
			// index 0 close; otherwise panel 7 gives way to panel 5.
			if (rects [2].activeSelf){
				rects [0].SetActive (false);
				rects [7].SetActive (false);
			} else {
				rects [7].SetActive (false);
				rects [5].SetActive (true);
			}
		}

		public void test1(){
			rects [3].SetActive (false);
			rects [4].SetActive (true);
		}
		public void test3(){
			rects [3].SetActive (false);
			rects [27].SetActive (true);
		}
		public void test2(){
			rects [5].SetActive (false);
			rects [3].SetActive (true);
		}

		public void ChangeToGameList(){
			rects [19].SetActive (true);
		}
		public void ChangeToMain(){
			rects [19].SetActive (false);
			rects [18].SetActive (true);
		}
		public void ChangeToShop(){
			rects [22].SetActive (true);
			rects [21].SetActive (true);
		}
		public void CloseShop(){
			rects [22].SetActive (false);
			rects [21].SetActive (false);
		}
		/// <summary>
		/// Panel 22 is shown with both the shop (21) and the rank (20) panels, and closing either
		/// one hides it.
		/// </summary>
		public void ChangeToRank(){
			rects [20].SetActive (true);
			rects [22].SetActive (true);
		}
		public void CloseRank(){
			rects [20].SetActive (false);
			rects [22].SetActive (false);
		}
		public void StartMain(){
			SceneManager.LoadSceneAsync (mainScene);
			// This log runs as soon as the load starts, not when the scene has finished loading.
			Debug.Log ("mainScene loaded");
		}



		/// <summary>
		/// Returns null until some instance has run Awake.
		/// </summary>
		public static ChangeScene GetInstance()
		{
			return _ChangeScene;
		}


		public void EndGame(){
			// Application.Quit has no effect in the Editor.
			Application.Quit ();
		}

		public bool IsFile(string path, string name)
		{
			// FileInfo.Exists is false for a directory of that name, so only a file counts.
			FileInfo fileInfo = new System.IO.FileInfo(path + "/" + name);
			if (!fileInfo.Exists)
			{
				//文件不存在
				return false;
			}
			return true;
		}

	}

}
