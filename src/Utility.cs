/*
 * Small static helpers for tolerance-based comparisons, changing only a colour's alpha, and
 * reading or writing text files under Application.persistentDataPath.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class Utility : MonoBehaviour
{

    /// <summary>
    /// The comparison is strict, so a tolerance of 0 never reports equality.
    /// </summary>
    public static bool Approximation(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) < tolerance;
    }

    public static bool VectorApproximation(Vector2 a, Vector2 b, float tolerance)
    {
        if (Mathf.Abs(a.x - b.x) < tolerance && Mathf.Abs(a.y - b.y) < tolerance)
            return true;
        return false;
    }

    /// <summary>
    /// Compares Euler angles per axis without wrapping, so 359.9 and 0.1 degrees differ by 359.8
    /// and don't match even though they are close rotations.
    /// </summary>
    public static bool RotationApproximation(Quaternion a, Quaternion b, float tolerance)
    {
        Vector3 aEuler = a.eulerAngles;
        Vector3 bEuler = b.eulerAngles;

        if (Mathf.Abs(aEuler.x - bEuler.x) < tolerance && Mathf.Abs(aEuler.y - bEuler.y) < tolerance && Mathf.Abs(aEuler.z - bEuler.z) < tolerance)
            return true;
        return false;
    }

    public static Color SetOnlyAlpha(Color colorComponent, float alphaValue)
    {
        Color color = colorComponent;
        color.a = alphaValue;
        return color;
    }

    public static string LoadData(string path)
    {
        // The argument is a path relative to persistentDataPath; a missing file gives null rather
        // than an empty string.
        path = Application.persistentDataPath +"/"+ path;

        if (!File.Exists(path))
            return null;

        StreamReader reader = new StreamReader(path);
        string data = string.Empty;
        // ReadToEnd consumes the whole stream, so the loop body runs once, or never for an empty
        // file, which returns an empty string.
        while (!reader.EndOfStream)
        {
            data += reader.ReadToEnd();
        }
        reader.Close();

        return data;
    }
    public static string getFilePath(string path)
    {
        return Application.persistentDataPath + "/" + path;
    }

    public static void SaveData(string path, string content)
    {
        path = Application.persistentDataPath + "/" + path;
        // File.Create replaces any existing file, so each save overwrites the whole content.
        FileStream fs = File.Create(path);

        UTF8Encoding utf8 = new UTF8Encoding(true);
        // GetBytes doesn't include the encoding's preamble, so no byte-order mark is written
        // despite the true flag.
        fs.Write(utf8.GetBytes(content), 0, utf8.GetBytes(content).Length);
        fs.Close();
    }
}

public static class ColorExtensions
{
    /// <summary>
    /// Color is a struct, so this returns a changed copy and leaves the caller's variable as it
    /// was.
    /// </summary>
    public static Color SetOnlyAlpha(this Color colorComponent, float alphaValue)
    {
        return Utility.SetOnlyAlpha(colorComponent, alphaValue);
    }
}
