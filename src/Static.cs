using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Shared constants, flags and helpers: screen bounds, save paths, clock, 2D direction math,
/// number and time formatting, user-data node getters and the save file encoding.
/// </summary>
public static class Static
{
    // Play area in world units: the portrait camera shows 9 x 16 units around the origin.
    public const float MinX = -4.5f;
    public const float MaxX = 4.5f;
    public const float MinY = -8f;
    public const float MaxY = 8f;

    public static bool testMode = false;
    public static bool useCheatData = false;
    public static bool isUnlockAll = false;
    public static bool useRating = true;
    public static bool useCustomOffers = true;
    public static string abtestingKey = "ab_testing";
    public static float enemyAttackCoolDown = 2f;
    public static int[] CoinValues = { 50, 20, 10, 5 };

    public static bool canShowPopupCustomOfferSessionStart = true;
    public static bool canShowPopupCustomOfferBackToMain = false;
    public static int indexShowPopupOnHome = 0;
    public static bool isFreeClassicSupplyBoxFromNoti = false;
    public static bool packInHomeclicked = false;
    public static bool supplyShopInHomeclicked = false;
    public static TypeCrystalsPacks typePackInHome = TypeCrystalsPacks.None;
    public static ITEM_NAME itemNameSupplyInHome = ITEM_NAME.NONE_ITEM;
    public static int itemNameSupplyInHomeSale = 0;
    public static bool miniBossYellowIsDestroy = false;
    public static int seedRandomWaveMeteorNew = 0;

    private const string cryptKey = "GalaxyShooterSave";

    public static string strPathSavedData
    {
        get { return Application.persistentDataPath + "/SavedData/"; }
    }

    public static string strPathSavedRData
    {
        get { return Application.persistentDataPath + "/SavedRData/"; }
    }

    #region Time
    public static int CurrentTimeInSecond
    {
        get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    public static long CurrentTimeInMilisec
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
    }

    public static long CurrentTimeInMilliSec()
    {
        return CurrentTimeInMilisec;
    }

    /// <summary>
    /// Under a day: 05:30 or 01:05:30. A day or more: 2d 04h.
    /// </summary>
    public static string FormatTime(int seconds)
    {
        seconds = Math.Max(seconds, 0);
        int hours = seconds / 3600;
        if (hours >= 24)
        {
            return string.Format("{0}d {1:00}h", hours / 24, hours % 24);
        }
        if (hours > 0)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", hours, seconds / 60 % 60, seconds % 60);
        }
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// Always hours, minutes and seconds, e.g. 03:59:59.
    /// </summary>
    public static string FormatTimeLong(int seconds)
    {
        seconds = Math.Max(seconds, 0);
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
    #endregion

    #region Direction
    /// <summary>
    /// Positive when b points clockwise of a, negative when anticlockwise, 0 when parallel.
    /// </summary>
    public static float AngleDir(Vector2 a, Vector2 b)
    {
        return a.y * b.x - a.x * b.y;
    }

    /// <summary>
    /// Turns the transform about z so that its right axis points at target.
    /// </summary>
    public static void LookAtDirection2D(Transform transform, Vector3 target)
    {
        transform.rotation = Quaternion.Euler(0f, 0f, AngleTo(transform.position, target));
    }

    /// <summary>
    /// Turns the transform about z so that its up axis points at target.
    /// </summary>
    public static void LookAtDirection2DMinus90(this Transform transform, Vector3 target)
    {
        transform.rotation = Quaternion.Euler(0f, 0f, AngleTo(transform.position, target) - 90f);
    }

    /// <summary>
    /// Turns the transform about z so that its up axis, along which it flies, points at target.
    /// </summary>
    public static void LookAtTarget(this Transform transform, Vector3 target)
    {
        LookAtDirection2DMinus90(transform, target);
    }

    /// <summary>
    /// Turns the transform about z so that its down axis points at target.
    /// </summary>
    public static void LookAtDirection2DPlus90(Transform transform, Vector3 target)
    {
        transform.rotation = Quaternion.Euler(0f, 0f, AngleTo(transform.position, target) + 90f);
    }

    private static float AngleTo(Vector3 from, Vector3 to)
    {
        return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The vector turned anticlockwise by angle degrees.
    /// </summary>
    public static Vector2 VectorByRotateAngle(float angle, Vector2 vector)
    {
        float rad = DegreeToRadian(angle);
        float cos = Mathf.Cos(rad);
        float sin = Mathf.Sin(rad);
        return new Vector2(vector.x * cos - vector.y * sin, vector.x * sin + vector.y * cos);
    }

    /// <summary>
    /// The point distance units away from point along direction.
    /// </summary>
    public static Vector3 PointDistanceFromPoint(float distance, Vector3 direction, Vector3 point)
    {
        return point + direction.normalized * distance;
    }

    public static float DegreeToRadian(float degree)
    {
        return degree * Mathf.PI / 180f;
    }

    public static float DurationFromSpeed(Vector3 from, Vector3 to, float speed)
    {
        return Vector3.Distance(from, to) / speed;
    }
    #endregion

    /// <summary>
    /// Linear stat between (minDifficult, minStat) and (maxDifficult, maxStat), continued past
    /// both ends, so a boss beyond the table keeps scaling.
    /// </summary>
    public static float DifficultStatCalculate(float difficult, float minDifficult, float maxDifficult,
        float minStat, float maxStat)
    {
        if (maxDifficult == minDifficult)
        {
            return minStat;
        }
        return minStat + (maxStat - minStat) * (difficult - minDifficult) / (maxDifficult - minDifficult);
    }

    /// <summary>
    /// Groups of three digits joined by separator, capped at maxNumber: 1234567 gives 1,234,567.
    /// </summary>
    public static string FormatNumberAddChar(long number, string separator, long maxNumber = long.MaxValue)
    {
        string text = Math.Min(number, maxNumber).ToString("#,0", CultureInfo.InvariantCulture);
        return text.Replace(",", separator);
    }

    /// <summary>
    /// Fisher-Yates shuffle in place on UnityEngine.Random, so a seeded Random repeats the order.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    /// <summary>
    /// Parses #RRGGBB or #RRGGBBAA.
    /// </summary>
    public static Color Parse(string hex)
    {
        hex = hex.TrimStart('#');
        uint rgba = Convert.ToUInt32(hex, 16);
        if (hex.Length == 6)
        {
            rgba = rgba << 8 | 0xFF;
        }
        return new Color((rgba >> 24) / 255f, (rgba >> 16 & 0xFF) / 255f, (rgba >> 8 & 0xFF) / 255f,
            (rgba & 0xFF) / 255f);
    }

    /// <summary>
    /// Total stars needed to play a level: none up to level 10, then 2 more per level.
    /// </summary>
    public static int GetStarLevelRequirement(int level)
    {
        return (level - 10) * 2;
    }

    public static string GetTooltipTextby(ITEM_NAME itemName)
    {
        return "txt_tooltip_" + itemName.ToString().ToLower();
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    #region User data nodes
    public static bool NodeHasKey(JSONNode node, string key)
    {
        return node != null && node[key] != null;
    }

    public static int GetNodeIntValue(JSONNode node, string key, int defaultValue = 0)
    {
        return NodeHasKey(node, key) ? node[key].AsInt : defaultValue;
    }

    public static float GetNodeFloatValue(JSONNode node, string key, float defaultValue = 0f)
    {
        return NodeHasKey(node, key) ? node[key].AsFloat : defaultValue;
    }

    public static string GetNodeStringValue(JSONNode node, string key, string defaultValue = "")
    {
        return NodeHasKey(node, key) ? node[key].Value : defaultValue;
    }

    public static bool GetNodeBoolValue(JSONNode node, string key, bool defaultValue = true)
    {
        return NodeHasKey(node, key) ? node[key].AsBool : defaultValue;
    }
    #endregion

    #region Save file encoding
    /// <summary>
    /// UTF-8 bytes XORed with a fixed key, then Base64. Decrypt is the exact inverse.
    /// </summary>
    public static string Encrypt(string text)
    {
        return Convert.ToBase64String(Crypt(Encoding.UTF8.GetBytes(text)));
    }

    /// <summary>
    /// Throws FormatException on text that Encrypt did not write.
    /// </summary>
    public static string Decrypt(string text)
    {
        return Encoding.UTF8.GetString(Crypt(Convert.FromBase64String(text)));
    }

    private static byte[] Crypt(byte[] data)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= (byte)cryptKey[i % cryptKey.Length];
        }
        return data;
    }
    #endregion
}
