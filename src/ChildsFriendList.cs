/// <summary>
/// A child's game friends (SceneInfoSync.childFriendsList); nothing fills it yet.
/// </summary>
[System.Serializable]
public class ChildsFriendList
{
}
