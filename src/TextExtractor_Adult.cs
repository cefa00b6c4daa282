using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Ideafixxxer.CsvParser;

/********************************************
 * @brief 找到整個tree並依系統語系取得.csv檔內的字串，對應去更新UI內的字串
 * ******************************************/
public class TextExtractor_Adult : MonoBehaviour {
    public TextAsset textFile;//csv file
    public Dictionary<string, string> strs;//[text in form,csv距離該語系對應的字串]
    public List<Text> tList;//text form in the tree
    public List<string> strList;//text form in the tree
    private string[][] strArray;//csv rows,columns
    public Transform trm;

	void Start () {

        tList = new List<Text>();        
        FindFromDatas(trm);
        SetStrListFromTextList();
        if (ReadFileAndParse())
        {
            MakeDictionary();
            ApplyTextIntoTextUI();
            Debug.Log("Read Successfully");
        }
        else
        {
            Debug.Log("Read Failure");
        }
    }

    /// <summary>
    /// get translate from tList
    /// </summary>
    private void SetStrListFromTextList()
    {
        strList = new List<string>();
        foreach (Text text in tList)
        {
            if (!text.text.Equals(""))
            {
                strList.Add(text.text.Trim());
            }

        }
    }

	/// <summary>
	/// Make dictionary from csv file.
    /// 1.依Application.systemLanguage做Devices預設語系對應csv檔的語系
    /// 1-1.不同語系用不同的col存放
    /// 2.依csv檔的第1欄做為key，第3行之後存放成Value
	/// </summary>
	private bool MakeDictionary()
	{
        //initial
        strs = new Dictionary<string, string>();
        //找到col個數
        for (int i =0; i < strArray[1].Length; i++)
        {
            //get person's current language          
            if (strArray[1][i].ToUpper().Equals(Application.systemLanguage.ToString().ToUpper()))
            {
                //save person's current language from row 2 ->
                for (int j= 2;j<strArray.Length;j++)
                {
                    if (!strs.ContainsKey(strArray[j][0].Trim().ToUpper()))
                    {
                        strs.Add(strArray[j][0].Trim().ToUpper(), strArray[j][i].Trim());
                    }
                    
                }
                return true;
            }       
        }
        return false;
	}


	/// <summary>
	/// Applies the text to string with same name.
	/// </summary>
	private bool ApplyTextIntoTextUI() 
	{
        for (int i = 0; i < tList.Count; i++)
        {
            if (strs.ContainsKey(tList[i].text.Trim().ToUpper()))
            {
                tList[i].text = strs[tList[i].text.Trim().ToUpper()];
            }
        }
        return true;
	}

    /******************************************
     * find all text attach on components
     * 
     * @param   recur —    Transform.
     * @return  List Text.TextList為全域變數
     * 
     * ******************************************/
     public void FindFromDatas (Transform recur) {

        Text n;
        GameObject current;

        for (int i = 0; i < recur.transform.childCount; i++) {
            current = recur.transform.GetChild (i).gameObject;
            n = current.GetComponent<Text>();
            if (n != null)
            {
                tList.Add(n);
            }

			if (recur.transform.GetChild (i).childCount > 0)
            {
				FindFromDatas (recur.transform.GetChild (i).transform);
            }
        }
	}

    /*************************************************
     * Use Parser tool of CsvClass to catch .csv file and
     * save as string[][]
     * 
     * @param   none
     * @return  none
     * 
     * ***********************************************/
     public bool ReadFileAndParse()
	{
        string str = textFile.ToString();
		CsvParser csvParser = new CsvParser();
        
        // strArray will save datas from csv file.
        strArray = csvParser.Parse(str);
        if (strArray.Length > 0)
        {
			return true;
        }
        return false;
	}

	private string getPath(string fileName){
		return Application.persistentDataPath + fileName + ".csv";
	}
}
