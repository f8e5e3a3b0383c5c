using UnityEngine;

/// <summary>
/// One level of a pilot training line: the cards it costs, its localization keys and its sprites.
/// </summary>
[System.Serializable]
public class PilotTraningConfig
{
    public int level;
    public int cardRequire;
    public string nameTraining;
    public string descTraining;
    public Sprite spSlotActive;
    public Sprite spSlotDeActive;
    public Sprite spItemActive;
    public Sprite spItemDeActive;
}
