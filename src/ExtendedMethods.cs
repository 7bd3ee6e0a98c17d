/*
 * Static helpers for fading colour alpha, checking launch flags, converting a Vector3 to and from
 * text, and averaging positions. The two text conversions set the current thread's culture and UI
 * culture to invariant before converting, so floats use '.' as the decimal point. That setting
 * stays on the thread after they return.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class ExtendedMethods
{
    public static Color LerpAlpha(this Color c, float newAlpha, float lerpTime = 3f, float timeScale = 0)
    {
        // Zero means "use Time.deltaTime", so a caller cannot ask for a zero step.
        if (timeScale == 0) timeScale = Time.deltaTime;

        // For example, alpha 1 toward 0 with lerpTime 3 and deltaTime 0.02 gives t = 0.06 and a
        // new alpha of 0.94.
        c.a = Mathf.Lerp(c.a, newAlpha, lerpTime * timeScale);
        return c;
    }

    public static Color32 LerpAlpha(this Color32 c, float newAlpha, float lerpTime = 7f, float timeScale = 0)
    {
        if (timeScale == 0) timeScale = Time.deltaTime;

        // The byte cast truncates. For example, alpha 10 toward 0 with t = 0.05 gives 9.5, which
        // becomes 9.
        return new Color32(c.r, c.g, c.b, (byte)Mathf.Lerp(c.a, newAlpha, lerpTime * timeScale));
    }

    //Checks to see if the game was launched with a certain command prompt argument
    public static bool CheckCommandLineArgs(string argToCheck)
    {
        var commandLineArgs = Environment.GetCommandLineArgs();

        foreach (var commandLineArg in commandLineArgs)
            if (commandLineArg == "-" + argToCheck) return true;

        return false;
    }
    
    public static string ToStringLong(this Vector3 vector)
    {
        System.Globalization.CultureInfo customCulture = System.Globalization.CultureInfo.InvariantCulture;

        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;
        
        return "(" + vector.x.ToString() + ", " + vector.y.ToString() + ", " + vector.z.ToString() + ")";
    }

    public static Vector3 ToVector(this string sVector)
    {
        System.Globalization.CultureInfo customCulture = System.Globalization.CultureInfo.InvariantCulture;

        System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = customCulture;

        // 9999 marks a component that was never assigned. A failed TryParse writes 0, so "(a, 2,
        // 3)" returns (0, 2, 3) without an error. The marker survives only when an exception cuts
        // parsing short.
        float x = 9999;
        float y = 9999;
        float z = 9999;
        Vector3 vector3 = new Vector3(x, y, z);
        // Remove the parentheses
        try
        {
            if (sVector.StartsWith("(") && sVector.EndsWith(")"))
                sVector = sVector.Substring(1, sVector.Length - 2);

            // With "(1, 2)", reading index 2 throws. z keeps 9999, vector3 keeps its (9999, 9999,
            // 9999) start value, and both log messages are written.
            string[] sArray = sVector.Split(',');

            float.TryParse(sArray[0], out x);
            float.TryParse(sArray[1], out y);
            float.TryParse(sArray[2], out z);

            vector3 = new Vector3(x, y, z);
        }
        catch(Exception ex)
        {
            Debug.Log("Door Parse failed!: \n" + ex.Message);
        }

        if(x == 9999 || y == 9999 || z == 9999)
        {
            Debug.LogError("Failed to parse vector! Tried to parse string: " + sVector);
        }

        return vector3;
    }

    public static Vector3 CenterOfTransforms(this Transform[] v)
    {
        Vector3 vectorSum = Vector3.zero;
        // A null or empty array returns the origin instead of dividing by zero.
        if (v == null || v.Length == 0)
            return vectorSum;

        for (int i = 0; i < v.Length; ++i)
            vectorSum += v[i].position;

        return vectorSum / v.Length;
    }

    public static Vector3 CenterOfVectors(this Vector3[] v)
    {
        Vector3 sum = Vector3.zero;
        if (v == null || v.Length == 0)
            return sum;

        foreach (Vector3 vec in v)
            sum += vec;
        return sum / v.Length;
    }
}
