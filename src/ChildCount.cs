/*
 * After half a second, this coroutine stacks the first curChildCount children of two fixed UI
 * containers vertically, using the first child's height, and renames them child1, child2 and
 * onward. Update separately logs this object's name once its child count reaches childCount.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChildCount : MonoBehaviour {

    public int childCount;
    public int curChildCount;
    /// <summary>
    /// Cleared after the first log so the message appears only once.
    /// </summary>
    bool checking = true;
   
    void Update()
    {
        if (checking)
        {
            var count = transform.childCount;
            if (count >= childCount)
            {
                Debug.Log(transform.name);
                checking = false;
            }
        }
        
    }

    /// <summary>
    /// Both loops use curChildCount, so it must not exceed either container's child count, or
    /// GetChild throws.
    /// </summary>
    public IEnumerator DestroyContuine()
    {
        yield return new WaitForSeconds(0.5f);
        var bgmainchild = UIManager.GetInstance().rects[0].transform.GetChild(13).GetChild(1).GetChild(0);
        var mainchildcount = curChildCount;
        Debug.Log(mainchildcount);

        if (mainchildcount <= 0)
        {
            yield break;
        }
        
        var heightmain = bgmainchild.GetChild(0).GetComponent<RectTransform>().rect.height;

        for (int i = 0; i <mainchildcount; i++)
        {
            // Each row sits one height below the previous; with height 40, index 2 lands at y =
            // -80.
            float h = -i * heightmain;

            try
            {
                    bgmainchild.transform.GetChild(i).localPosition = new Vector3(0, h, 0);
                    bgmainchild.transform.GetChild(i).name = "child" + (i + 1);
            }
            catch
            {
                throw;
            }

        }


        var bgcenterchild = UIManager.GetInstance().rects[1].transform.parent.GetChild(23).GetChild(0);

        var centerchildcount = curChildCount;
        
        // A zero count ends the coroutine before the center container is touched.
        if (centerchildcount <= 0) {
            yield break;
        }
        Debug.Log(centerchildcount);
        var heightcenter = bgcenterchild.GetChild(0).GetComponent<RectTransform>().rect.height;

        Debug.Log(heightcenter);
       

        for (int i = 0; i < centerchildcount; i++)
        {

            float h = -i * heightcenter;
            
            try
            {
                    bgcenterchild.transform.GetChild(i).localPosition = new Vector3(0,h,0);
                    bgcenterchild.transform.GetChild(i).name = "child" + (i + 1);
            }
            catch
            {
                throw;
            }
        }

    }

}
