/// <summary>
/// The games; the names go over the wire in Client's PK messages.
/// </summary>
public enum GameMode
{
    Course,
    Shuabaibai,
    Xiaoyaxian,
    Xunshoushi,
    Xiaolieren,
    Yinyuejia,
    Dafeiji,
    Yachengbao
}
