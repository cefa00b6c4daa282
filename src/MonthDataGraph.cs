/*
 * Works out the first and last day of the current calendar month and requests average point data
 * for that range for the current user. The request runs as a coroutine. On success the response
 * body is parsed by LitJson into RangeData and handed to GraphDemo to draw; on failure the error
 * is only logged. The task string given to requestHelper selects the callback, and only
 * "rangeSearch" is handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
/********************************************
 * Test script :Server Download
 * 
 * ******************************************/
public class MonthDataGraph : MonoBehaviour
{
	public MultipleGraphDemo GraphDemo;
	public string statsHost = "203.0.113.10:8888";
        
	void Start()
	{
		DateTime Current_Day = DateTime.Now;
		DateTime Start_Day = new DateTime(Current_Day.Year, Current_Day.Month, 1);
		// Adding one month to the 1st and stepping back one day lands on the month's last day, so
		// months of 28, 29, 30 or 31 days need no lookup.
		DateTime End_Day = Start_Day.AddMonths(1).AddDays(-1);
		searchRangeData(Start_Day, End_Day);
		//抓range 資料
	}
 

	/******************
	 * 用方法 server
	 * 
	 * */
	public void searchRangeData(DateTime start , DateTime end){
		string startStr = start.ToString("yyyy-MM-dd");
		string endStr = end.ToString ("yyyy-MM-dd");
		Debug.Log ("range "+startStr +" "+ endStr);
		string requestURL = statsHost + "/App/point/selectDateRangeAvgPoint.do?startDate=" + startStr + 
			"&endDate=" + endStr + 
			"&t_grusher_id=" + UserInfoManager.GetInstance().Grush_ID;
		Debug.Log (requestURL);
		StartCoroutine (requestHelper ("rangeSearch", requestURL));

	}



	/********************
	 * 返回結果
	 * */

	IEnumerator requestHelper(string task, string request){
		WWW mywww = new WWW("http://" + request);

		yield return mywww;
		// A non-null error means the request failed, so nothing is parsed or drawn.
		if (mywww.error != null) {
			Debug.Log (mywww.url + ":" + mywww.error);
		} else {
			Debug.Log (mywww.text);
			if (task.Equals ("rangeSearch")) {
				RangeCallBack(mywww.text);
			} 
		}
	}

	public void RangeCallBack(string msg){
		// LitJson fills RangeData by field name, so the JSON keys must be Date, Morning, Evening
		// and All.
		RangeData targetJson = JsonMapper.ToObject<RangeData> (msg);
		GraphDemo.ReanderMonthGraph (targetJson);
	}
}



public class RangeData{
	public List<string> Date;
	public List<double> Morning;
	public List<double> Evening;
	public List<double> All;
}




public class AvgTime{
	public string RangeAvgTime;
}

public class AvgSurface{
	public List<double> inside;
	public List<double> up;
	public List<double> outside;
}
