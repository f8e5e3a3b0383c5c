/*
 * Offers a static Log entry point taking a message and log type.
 */
using UnityEngine;

public class LogManager
{
    public static void Log(string strLog, LogType logType = LogType.Default)
    {
	}
}
