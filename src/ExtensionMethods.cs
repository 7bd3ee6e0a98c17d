/*
 * General extension helpers, grouped by region: per-axis rounding and clamping of vectors,
 * ScrollRect positioning, bulk and toggle activation, a random float from a Vector2 range, a
 * particle play/stop toggle, and an MD5 hex digest. The helpers share no state. The vector helpers
 * change their by-value copy and return it, so callers must use the result.
 */
using System;
using System.Text;
using System.Security.Cryptography;//Required for md5 methods
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    #region Vector
    /// <summary>
    /// Mathf.Round sends halves to the even number, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public static Vector3 Round(this Vector3 vector3)
    {
        vector3.x = Mathf.Round(vector3.x);
        vector3.y = Mathf.Round(vector3.y);
        vector3.z = Mathf.Round(vector3.z);
        return vector3;
    }

    public static Vector3 Clamp(this Vector3 value, Vector3 min, Vector3 max)
    { //Clamps value between min and max and returns value
        value.x = Mathf.Clamp(value.x, min.x, max.x);
        value.y = Mathf.Clamp(value.y, min.y, max.y);
        value.z = Mathf.Clamp(value.z, min.z, max.z);
        return value;
    }

    public static Vector2 Clamp(this Vector2 value, Vector2 min, Vector2 max)
    {
        value.x = Mathf.Clamp(value.x, min.x, max.x);
        value.y = Mathf.Clamp(value.y, min.y, max.y);
        return value;
    }
    #endregion

    #region Text
    ///<summary>
    /// Gets the content position that brings the child into view in the scrollrect
    ///</summary>
    public static Vector2 GetSnapToPositionToBringChildIntoView(this ScrollRect instance, RectTransform child)
    {
        // Forcing a canvas update first makes the local positions reflect the current layout.
        Canvas.ForceUpdateCanvases();
        Vector2 viewportLocalPosition = instance.viewport.localPosition;
        Vector2 childLocalPosition = child.localPosition;
        // x is always 0. The y value negates the sum; for example, viewport y 0 and child y -300
        // give 300.
        Vector2 result = new Vector2(
            0,
            0 - (viewportLocalPosition.y + childLocalPosition.y)
            );
        return result;
    }

    ///<summary>
    /// Ensures visibility in scrollrect
    ///</summary>
    public static void EnsureVisibility(this ScrollRect scrollRect, RectTransform child, float padding = 0f)
    {
        // The child's anchored y is treated as its top and top minus height as its bottom. The
        // content moves only as far as needed to bring whichever edge is out of view back into
        // view. For example, with view height 400, content y 100 and padding 0, the visible band
        // is -100 to -500. A child with top -550 and height 50 has its bottom at -600, so the
        // offset is 100 and content y becomes 200.
        var viewHeight = scrollRect.viewport.rect.height;
        var contentPos = scrollRect.content.anchoredPosition;

        var childPosAboveZero = child.anchoredPosition.y;
        var childPosBelowZero = childPosAboveZero - child.rect.height;

        var topOfContent = -contentPos.y - padding;
        var bottomOfContent = -contentPos.y - viewHeight + padding;

        var offset =
            childPosAboveZero > topOfContent ? topOfContent - childPosAboveZero :
            childPosBelowZero < bottomOfContent ? bottomOfContent - childPosBelowZero :
            0;

        contentPos.y += offset;
        scrollRect.content.anchoredPosition = contentPos;
    }
    #endregion

    #region Objects
    public static void SetActive(this GameObject[] objects, bool state)
    {
        foreach(GameObject go in objects)
        {
            go.SetActive(state);
        }
    }
    #endregion

    #region Vector3
    public static Vector3 ZeroY(this Vector3 value)
    {
        return new Vector3(value.x, 0f, value.z);
    }
    #endregion

	#region Vector2
    /// <summary>
    /// x is the minimum and y the maximum; the float overload of Random.Range can return either
    /// end.
    /// </summary>
    public static float Random(this Vector2 v)
    {
		return UnityEngine.Random.Range(v.x, v.y);
    }
    #endregion

    #region Particle System
    public static void Toggle(this ParticleSystem ps)
    {
        if (ps.isPlaying)
        {
            ps.Stop();
        }
        else
        {
            ps.Play();
        }
    }
    #endregion

    #region Gameobject
    public static void ToggleObject(this GameObject obj)
    {
        // This reads activeInHierarchy, so under an inactive parent every call sets the object
        // active rather than flipping it.
        obj.SetActive(!obj.activeInHierarchy);
    }
    #endregion

    #region Encryption
    /// <summary>
    /// Hashes the UTF-8 bytes and writes each of the 16 bytes as two lowercase hex digits; for
    /// example, 0x0a becomes "0a". That gives 32 characters, so the final padding changes nothing.
    /// </summary>
    public static string Md5Sum(this string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hashed bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }
    #endregion
}
