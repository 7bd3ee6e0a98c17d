/// <summary>
/// Serializable pair mapping an original input name to its formatted form.
/// </summary>
[System.Serializable]
public class InputConversion
{
    public string originalName;
    public string formattedName;

    public InputConversion()
    {

    }

    public InputConversion(string original, string formatted)
    {
        originalName = original;
        formattedName = formatted;
    }
}
