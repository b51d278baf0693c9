/*
 * Static helpers for planar angles and distances that ignore z, a coroutine that runs an action
 * after a delay, a DateTime-to-seconds converter used for day keys and cooldowns, and a stopwatch
 * wrapper that logs how many milliseconds an action took.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class MyFunction
{
    public static float Angle180(Vector3 direction)
    {
        direction.z = 0;
        // Vector3.Angle is unsigned, so the sign of y picks the half-plane: the direction (0, -1)
        // gives -90 here and 270 in Angle360.
        if (direction.y >= 0)
        {
            return Vector3.Angle(direction, Vector3.right);
        }
        else
        {
            return Vector3.Angle(direction, Vector3.right) * -1;
        }
    }
    public static float Angle360(Vector3 direction)
    {
        direction.z = 0;
        if (direction.y >= 0)
        {
            return Vector3.Angle(direction, Vector3.right);
        }
        else
        {
            return 360 - Vector3.Angle(direction, Vector3.right);
        }
    }
    public static float Distance(Vector3 pos1, Vector3 pos2)
    {
        pos1.z = 0;
        pos2.z = 0;
        return (pos1 - pos2).magnitude;
    }
    public static IEnumerator DelayDo(System.Action action, float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);
        action();
    }
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // Counts the seconds from the Unix epoch start, converted to local time, up to the given
        // time and truncates them to int.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    public static void PrintActionTime(System.Action action)
    {
        Stopwatch stoper = new Stopwatch();
        stoper.Start();   //计时开始
        action();
        stoper.Stop();  //计时结束
        TimeSpan timespan = stoper.Elapsed;  //获取当前实例测量得出的总时间
        double time = timespan.TotalMilliseconds;  //总毫秒数
        UnityEngine.Debug.Log(time);
    }
}
