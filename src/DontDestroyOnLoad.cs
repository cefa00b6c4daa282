/*
 * Keeps the first instance of this component, plus the objects in its dtload list, alive across
 * scene loads, while later copies discard their own dtload objects. On destroy, when the LiveGrush
 * flag is set, it sends an eight-byte command built from the current time.
 */
using FenraRix;
using System;
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

	public static DontDestroyOnLoad instance = null;

    public System.Collections.Generic.List<GameObject> dtload;

    public LiveGrushScript LiveGrush;

    private void Start()
    {

    }

    private void Awake()
    {

        if (instance == null)
		{
            instance = this;
            DontDestroyOnLoad(gameObject);

            foreach (GameObject obj in dtload) 
            {
                DontDestroyOnLoad(obj);
            }
        }
		else 
        {
            // A later copy destroys only its dtload entries, leaving its own GameObject in place.
            foreach (GameObject obj in dtload)
            {
                Destroy(obj);
            }
        }
        
    }

    private void Update()
    {

    }

    private void OnDestroy()
    {
        // LiveGrush must be assigned, because its flag is read here without a null check.
        if (LiveGrush._charCommandsbool) 
        {
            TimeSpan t1 = DateTime.Now - new DateTime(1970, 1, 1);
            //返回byte数组   4字节表示时间数值
            byte[] timeByte = LiveGrush.UTCdata(t1);
            //把第五个字节为1的值给完整的命令值
            byte[] bytecommand = new byte[] { timeByte[0], timeByte[1], timeByte[2], timeByte[3], 1, 0x78, 0, 0 };
            LiveGrush.SendCommandBytes(bytecommand, () =>
            {
                Debug.Log("00关闭发送成功");
            });
        }
    }

}
