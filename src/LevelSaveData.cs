/*
 * Keeps a single int, the furthest level reached, in levels.visc inside the loaded save folder
 * under GameManager.appPath. LoadLevels creates the file holding 0 when it is missing and reads it
 * back through a binder that admits only int. SaveLevels writes only a value larger than the
 * stored one, so the number never goes down through these methods.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

[Serializable]
public class LevelSaveData
{
	public StoryProgression reachedLevel;

	private static string appPath
	{
		get
		{
			return GameManager.appPath;
		}
	}

	private static string loadedFileName
	{
		get
		{
			return GameManager.loadedFileName;
		}
	}

	public static int LoadLevels()
	{
		int result = 0;
		if (!File.Exists(appPath + "/" + loadedFileName + "/levels.visc"))
		{
			SaveLevels(0);
		}
		FileStream fileStream = new FileStream(appPath + "/" + loadedFileName + "/levels.visc", FileMode.Open);
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			binaryFormatter.Binder = new IntOnlySerializationBinder();
			result = (int)binaryFormatter.Deserialize(fileStream);
			fileStream.Close();
			return result;
		}
		catch (SerializationException ex)
		{
			// A corrupt or non-int file logs the reason and yields 0.
			UnityEngine.Debug.Log("Failed to load levels. Reason: " + ex.Message);
			return result;
		}
		finally
		{
			fileStream.Close();
		}
	}

	public static void SaveLevels(int save)
	{
		if (!File.Exists(appPath + "/" + loadedFileName + "/levels.visc"))
		{
			FileStream fileStream = File.Create(appPath + "/" + loadedFileName + "/levels.visc");
			new BinaryFormatter().Serialize(fileStream, save);
			fileStream.Close();
		}
		else
		{
			// Example: stored 4, save 3 returns without writing; save 5 overwrites with 5.
			if (LoadLevels() >= save)
			{
				return;
			}
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			FileStream fileStream = new FileStream(appPath + "/" + loadedFileName + "/levels.visc", FileMode.Create);
			binaryFormatter.Serialize(fileStream, save);
			fileStream.Close();
		}
	}
}

internal sealed class IntOnlySerializationBinder : SerializationBinder
{
	/// <summary>
	/// Any serialized type other than System.Int32 aborts deserialization with an exception.
	/// </summary>
	public override Type BindToType(string assemblyName, string typeName)
	{
		if (typeName == typeof(int).FullName)
		{
			return typeof(int);
		}
		throw new SerializationException("Unexpected type in save file: " + typeName);
	}
}
