using System;

[Serializable]
public class InputConversion
{
	public string originalName;

	public string formattedName;
}
