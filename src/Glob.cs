/*
 * Declares only public static fields, so any script can read or write them without an instance.
 */
using UnityEngine;
public class Glob : MonoBehaviour
{
    public static string loadScenename;
    public static string cutentCountname;
	public static string CountCode;
    public static int loginTimes; 
    public static bool isRegistered;
    public static string currentAccount;
    public static string currentPassword;


}
