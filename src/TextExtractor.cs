/*
 * Localizes the UI Text components under the "Root" object from a CSV asset. Start gathers every
 * Text descendant, parses the CSV, builds a key-to-translation dictionary, and swaps matching
 * texts. Row 1 holds language names, and from row 2 on, column 0 holds the key. Order matters:
 * tList must exist before FindFromDatas, strArray before MakeDictionary, and strs before
 * ApplyTextIntoTextUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Ideafixxxer.CsvParser;

public class TextExtractor : MonoBehaviour {
    public TextAsset textFile;
    public Dictionary<string, string> strs;
    public List<Text> tList;
    public List<string> strList;
    string[][] strArray;


    void Start () {
        tList = new List<Text>();
        Transform canvas = GameObject.Find("Root").transform;

        FindFromDatas(canvas);      
        SetStrListFromTextList();
        if (ReadFileAndParse()) {
            MakeDictionary();
            ApplyTextIntoTextUI();
            UnityEngine.Debug.Log("Read Successfully");
        }
        else {
            UnityEngine.Debug.Log("Read Failure");
        }
    }

    /// <summary>
    /// Collects the trimmed text of every non-empty gathered Text.
    /// </summary>
    private void SetStrListFromTextList() {
        strList = new List<string>();
 
        foreach (Text item in tList) {
            // Trim space for each string
            if (!item.text.Equals(string.Empty)) {
                strList.Add(item.text.Trim());
            }
        }
    }

	/// <summary>
	/// Uses the column whose row-1 header matches the system language name, ignoring case. Keys are
	/// trimmed and upper-cased, and when a key repeats, the first row wins. If no column matches,
	/// strs stays empty and no text changes.
	/// </summary>
	bool MakeDictionary () {
        strs = new Dictionary<string, string>();
        int i = 0;
        int j =0;
        for (i = 0; i < strArray[1].Length; i++) {
           
            if (String.Equals( (strArray[1][i].ToUpper()), Application.systemLanguage.ToString().ToUpper())) {
                for (j = 2; j < strArray.Length; j++) {
                    if (!strs.ContainsKey(strArray[j][0].Trim().ToUpper())) {
                        strs.Add(strArray[j][0].Trim().ToUpper(), strArray[j][i].Trim());
                    }
                }
                return true;
            }
        }
        return false; // if code reaches here, it means language csv is not exsit

        
    }
    bool ApplyTextIntoTextUI() {
        // key value로 제대로 해야하므로 한바퀴 돌아서 text를 triM().ToUpper 해준 결과가 일치하는 것을 취하여 TrIm().ToUpper해준 결과를 
        //text에 넣는다.

        for (int i = 0; i < tList.Count; i++) {
            // A label matches when its trimmed, upper-cased text equals a key. For example, "
            // start " matches the key "START".
            if (strs.ContainsKey(tList[i].text.Trim().ToUpper())) {
                tList[i].text = strs[tList[i].text.Trim().ToUpper()];
            }
        }
        return true;
        
    }
    /// <summary>
    /// Walks the hierarchy depth-first and adds a TextComponentReplacer to each Text it finds.
    /// </summary>
    public void FindFromDatas(Transform recur) {

        for (int i = 0; i < recur.transform.childCount; i++) {
            GameObject child = recur.transform.GetChild(i).gameObject;
            Text tc = child.GetComponent<Text>();
            if (tc != null) {
                tc.gameObject.AddComponent<TextComponentReplacer>();
                tList.Add(tc);
            }
            if (recur.transform.GetChild(i).childCount > 0) {
                FindFromDatas(recur.transform.GetChild(i).transform);
            }
        }
    }

    public bool ReadFileAndParse() {
        string src = textFile.ToString();
        CsvParser parser = new CsvParser();
        strArray = parser.Parse(src);
        if (strArray.Length > 0) {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Concatenates the persistent data path, fileName and ".csv" with no separator inserted.
    /// </summary>
    string getPath(string fileName) {
        return Application.persistentDataPath + fileName + ".csv";
    }

   
}
