using Newtonsoft.Json;

/// <summary>
/// JSON text for the config tables and the save, through Newtonsoft.Json. The save keeps objects
/// that two lists share (a lineup tower is also in the roster) as one object when read back.
/// </summary>
public static class Json
{
    public static string SaveTo(object obj)
    {
        return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects });
    }

    public static T RestoreFrom<T>(string text)
    {
        return JsonConvert.DeserializeObject<T>(text);
    }
}
