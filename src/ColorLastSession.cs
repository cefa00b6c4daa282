/*
 * Shows the user's latest brushing session as colours on a tooth diagram and asks the backend for
 * this week's points to draw a bar chart. OnEnable records the instance and subscribes two
 * BackServer callbacks, and OnDisable removes them. callSelectWeekPoints posts both requests: the
 * week reply goes straight to GraphDemo, and the last-session reply rebuilds BrushRecord, computes
 * a score and paints the outside view. showFull picks one of three surface views, and each view
 * reads BrushRecord for every tooth image and colours it through DurationColor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine.UI;
using GrushDataManage;
using FenraRix;

/// <summary>
/// 刷牙记录
/// </summary>
public class ColorLastSession : MonoBehaviour {

		public Dropdown dropdown;
		[HideInInspector]
		public Dictionary<string, double> BrushRecord = new Dictionary<string, double>();
		private double scoretotal;
		/// <summary>
		/// Dropdown labels in index order; showFull compares that index with
		/// ToothSurfaceScript.Position. Start swaps these for Chinese labels before adding them.
		/// </summary>
		private List<string> _position = new List<string>() { "Outside", "Inside", "Bitting" };
		public MultipleGraphDemo GraphDemo;
		/// <summary>
		///  年
		/// </summary> 
		public Text year_text;
		/// <summary>
		/// Set in OnEnable, so getInstance returns the most recently enabled instance, or null if
		/// none has been enabled yet.
		/// </summary>
		private static ColorLastSession _instance;
		public Text CleanSocre_text;
		GregorianCalendar gc = new GregorianCalendar();

		/// <summary>
		/// 自端口获取的数据转化为字典
		/// </summary>
		private void OnEnable()
		{
				_instance = this;

				// Removing a freshly built delegate in OnDisable still works, because C# delegate
				// equality compares the target and the method.
				BackServer.GetInstance().OnSelectLastSessionData += new BackServer.BackMessageOnSelectLastData(GetLastSessionCallBack);
				BackServer.GetInstance().OnSelectPointWeek += new BackServer.BackMessageOnSelectPointWeek(GetWeekPointBack);
		}

		private void OnDisable()
		{
				BackServer.GetInstance().OnSelectLastSessionData -= new BackServer.BackMessageOnSelectLastData(GetLastSessionCallBack);
				BackServer.GetInstance().OnSelectPointWeek -= new BackServer.BackMessageOnSelectPointWeek(GetWeekPointBack);
		}
		
		void Start () {
				if (Application.systemLanguage.ToString() == "ChineseSimplified" || Application.systemLanguage.ToString() == "Chinese")
				{
						_position = new List<string>() { "外侧", "内侧", "咬合面" };
				}
				dropdown.AddOptions(_position);
      year_text.text = System.DateTime.Now.Year.ToString();

				GameDataManager.GetBrushDataLArray();
		}
		public static ColorLastSession getInstance() {
				return _instance;
		}
		public void callSelectWeekPoints(string id) {
				System.DateTime currentTime = System.DateTime.Now;
				string idTime = "t_grusher_id|" + id;
				// The week uses the FirstDay rule with Sunday as the first day, minus one. The
				// week that contains January 1 therefore gives 1 - 1 = 0.
				int weekNo = gc.GetWeekOfYear(currentTime, CalendarWeekRule.FirstDay, DayOfWeek.Sunday)-1;
				Debug.Log("current"+ currentTime+"week"+weekNo + idTime);
				// The payload is key|value pairs separated by commas, with the year taken from the
				// same moment as the week.
				string idYearWeek = "yearNo|" + currentTime.Year.ToString() + ",weekNo|" + weekNo + ",t_grusher_id|" + id;
				BackServer.GetInstance().PostTo_SelectInfo("selectWeekPoints", idYearWeek);
				BackServer.GetInstance().PostTo_SelectInfo("selectLastBrushSession", idTime);
		}
		private void Update() {
		}

		public void GetWeekPointBack(WeekPointList wl) {
				// A reply with no array leaves the chart as it was.
				if (wl.weeklyAvgArrays == null)
				{
						return;
				}
				int count = wl.weeklyAvgArrays.Count;
				Debug.Log("start to graph这周" + count);
				GraphDemo.RenderbarChart(wl);
		}

		public void GetLastSessionCallBack(BrushDataLast dm) {
				Debug.Log("回调成功!" + dm);
				// The dictionary is reset before the null check, so a reply without data leaves it
				// empty and does not repaint anything.
				BrushRecord = new Dictionary<string, double>();
				if (dm.BrushDataArray == null)
				{
						return;
				}
				int count = dm.BrushDataArray.Count;
				int goodCount = 0;
				int middleCount = 0;
				int badCount = 0;
				for (int i = 0; i < count; i++)
				{
						string toothId = dm.BrushDataArray[i].t_toooth_id;
						float duration = dm.BrushDataArray[i].t_brush_tooth_duration;
						// If a key repeats, only the first duration for it is kept and counted.
						if (BrushRecord.ContainsKey(toothId))
						{
								continue;
						}
						BrushRecord.Add(toothId, duration);
						// Duration buckets are: 2 or more is good, 1 up to 2 is middle, and above
						// 0 but under 1 is bad. Zero and negative values are not counted.
						if (duration >= 2f)
						{
								goodCount++;
						}
						else if (duration >= 1f && duration < 2f)
						{
								middleCount++;
						}
						else if (duration > 0f)
						{
								badCount++;
						}
				}
				// Integer division happens before the conversion to double. For example, 36 good
				// gives 3600 / 72 = 50, and 10 middle gives 1000 / 72 = 13, then 13 * 0.6 = 7.8.
				double goodScore = goodCount * 100 / 72;
				double middleScore = middleCount * 100 / 72 * 0.6;
				double badScore = badCount * 100 / 72 * 0.3;
				double score = goodScore + middleScore + badScore;
				if (score > 100d)
				{
						score = 100d;
				}
				// The label gets only the localized string; the computed score is used just to
				// decide whether to repaint.
				CleanSocre_text.text = GameDataManager.GetString("BrushdataScore");
				if (score != 0d)
				{
						showOut();
				}
		}

		public void showFull(int index) {
				// Any index that is not Outside or Inside, including an out-of-range one, falls
				// through to showBitting.
				if (index == (int)ToothSurfaceScript.Position.Outside)
				{
						showOut();
				}
				else if (index == (int)ToothSurfaceScript.Position.Inside)
				{
						showInside();
				}
				else
				{
						showBitting();
				}
		}

		public void showOut() {
				// Child 0 of Teeth holds the upper teeth and child 1 the lower. The text of each
				// child's name before '_' is the tooth number used in the key.
				Transform upper = transform.Find("Background").Find("Teeth").GetChild(0);
				int upperCount = upper.childCount;
				for (int i = 0; i < upperCount; i++)
				{
						string toothNo = upper.GetChild(i).name.Split('_')[0];
						// A missing key throws, and the catch keeps this default of 3, which
						// DurationColor paints green.
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_outside"];
						}
						catch (Exception)
						{
								Debug.Log("NotContainsKey!");
						}
						upper.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
				Transform lower = transform.Find("Background").Find("Teeth").GetChild(1);
				int lowerCount = lower.childCount;
				for (int i = 0; i < lowerCount; i++)
				{
						string toothNo = lower.GetChild(i).name.Split('_')[0];
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_outside"];
						}
						catch (Exception)
						{
						}
						lower.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
		}

		public void showInside() {
				Transform upper = transform.Find("Background").Find("Teeth").GetChild(0);
				int upperCount = upper.childCount;
				for (int i = 0; i < upperCount; i++)
				{
						string toothNo = upper.GetChild(i).name.Split('_')[0];
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_inside"];
						}
						catch (Exception)
						{
								Debug.Log("NotContainsKey!");
						}
						upper.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
				Transform lower = transform.Find("Background").Find("Teeth").GetChild(1);
				int lowerCount = lower.childCount;
				for (int i = 0; i < lowerCount; i++)
				{
						string toothNo = lower.GetChild(i).name.Split('_')[0];
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_inside"];
						}
						catch (Exception)
						{
								Debug.Log("NotContainsKey!");
						}
						lower.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
		}

		public void showBitting() {
				Transform upper = transform.Find("Background").Find("Teeth").GetChild(0);
				int upperCount = upper.childCount;
				for (int i = 0; i < upperCount; i++)
				{
						string toothNo = upper.GetChild(i).name.Split('_')[0];
						// Only these tooth numbers get a biting-surface colour. Every other tooth
						// is set to a pale, translucent colour and skipped.
						if (toothNo != "2" && toothNo != "15" && toothNo != "3" && toothNo != "4" && toothNo != "5" && toothNo != "12" && toothNo != "13" && toothNo != "14")
						{
								upper.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
								continue;
						}
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_up"];
						}
						catch (Exception)
						{
								Debug.Log("NotContainsKey!");
						}
						upper.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
				Transform lower = transform.Find("Background").Find("Teeth").GetChild(1);
				int lowerCount = lower.childCount;
				for (int i = 0; i < lowerCount; i++)
				{
						string toothNo = lower.GetChild(i).name.Split('_')[0];
						if (toothNo != "18" && toothNo != "31" && toothNo != "19" && toothNo != "20" && toothNo != "21" && toothNo != "28" && toothNo != "29" && toothNo != "30")
						{
								lower.GetChild(i).GetComponent<Image>().color = new Color32(255, 255, 244, 149);
								continue;
						}
						double duration = 3d;
						try
						{
								duration = BrushRecord[toothNo + "_up"];
						}
						catch (Exception)
						{
								Debug.Log("NotContainsKey!");
						}
						lower.GetChild(i).GetComponent<Image>().color = DurationColor(duration);
				}
		}

		/// <summary>
		/// 按刷牙时长取颜色
		/// </summary>
		private Color DurationColor(double duration) {
				// Same thresholds as the scoring: under 1 is red, 1 up to 2 is yellow-green, and
				// everything else is green, all with alpha 200. For example, 1.5 returns the
				// second colour.
				if (duration < 1d)
				{
						return new Color32(255, 0, 0, 200);
				}
				if (duration >= 1d && duration < 2d)
				{
						return new Color32(220, 255, 0, 200);
				}
				return new Color32(0, 255, 44, 200);
		}
}
