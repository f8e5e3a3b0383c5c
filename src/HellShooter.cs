/// <summary>
/// One child shot of a GroupShooter and how many times it has fired.
/// </summary>
[System.Serializable]
public struct HellShooter
{
    public UbhBaseShot shot;
    public int shotCount;
}
