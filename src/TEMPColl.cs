/*
 * Loads seven stored daily temperature values for the current Sunday-to-Saturday week and hands
 * them to a bar chart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GrushDataManage;

public class TEMPColl : MonoBehaviour
{
    private DateTime dt = DateTime.Now;

    public MultipleGraphDemo GraphDemo;
    private List<double> temps = new List<double>();
    // Start is called before the first frame update
    void Start()
    {
        ReadTemp();
    }

    public void ReadTemp()
    {
        temps = new List<double>();
        // DayOfWeek formatted as "d" is its number, with Sunday as 0, so a Wednesday (3) steps
        // back three days to Sunday.
        DateTime sunday = dt.AddDays(1 - Convert.ToInt32(dt.DayOfWeek.ToString("d")) - 1);
        for (int i = 0; i <= 6; i++)
        {
            float temp = GameDataManager.GetFloat(sunday.AddDays(i).ToString("yyyy-MM-dd"));
            temps.Add(temp);
        }
        GraphDemo.TempbarChart(temps);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
