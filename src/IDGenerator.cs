/*
 * Derives an int ID from the current millisecond clock, kept below one billion.
 */
using UnityEngine;

public class IDGenerator : MonoBehaviour
{

    public static int IntIdGenerator()
    {
        return (int) (Static.CurrentTimeInMilliSec() % 1000000000);
    }
}
