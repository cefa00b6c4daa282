/*
 * Sets a label's text and opens a shop page chosen by the system language; languages other than
 * Chinese, English and Japanese change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class dg : MonoBehaviour
{
	public Text thisText;

    void Start()
    {
    
    }

    void Update()
    {
    
    }

	public void _dg(){

		// English and Japanese open the same page.
		if ("ChineseSimplified" == Application.systemLanguage.ToString() 
			||Application.systemLanguage.ToString() == "Chinese") {
			thisText.text = "点击购买";
			Application.OpenURL ("https://shop.example/goods");
		} else if ("English" == Application.systemLanguage.ToString()) {
			thisText.text = "Buy Now";
			Application.OpenURL ("https://store.example/product");
		}else if("Japanese" == Application.systemLanguage.ToString())
		{
			thisText.text = "購入";
			Application.OpenURL ("https://store.example/product");
		}

	}
}
