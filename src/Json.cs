using Newtonsoft.Json;

/// <summary>
/// JSON text for the config tables and the save, through Newtonsoft.Json.
/// </summary>
public static class Json
{
    public static string SaveTo(object obj)
    {
        return JsonConvert.SerializeObject(obj);
    }

    public static T RestoreFrom<T>(string text)
    {
        return JsonConvert.DeserializeObject<T>(text);
    }
}
